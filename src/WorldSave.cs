/*
 * Serializable save of one world: its id and each decoration's id, level and watched-ad count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WorldSave
{
	[Serializable]
	public class DecorationSave
	{
		public int Id;
		public int Level;
		public int adTimes;
	}

	public int Id;
	public List<DecorationSave> decorations;
}
