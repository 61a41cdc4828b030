using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches the screen between the menus (menus[0] is the main menu), the map and the players
/// list. A menu's submenus are its scroll views, in hierarchy order.
/// </summary>
public class MenuManager : MonoBehaviour
{
	public static MenuManager instance;
	public GameObject[] menus;
	public GameObject mapMenu;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		goMainMenu();
	}

	void show(GameObject o)
	{
		foreach (GameObject m in menus) {
			m.SetActive(false);
		}
		mapMenu.SetActive(false);
		MultiplayerSocial.instance.playersScreen.SetActive(false);
		if (o != null) {
			o.SetActive(true);
		}
		// The free coins button is offered on the main menu, the nickname shown on the players menu.
		if (o == menus[0]) FreeCoinManager.show(); else FreeCoinManager.hide();
		if (o == MultiplayerSocial.instance.playersScreen) NickNameManager.instance.show(); else NickNameManager.instance.hide();
	}

	/// <summary>
	/// "menu,submenu,pos": opens the menu, shows only its submenu-th scroll view, scrolled to pos.
	/// </summary>
	public void goDirect(string s)
	{
		string[] p = s.Split(',');
		GameObject menu = menus[int.Parse(p[0])];
		show(menu);
		ScrollRect[] subs = menu.transform.GetComponentsInChildren<ScrollRect>(true);
		int submenu = int.Parse(p[1]);
		for (int i = 0; i < subs.Length; i++) {
			subs[i].gameObject.SetActive(i == submenu);
		}
		subs[submenu].horizontalNormalizedPosition = float.Parse(p[2], CultureInfo.InvariantCulture);
	}

	public void goMainMenu()
	{
		show(menus[0]);
	}

	public void goMapMenu(string mapName)
	{
		show(null);
		Globals.maps.setMap(mapName);
		mapMenu.SetActive(true);
	}

	public void goPlayersMenu()
	{
		show(MultiplayerSocial.instance.playersScreen);
	}
}
