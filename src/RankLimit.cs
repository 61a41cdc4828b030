using System;

/// <summary>
/// From rank on, at most limit of the item may be owned.
/// </summary>
[Serializable]
public class RankLimit
{
	public int rank;
	public int limit;
}
