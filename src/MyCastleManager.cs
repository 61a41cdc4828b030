/*
 * Drives the castle editing menu. Each frame it rebuilds the floor buttons when the current castle
 * changes, and switches between the items and castles panels when the mode or item availability
 * changes. showItems and showCastles only set mode, and Update applies it. While another player's
 * data is being viewed, both tab buttons are hidden and OnEnable opens the castles panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyCastleManager : MonoBehaviour {

    public Manager manager;
    public FloorButtons floorButtons;
    public SelectButton itemsButton;
    public SelectButton castlesButton;
    public GameObject itemsView;
    public GameObject castlesView;
    public DynamicList itemsList;
    Castle lastCastle;
    /// <summary>
    /// -1 never equals a mode, so the first Update after a reset always applies the panels.
    /// </summary>
    int lastMode = -1;
    int downMode;
    int mode;
    bool lastAnyItem;

    void Update ()
    {
        Castle castle = Globals.castles.get();
        if(lastCastle != castle)
        {
            floorButtons.build(castle.hasUnderground, castle.floorsLayout);
            setFloor(0);
            // Changes the Sun mode while the menu is open; OnDisable sets it back to 0.
            Sun.setMode(1);
            lastCastle = castle;
        }

        bool anyItem = ItemsAttrs.anyItem(itemsList.names);

        if(mode != lastMode || anyItem != lastAnyItem)
        {
            itemsButton.gameObject.SetActive(!MultiplayerSocial.instance.isView());
            castlesButton.gameObject.SetActive(!MultiplayerSocial.instance.isView());
            if (mode == 0)
            {
                itemsButton.select();
                itemsView.SetActive(true);
                castlesView.SetActive(false);
                // The items panel ends up visible only when the item list has any item.
                itemsView.SetActive(anyItem);
            }
            else
            {
                castlesButton.select();
                itemsView.SetActive(false);
                castlesView.SetActive(true);
            }

            lastMode = mode;
            lastAnyItem = anyItem;
        }
    }

    /// <summary>
    /// Does nothing when no castle is current.
    /// </summary>
    public void setFloor(int f)
    {
        Castle castle = Globals.castles.get();
        if (castle != null)
        {
            castle.toEditMenu();
            castle.setFloor(f);
            floorButtons.set(f);
        }
    }

    void OnEnable()
    {
        Castle castle = Globals.castles.get();

        // Resetting these makes the direct Update call below reapply the panels and the tab
        // visibility.
        lastAnyItem = false;
        lastMode = -1;

        if (!MultiplayerSocial.instance.isView())
            showItems();
        else showCastles();
        Update();
        // Rebuilds the floor buttons and returns to floor 0 even when the castle has not changed
        // since the menu was last open.
        floorButtons.build(castle.hasUnderground, castle.floorsLayout);
        setFloor(0);
    }

    void OnDisable()
    {
        Sun.setMode(0);
    }

    public void showItems()
    {
        mode = 0;
    }

    public void showCastles()
    {
        mode = 1;
    }
}
