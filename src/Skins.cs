/*
 * Holds the skin list and the index of the selected skin, and persists the selection and each
 * skin's unlocked flag through SecurePrefs; save does nothing until load has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Skins : SaveLoad
{
	public static Skins instance;
	public Skin[] skins;

	[NonSerialized]
	public int actual = 0;

	private bool loaded;

	private Dictionary<string, Skin> hash;

	public Skins()
	{
	}

	private void Awake()
	{
		instance = this;
	}

	public override void save()
	{
		if (!loaded) return;
		SecurePrefs.instance.set("player-skin", actual);
		for (int i = 0; i < skins.Length; i++)
		{
			SecurePrefs.instance.set("skin" + i + ".a", (skins[i].available ? 1 : 0));
		}
	}

	public override void load()
	{
		actual = SecurePrefs.instance.getInt("player-skin", 0);
		for (int i = 0; i < skins.Length; i++)
		{
			skins[i].available = SecurePrefs.instance.getInt("skin" + i + ".a", 0) == 1 ? true : false;
		}

		// The first two skins are always unlocked, whatever was stored.
		skins[0].available = true;
		skins[1].available = true;

		loaded = true;
	}

	public Sprite getSprite()
	{
		return skins[actual].sprite;
	}

	public Skin get(string name)
	{
		// The name table is built once on first use; a later skin with the same name replaces an
		// earlier one, and an unknown name throws.
		if (hash == null)
		{
			hash = new Dictionary<string, Skin>();
			for (int i = 0; i < skins.Length; i++)
			{
				hash[skins[i].name] = skins[i];
			}
		}

		return hash[name];
	}

	public Skin get()
	{
		return skins[actual];
	}

	public Skin get(int i)
	{
		return skins[i];
	}

	public int getID()
	{
		return actual;
	}

	public void select(string name)
	{
		// The other getters index skins by actual, so this relies on each skin's id equalling its
		// array position.
		actual = get(name).id;
	}

	public bool isSelected(string name)
	{
		return (actual == get(name).id);
	}
}
