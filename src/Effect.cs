/*
 * Serializable data for one effect type: element, icons, damage and poison multipliers, and
 * attributes indexed by level.
 */
using System;
using UnityEngine;

[Serializable]
public class Effect {

	public EffectType effect;
	public Element element;
	public string showName;
	public Sprite sprite;
	public Sprite battleIcon;
	public float damageFactor = 1;
	public float poisonFactor = 1;
	public EffectAttrs[] levels;
	public bool repeat;
	public int cooldown;

}
