/*
 * Keeps skill points, affinity and mana in SecurePrefs. save does nothing until load has run
 * (SaveLoad calls it at Start), so an earlier save can't overwrite stored data with the scene's
 * defaults.
 */
using System;

/// <summary>
/// The player's skill points, element affinity (None until chosen) and mana between battles.
/// </summary>
public class Player : SaveLoad
{
	public static Player instance;

	[NonSerialized]
	public int spellPoints;
	[NonSerialized]
	public Element affinity = Element.None;
	public int mp;

	bool loaded;

	void Awake()
	{
		instance = this;
	}

	public void addSkillPoints(int n)
	{
		spellPoints += n;
		save();
	}

	public string getName()
	{
		return MultiplayerSocial.instance.nickName;
	}

	public override void save()
	{
		if (!loaded) return;
		SecurePrefs.instance.set("spell_points", spellPoints);
		SecurePrefs.instance.set("affinity", (int)affinity);
		SecurePrefs.instance.set("player_mp", mp);
	}

	public override void load()
	{
		loaded = true;
		spellPoints = SecurePrefs.instance.getInt("spell_points", 0);
		affinity = (Element)SecurePrefs.instance.getInt("affinity", (int)Element.None);
		// A missing key keeps the scene's mp, while the other two fields fall back to 0 and None.
		mp = SecurePrefs.instance.getInt("player_mp", mp);
	}
}
