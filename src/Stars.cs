using System;
using UnityEngine;

/// <summary>
/// Experience: stars earned inside the current rank; reaching the rank's maxStars moves up a rank.
/// </summary>
public class Stars : SaveLoad
{
	public static Stars instance;
	public Rank[] ranks;
	/// <summary>
	/// Stars that one unit of each money type is worth (0 gold, 1 gems, 2 PVP coins).
	/// </summary>
	public float[] moneyStars = { 0.01f, 1, 0 };

	[NonSerialized]
	public int rank;
	[NonSerialized]
	public int stars;

	bool loaded;

	void Awake()
	{
		instance = this;
	}

	public Rank getRank()
	{
		return ranks[rank];
	}

	public float getPercent()
	{
		return Mathf.Min(1, stars / (float)getRank().maxStars);
	}

	public int getStars(int moneyType, int value)
	{
		return Mathf.CeilToInt(value * moneyStars[moneyType]);
	}

	public void addStars(int stars, string source)
	{
		this.stars += stars;
		while (rank < ranks.Length - 1 && this.stars >= ranks[rank].maxStars) {
			this.stars -= ranks[rank].maxStars;
			rank++;
			Analytics.LogLevel(rank);
		}
		Analytics.LogEvent("Earn_Stars", source, stars);
		save();
	}

	public override void save()
	{
		if (!loaded) return;
		SecurePrefs.instance.set("rank", rank);
		SecurePrefs.instance.set("stars", stars);
	}

	public override void load()
	{
		loaded = true;
		rank = SecurePrefs.instance.getInt("rank", 0);
		stars = SecurePrefs.instance.getInt("stars", 0);
	}
}
