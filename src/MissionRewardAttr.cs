using System;

/// <summary>
/// A reward: value in gems (coin), PVP coins (pvpCoin), event points (eventPt) or else gold; stars
/// (xp); and itens of the item itemName.
/// </summary>
[Serializable]
public class MissionRewardAttr
{
	public bool coin;
	public bool pvpCoin;
	public bool eventPt;
	public int value;
	public int stars;
	public string itemName;
	public int itens;

	public void process()
	{
		if (value > 0) {
			if (coin) {
				PremiumMoney.add(value);
			} else if (pvpCoin) {
				PVPMoney.add(value);
			} else if (eventPt) {
				BattleEventManager.instance.addPoints(value);
			} else {
				Money.add(value);
			}
		}
		if (stars > 0) {
			Stars.instance.addStars(stars, "Reward");
		}
		if (!string.IsNullOrEmpty(itemName)) {
			ItemsAttrs.get(itemName).add(itens, false);
		}
	}
}
