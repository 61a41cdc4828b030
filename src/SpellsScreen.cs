using System;
using UnityEngine;

/// <summary>
/// The spell list; actual is the entry last chosen, which marks itself, and which the screen's buttons learn and equip.
/// </summary>
public class SpellsScreen : MonoBehaviour
{
	public static SpellsScreen instace;

	[NonSerialized]
	public SpellItem actual;

	void Awake()
	{
		instace = this;
	}

	public void set(SpellItem s)
	{
		actual = s;
	}

	/// <summary>
	/// Learns the chosen spell, or raises it a level, for the rank and skill points that level asks.
	/// </summary>
	public void learn()
	{
		if (actual == null) return;
		Spell spell = Spells.instance.get(actual.name);
		if (spell.isMaxLevel()) return;
		if (Stars.instance.rank < spell.getNextMinRank())
		{
			MsgManager.show(TextLang.get("need_rank"));
			return;
		}
		if (Player.instance.spellPoints < spell.getNextPoints())
		{
			Sounds.PlayBuySellFailed();
			return;
		}
		Player.instance.spellPoints -= spell.getNextPoints();
		spell.level++;
		Player.instance.save();
		Spells.instance.save();
	}

	/// <summary>
	/// Equips or unequips the chosen spell once it is learned.
	/// </summary>
	public void equip()
	{
		if (actual == null) return;
		Spell spell = Spells.instance.get(actual.name);
		if (spell.level < 0) return;
		spell.equiped = !spell.equiped;
		Spells.instance.save();
	}
}
