/*
 * Progress and level of one stat, keyed by user, hero and stat slot.
 */
using System;

[Serializable]
public class HeroStatData {
	public int userId;
	public int heroKey;
	public int statIndex;
	public float progress;
	public int level;
}
