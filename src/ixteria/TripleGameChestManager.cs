/*
 * Static helpers forward chest removal and chest-event completion to the Logic singleton.
 */
using UnityEngine;

namespace ixteria
{
	public class TripleGameChestManager
	{
		public static void removeChest()
		{
			Logic.Instance.removeChest();
		}

		//当前宝箱事件结束后刷新界面
		public static void chestEventOver(bool bCheckNextChest)
		{
			Logic.Instance.chestEventOver(bCheckNextChest);

			// Refresh after Logic updates state, and only while the triple game is visible.
			if(Logic.Instance.isTripleGameVisible())
			{
				Logic.Instance.getUI().RefreshGold();
				Logic.Instance.getUI().RefreshShield();
				Logic.Instance.getUI().RefreshStamina();
			}
		}
	}
}
