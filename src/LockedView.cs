/*
 * Grays out and disables a UI element while the player's rank from Stars is below the required
 * rank, and restores it once that rank is reached. Update does this only when either rank changed
 * since the last pass. Locking saves each child button's interactable flag and unlocking writes
 * those flags back, so the two branches must stay paired.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedView : MonoBehaviour {

    public GameObject view;
    public GameObject hide;
    public Text rankText;
    public bool starMode;

    /// <summary>
    /// Required rank; at or below the player's rank the element is unlocked. MapLock sets -1 for
    /// maps that are not locked.
    /// </summary>
    public int rank;
    private bool[] interactableBackup;
    private Button[] buttons;

    /// <summary>
    /// Start at -1 so the first frame refreshes, unless both ranks are also -1.
    /// </summary>
    private int lastRank = -1;
    private int lastRequiredRank = -1;

    // Update is called once per frame
    void Update () {
        if (lastRank != Stars.instance.rank || rank != lastRequiredRank)
        {
            BlackWhiteGroup c = GetComponent<BlackWhiteGroup>();

            if (Stars.instance.rank >= rank)
            {
                c.reset();

                if(buttons != null)
                {
                    for(int i=0;i<buttons.Length;i++)
                    {
                        buttons[i].interactable = interactableBackup[i];
                    }

                    buttons = null;
                }

                view.SetActive(false);

                if (hide != null)
                {
                    hide.SetActive(true);
                }
            }
            else
            {
                c.set();

                // Saves interactable states before disabling; the inactive children are included
                // too. Once locked, the saved states are kept until the lock opens.
                if (buttons == null)
                {
                    buttons = GetComponentsInChildren<Button>(true);
                    interactableBackup = new bool[buttons.Length];

                    for (int i = 0; i < buttons.Length; i++)
                    {
                        interactableBackup[i] = buttons[i].interactable;
                        buttons[i].interactable = false;
                    }
                }

                view.SetActive(true);

                if (hide != null)
                {
                    hide.SetActive(false);
                }
            }

            if (rankText != null)
            {
                // Example: rank 5 shows Lv. 5, or just 5 in star mode.
                rankText.text = (starMode ? string.Empty : "Lv. ") + rank;
            }

            lastRank = Stars.instance.rank;
            lastRequiredRank = rank;
           
        }
	}
}
