/*
 * Holds tunable economy values as a Unity asset. It maps an upgrade tier and level onto one flat
 * price array, which UpgradePrice reads.
 */
using UnityEngine;

public class GameSettings : ScriptableObject
{
	public const string file = "GameSettings";

	public const int upgradePriceTierCount = 4;
	public const int upgradeLevelCount = 20;

	[SerializeField]
	private int[] upgradePrices = new int[19 * upgradePriceTierCount];

	public int jamsInitial = 15;
	public int jamsDailyGift = 3;
	public int jamsCoolDown = 4;
	public int jamsRefuel = 5;
	public int jamsForConnect = 25;
	public int jamsForFriend = 50;

	public int coinsPerJam = 3750;
	public int coinsInitial = 2500;

	public long coolDownInterval = 10 * 60;

	// Game Over
	public float probabilityGameOver = 0.2f;
	public int rewardGameOver = 7500;

	public static int UpgradePriceIndex(int tier, int level)
	{
		if(level < 2 || level > upgradeLevelCount || tier < 1 || tier > upgradePriceTierCount)
		{
			return -1;
		}
		// Each tier owns 19 consecutive slots for levels 2 to 20. For example, tier 2, level 5
		// gives 19*1 + 3 = 22, and tier 4, level 20 gives 75, the last slot.
		return (upgradeLevelCount - 1) * (tier - 1) + level - 2;
	}

	public int UpgradePrice(int tier, int level)
	{
		int i = UpgradePriceIndex(tier, level);
		// Out-of-range input, including level 1, costs 0.
		return i==-1 ? 0 : upgradePrices[i];
	}

}
