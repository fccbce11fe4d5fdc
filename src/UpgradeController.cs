public class UpgradeController
{
	public int[] prices = { 100, 200, 400, 700, 1100, 1600, 2200, 3000 };

	// Kept because the controller is made inside SingletonManager's constructor, before Instance is set.
	SingletonManager manager;

	public UpgradeController(SingletonManager singletonManager)
	{
		manager = singletonManager;
	}

	public bool CanUpgrade(int level)
	{
		if (level >= prices.Length || manager.CoinsEarned < prices[level])
		{
			return false;
		}

		manager.CoinsEarned -= prices[level];
		return true;
	}
}
