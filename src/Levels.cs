/*
 * Holds the level records and finds one by world and level number with a linear scan, returning
 * null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class Levels
{
	/* classes:
	 * Levels .............. list of all levels
	 *    Level ............ single level
	 */


	// ~~~Levels~~~

	public List<Level> levels;

	public Level GetLevel(int world, int level)
	{
		foreach (var lvl in levels)
		{
			if (lvl.world == world && lvl.level == level)
			{
				return lvl;
			}
		}
		return null;
	}

	public Level GetNextLevel(int world, int level)
	{
		// The loop stops before the last entry, so a match on the last record yields null, just as
		// no match does.
		for (int i=0 ; i<levels.Count-1; i++)
		{
			if (levels[i].world == world && levels[i].level == level)
			{
				return levels[i+1];
			}
		}
		return null;
	}

	// ~~~~Level~~~~

	public class Level
	{
		public int world;
		public int level;
		public int coins;
	}
}
