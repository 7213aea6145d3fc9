/*
 * Serializable snapshot of a game in progress: the saved blocks plus score, day and coins.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameSave
{
    
	public List<BlockSave> blockSave;

	public int score;
    
	public int day;
    
	public int coin;

	public GameSave () { }

	public GameSave(List<BlockSave> _blockSave, int _score, int _day, int _coin)
	{
		blockSave = _blockSave;
		score = _score;
		day = _day;
		coin = _coin;
	}
}
