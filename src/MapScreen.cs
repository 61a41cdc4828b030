/*
 * Runs the map screen's tool bar. Each frame it works out which of four categories (cabins,
 * weapons, baits, drops) have anything to offer, shows only those buttons, and shows the one panel
 * chosen by mode, or the button bar when mode is 0. The select methods toggle mode between a
 * category and 0, and Update drops back to 0 whenever the chosen category becomes empty, so no
 * panel stays open with nothing in it. Enabling the screen resets mode and enters the map;
 * disabling it exits the map and turns the buttons back on. A static instance set in Awake lets
 * other scripts reach it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapScreen : MonoBehaviour
{
    public static MapScreen instance;

    public GameObject cabinsView;
    public GameObject weaponsView;
    public GameObject baitsView;
    public GameObject dropsView;
    public GameObject buttons;

    public GameObject cabinsButton;
    public GameObject weaponsButton;
    public GameObject baitsButton;
    public GameObject dropsButton;
    public GameObject unloadButton;

    public GameObject sailButton;
    public GameObject exitButton;

    public GameObject mapNameView;
    public Text mapNameText;

    public GameObject pvpView;

    public string[] huntCabinNames;
    public string[] baitsNames;
    public string[] dropsNames;

    /// <summary>
    /// 0 is the button bar, 1 cabins, 2 weapons, 3 baits, 4 drops.
    /// </summary>
    private int mode;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Lets OnEnable skip its own refresh on the first enable, when Start does it instead.
    /// </summary>
    bool enabledBefore = false;
    Vector3 pos0;
    Vector3 pos1;

    // Use this for initialization
    void Start ()
    {
        // Runs one refresh before the first frame so buttons and panels match the current state
        // from the start.
        Update();
	}

    int lastYouScore;
    int lastOpponentScore;
    int lastTime;

    void Update ()
    {
        var hasCabin = false;
        var hasWeapon = false;
        var hasBait = false;
        var hasDrops = false;

        // Cabins and drops are offered only outside the multiplayer view and not on PVP maps;
        // baits below are hidden only in the view.
        if (!MultiplayerSocial.instance.isView() && !Globals.maps.getMap().isPVP)
        {
            foreach (var c in huntCabinNames)
            {
                // One owned item of any listed cabin is enough to show the category.
                if (ItemsAttrs.get(c).count > 0)
                {
                    hasCabin = true;
                    break;
                }
            }
        }

        // Needs at least two available weapons, since countAvailable must exceed 1, and never in
        // the multiplayer view.
        hasWeapon = Globals.weapons.countAvailable() > 1 && !MultiplayerSocial.instance.isView();

        if (!MultiplayerSocial.instance.isView())
        {
            foreach (var c in baitsNames)
            {
                if (ItemsAttrs.get(c).count > 0)
                {
                    hasBait = true;
                    break;
                }
            }
        }

        if (!MultiplayerSocial.instance.isView() && !Globals.maps.getMap().isPVP)
        {
            foreach (var c in dropsNames)
            {
                if (ItemsAttrs.get(c).count > 0)
                {
                    hasDrops = true;
                    break;
                }
            }
        }

        // Falls back to the button bar when the open category has become empty, for example after
        // the last bait is used.
        if (mode == 1 && !hasCabin)
        {
            mode = 0;
        }

        if (mode == 2 && !hasWeapon)
        {
            mode = 0;
        }

        if (mode == 3 && !hasBait)
        {
            mode = 0;
        }

        if (mode == 4 && !hasDrops)
        {
            mode = 0;
        }

        // Each SetActive below is called only when the state differs, so a frame with no change
        // touches no objects.
        if (cabinsButton.activeSelf != hasCabin)
        {
            cabinsButton.SetActive(hasCabin);
        }

        if (weaponsButton.activeSelf != hasWeapon)
        {
            weaponsButton.SetActive(hasWeapon);
        }

        if (baitsButton.activeSelf != hasBait)
        {
            baitsButton.SetActive(hasBait);
        }

        if (dropsButton.activeSelf != hasDrops)
        {
            dropsButton.SetActive(hasDrops);
        }

        if (mode == 0)
        {
            if (cabinsView.activeSelf)
            {
                cabinsView.SetActive(false);
            }

            if (weaponsView.activeSelf)
            {
                weaponsView.SetActive(false);
            }

            if (baitsView.activeSelf)
            {
                baitsView.SetActive(false);
            }

            if(dropsView.activeSelf)
            {
                dropsView.SetActive(false);
            }

            if (!buttons.activeSelf)
            {
                buttons.SetActive(true);
            }
        }

        // After the fallback above, hasCabin is true here, so this opens the cabins panel and
        // hides the other panels and the bar; modes 2 to 4 below follow the same pattern.
        if (mode == 1)
        {
            if (cabinsView.activeSelf != hasCabin)
            {
                cabinsView.SetActive(hasCabin);
            }

            if (weaponsView.activeSelf)
            {
                weaponsView.SetActive(false);
            }

            if (baitsView.activeSelf)
            {
                baitsView.SetActive(false);
            }

            if (dropsView.activeSelf)
            {
                dropsView.SetActive(false);
            }

            if (buttons.activeSelf)
            {
                buttons.SetActive(false);
            }
        }

        if (mode == 2)
        {
            if (cabinsView.activeSelf)
            {
                cabinsView.SetActive(false);
            }

            if (weaponsView.activeSelf != hasWeapon)
            {
                weaponsView.SetActive(hasWeapon);
            }

            if (baitsView.activeSelf)
            {
                baitsView.SetActive(false);
            }

            if (dropsView.activeSelf)
            {
                dropsView.SetActive(false);
            }

            if (buttons.activeSelf)
            {
                buttons.SetActive(false);
            }
        }

        if (mode == 3)
        {
            if (cabinsView.activeSelf)
            {
                cabinsView.SetActive(false);
            }

            if (weaponsView.activeSelf)
            {
                weaponsView.SetActive(false);
            }

            if (baitsView.activeSelf != hasBait)
            {
                baitsView.SetActive(hasBait);
            }

            if (dropsView.activeSelf)
            {
                dropsView.SetActive(false);
            }

            if (buttons.activeSelf)
            {
                buttons.SetActive(false);
            }
        }

        if (mode == 4)
        {
            if (cabinsView.activeSelf)
            {
                cabinsView.SetActive(false);
            }

            if (weaponsView.activeSelf)
            {
                weaponsView.SetActive(false);
            }

            if (baitsView.activeSelf)
            {
                baitsView.SetActive(false);
            }

            if (dropsView.activeSelf != hasDrops)
            {
                dropsView.SetActive(hasDrops);
            }

            if (buttons.activeSelf)
            {
                buttons.SetActive(false);
            }
        }

        // The unload button shows only when the object selected through Manager has a
        // HuntCabinObject that reports complete.
        bool hasComplete = false;

        if(Manager.get() != null && Manager.get().getSelect() != null)
        {
            HuntCabinObject ho = Manager.get().getSelect().GetComponent<HuntCabinObject>();

            if(ho != null && ho.complete())
            {
                hasComplete = true;
            }
        }

        if (unloadButton.activeSelf != hasComplete)
        {
            unloadButton.SetActive(hasComplete);
        }
    }

    /// <summary>
    /// Does nothing if nothing is selected or the selection has no HuntCabinObject.
    /// </summary>
    public void unload()
    {
        if (Manager.get().getSelect() != null)
        {
            HuntCabinObject ho = Manager.get().getSelect().GetComponent<HuntCabinObject>();

            if (ho != null)
            {
                ho.unload();
            }
        }
    }

    /// <summary>
    /// Pressing the same category twice closes it: mode goes to 1, then back to 0. The other select
    /// methods work the same way for their own values.
    /// </summary>
    public void selectCastles()
    {
        if(mode != 1)
        {
            mode = 1;
        }
        else
        {
            mode = 0;
        }
    }

    public void selectWeapons()
    {
        if (mode != 2)
        {
            mode = 2;
        }
        else
        {
            mode = 0;
        }
    }

    public void selectBaits()
    {
        if (mode != 3)
        {
            mode = 3;
        }
        else
        {
            mode = 0;
        }
    }

    public void selectDrops()
    {
        if (mode != 4)
        {
            mode = 4;
        }
        else
        {
            mode = 0;
        }
    }

    /// <summary>
    /// Needs instance to be set, which Awake does.
    /// </summary>
    public static void selectNone()
    {
        instance.mode = 0;
    }

    public void hide()
    {
        instance.mode = 0;
    }

    /// <summary>
    /// Update in mode 0 turns the bar on, so the bar must be turned off after that call; the next
    /// Update turns it back on while this component stays enabled.
    /// </summary>
    public static void hideButtons()
    {
        if (instance != null)
        {
            selectNone();
            instance.Update();
            instance.buttons.SetActive(false);
        }
    }

    public static void showButtons()
    {
        if (instance != null)
        {
            instance.buttons.SetActive(true);
        }
    }

    /// <summary>
    /// Each opening returns mode to the button bar and shows the map. A map with dungeonLevel above
    /// 0 switches Sun to mode 1 and any other map to 0, and the PVP view follows the map's isPVP
    /// flag.
    /// </summary>
    private void OnEnable()
    {
        mode = 0;
        Globals.maps.showMap();
        buttons.SetActive(true);

        var map = Globals.maps.getMap();

        mapNameText.text = Globals.maps.getMapName();

        if(map.dungeonLevel > 0)
        {
            Sun.setMode(1);
        }
        else
        {
            Sun.setMode(0);
        }

        pvpView.SetActive(map.isPVP);

        MainCamera.resetSize();
        
        // Only on later enables; on the first one Start runs the refresh.
        if(enabledBefore)
        {
            Update();
        }

        enabledBefore = true;
    }

    /// <summary>
    /// Exits the map and turns the button bar back on, so it is visible the next time the screen is
    /// shown.
    /// </summary>
    private void OnDisable()
    {
        Globals.maps.exitMap();
        showButtons();
    }
}
