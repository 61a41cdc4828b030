/*
 * Lets the player pick among owned weapons, keyed by the GameObject name. Each entry gets its own
 * outline material in Start. Update sets a 1.5 border on the current weapon and 0 on the rest
 * whenever the current weapon changes, and select makes an owned weapon current and closes the map
 * screen panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectItem : BaseItem
{
    public Color selectColor;

    public WeaponView weaponView;

    private Material m;

    // Use this for initialization
    void Start ()
    {
        m = new Material(Shader.Find("UI/Default Outline"));
        m.SetColor("_BorderColor", selectColor);
        weaponView.image.material = m;
    }

    int lastActual;
    
    // Update is called once per frame
    void Update ()
    {
        Weapon weapon = Globals.weapons.get(name);

        if (lastActual != Globals.weapons.actual)
        {
            m.SetFloat("_BorderSize", Globals.weapons.actual == weapon.id ? 1.5f : 0f);
            lastActual = Globals.weapons.actual;
        }
    }

    public override bool visible()
    {
        Weapon weapon = Globals.weapons.get(name);
        return weapon.available;
    }

    public void select()
    {
        Weapon weapon = Globals.weapons.get(name);

        if (weapon.available)
        {
            Globals.weapons.actual = weapon.id;
            MapScreen.selectNone();
        }
    }

    public void OnEnable()
    {
        Weapon weapon = Globals.weapons.get(name);

        weaponView.Build(weapon);

        // -1 forces the next Update to set the border.
        lastActual = -1;
    }
}
