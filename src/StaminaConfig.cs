/*
 * Maps a stamina value to a rate and a text through inclusive ranges that AddConfig must first add
 * to a list, dropping any that overlap. Lookups scan in insertion order and return the first range
 * holding the value. On a miss they fall back to the last range added, or to 1 and null when the
 * list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stamina
{
	List<StaminaConfig> list = new List<StaminaConfig>();

	class StaminaConfig
	{
		public int min;
		int max;
		int rate = 1;
		string content = string.Empty;

		public StaminaConfig(int min, int max, int rate, string content)
		{
			this.min = min;
			this.max = max;
			this.rate = rate;
			this.content = content;
		}

		bool CheckContain(int stamina)
		{
			// Both ends are inclusive, so a range 0–10 holds both 0 and 10.
			if(stamina >= min && stamina <= max)
			{
				return true;
			}

			return false;
		}

		public int GetRate(int stamina)
		{
			if(CheckContain(stamina))
				return rate;
			// -1 marks a miss; CheckConfigContain and GetStaminaRate test for it.
			return -1;
		}

		public int GetRate()
		{
			return this.rate;
		}

		public string GetContent(int stamina)
		{
			if (CheckContain(stamina))
				return content;
			return null;
		}

		public string GetContent()
		{
			return content;
		}
	}

	// 检查key一定不存在
	bool CheckConfigContain(int stamina)
	{
		foreach (StaminaConfig config in list)
		{
			if (config.GetRate(stamina) != -1)
			{
				return true;
			}
		}

		return false;
	}

	public void AddConfig(int min, int max, int rate, string content)
	{
		// A range that holds an existing range's start, or whose endpoints lie in one, overlaps it;
		// a rejected range is dropped without notice.
		if (CheckConfigContain(min) || CheckConfigContain(max) || list.Exists(c => c.min >= min && c.min <= max))
			return;

		StaminaConfig config = new StaminaConfig(min, max, rate, content);
		list.Add(config);
	}

	public int GetStaminaRate(int curStamina)
	{
		StaminaConfig defaultConfig = null;
		int rate = 0;
		foreach (StaminaConfig config in list)
		{
			// Ends on the last range added, so with ranges 0–10 and 20–30 a stamina of 15 gets the
			// 20–30 rate.
			defaultConfig = config;
			rate = config.GetRate(curStamina);
			if(rate != -1)
			{
				return rate;
			}
		}

		if(defaultConfig == null)
		{
			return 1;
		}
		return defaultConfig.GetRate();
	}

	public string GetStaminaContent(int curStamina)
	{
		StaminaConfig defaultConfig = null;
		string content = null;
		foreach (StaminaConfig config in list)
		{
			defaultConfig = config;
			content = config.GetContent(curStamina);
			// null marks a miss here, as -1 does for rates.
			if(content != null)
			{
				return content;
			}
		}

		if(defaultConfig == null)
		{
			return null;
		}

		return defaultConfig.GetContent();
	}
}
