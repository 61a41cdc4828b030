using System;
using UnityEngine;

/// <summary>
/// The spell list; actual is the entry last chosen, which marks itself.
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
}
