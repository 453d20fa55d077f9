/*
 * Holds a player's saved progress. Any collection left null gets a default, both on construction
 * and after deserialization, so stored data that lacks a field still gets usable values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class PlayerData
{
	public Guid guid;
	public bool premium;
	public int coins;
	public int jams;
	public List<string> unlockedWorlds;
	public List<string> unlockedVehicles;
	public Dictionary<string, int[]> equippedUpgradeLevels;
	public Dictionary<string, int[]> availableUpgradeLevels;
	public Dictionary<string, long[]> temperatures;
	public Dictionary<string, int> bestDistances;
	public Dictionary<string, long> totalDistances;
	public long lastDailyGiftTimestamp = 0;

	public PlayerData()
	{
		SetDefaults();
	}

	/// <summary>
	/// This hook runs after deserialization, which can leave fields null when the stored data lacks
	/// them; values already present are kept.
	/// </summary>
	[OnDeserialized()]
	internal void SetDefaults(StreamingContext context)
	{
		SetDefaults();
	}

	private void SetDefaults()
	{
		// Only null collections are replaced, and each new list starts with a single unlocked
		// world or vehicle.
		if (unlockedWorlds == null)
		{
			unlockedWorlds = new List<string>();
			unlockedWorlds.Add("forest");
		}
		if (unlockedVehicles == null)
		{
			unlockedVehicles = new List<string>();
			unlockedVehicles.Add("rusty");
		}
		if (equippedUpgradeLevels == null)
		{
			equippedUpgradeLevels = new Dictionary<string, int[]>();
		}
		if (availableUpgradeLevels == null)
		{
			availableUpgradeLevels = new Dictionary<string, int[]>();
		}
		if (temperatures == null)
		{
			temperatures = new Dictionary<string, long[]>();
		}
		if (bestDistances == null)
		{
			bestDistances = new Dictionary<string, int>();
		}
		if (totalDistances == null)
		{
			totalDistances = new Dictionary<string, long>();
		}
	}
}
