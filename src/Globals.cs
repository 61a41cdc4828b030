/*
 * Holds scene-wide settings. Awake copies the inspector references into static fields, so other
 * code reaches them as Globals.castles, npcs, weapons and maps, and get returns the instance for
 * the debug flags. On quit and on pause, every active SaveLoad component is saved. Update can pin
 * the shader lighting to day or night.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class Globals : SaveLoad
{
    public Castles _castles;
    public NPCS _npcs;
    public Weapons _weapons;
    public Maps _maps;

    public Texture2D cursorTex;
    public Texture2D pressCursorTex;
    public Vector2 cursorOffset;

    [Space]
    static Globals instance;

    public static Castles castles;
    public static NPCS npcs;
    public static Weapons weapons;
    public static Maps maps;

    [Space]
    public bool debug;
    public bool resetGame;
    public string forceLang;
    public bool tutorialOff;
    public bool forceMissionPass;
    public bool moneyHack;
    public bool marketplaceStatic;

    [Space]
    public int forceTime;

    bool focusOff;

    void Awake()
    {
        instance = this;
        castles = _castles;
        npcs = _npcs;
        weapons = _weapons;
        maps = _maps;

        // Because of ExecuteInEditMode, Awake also runs in the editor, so resetGame deletes all
        // PlayerPrefs there too.
        if (resetGame)
            PlayerPrefs.DeleteAll();
    }

    public override void Start()
    {
        Cursor.SetCursor(cursorTex, cursorOffset, CursorMode.Auto);

        if (!String.IsNullOrEmpty(forceLang))
        {
            SmartLocalization.LanguageManager manager = SmartLocalization.LanguageManager.Instance;
            manager.ChangeLanguage(forceLang);
        }
    }

    void OnApplicationQuit()
    {
        // FindObjectsOfType returns active objects only, so inactive managers are not saved here;
        // Globals itself is included.
        var f = FindObjectsOfType<SaveLoad>();
        foreach (var s in f)
        {
            s.save();
        }
    }

    void OnApplicationPause()
    {
        var f = FindObjectsOfType<SaveLoad>();
        foreach (var s in f)
        {
            s.save();
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        // 1 forces full daylight and 2 forces night, with the light a quarter of the way from
        // black to white. Other values leave the shader globals alone.
        if(this.forceTime == 1)
        {
            Shader.SetGlobalColor("_LightColor", Color.white);
            Shader.SetGlobalFloat("_Night", 0);
        }

        if(this.forceTime == 2)
        {
            Shader.SetGlobalColor("_LightColor", Color.Lerp(Color.black, Color.white, 0.25f));
            Shader.SetGlobalFloat("_Night", 1);
        }
    }

    /// <summary>
    /// Empty: Globals persists nothing, though OnApplicationQuit calls it along with the rest.
    /// </summary>
    public override void save()
    {

    }

    public override void load()
    {

    }

    /// <summary>
    /// Null until Awake has run.
    /// </summary>
    public static Globals get()
    {
        return instance;
    }
}
