/*
 * On enable, hands the map's minimum rank to LockedView if the map is locked, or -1 otherwise. go
 * opens the map menu unless the map is locked and the player's rank is below that minimum, in
 * which case it shows a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLock : MonoBehaviour {
    
    public string mapName;

    // Use this for initialization
    void Start () {
		
	}

    private void OnEnable()
    {
        if(Globals.maps.isLocked(mapName))
        {
            GetComponent<LockedView>().rank = Globals.maps.get(mapName).getMinRank();
        }
        else
        {
            GetComponent<LockedView>().rank = -1;
        }
    }

    public void go()
    {
        if (Stars.instance.rank < Globals.maps.get(mapName).getMinRank() && Globals.maps.isLocked(mapName))
        {
            MsgManager.show(TextLang.get("need_rank"));
        }
        else
        {
            MenuManager.instance.goMapMenu(mapName);
        }
    }

    public void commingSoon()
    {
        MsgManager.show(TextLang.get("map_coming_soon"));
    }
}
