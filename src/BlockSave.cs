/*
 * Serializable snapshot of one block: its color, column, row and type, stored in GameSave lists.
 */
using System;

[Serializable]
public class BlockSave
{
	public BlockColor color;
	public int column;
	public int row;
	public BlockType bType;

	public BlockSave(BlockColor _color, int _column, int _row, BlockType _bType)
	{
		color = _color;
		column = _column;
		row = _row;
		bType = _bType;
	}
}
