using System;
using UnityEngine;

/// <summary>
/// The game board: puts the board colour of a level (0 green, 1 blue, 2 red) on its renderer.
/// </summary>
[Serializable]
public class GameBoardHelp : GroundBoard
{
	public void swapMaterial(int colour)
	{
		if (colour == 1)
			renderer.material = boardBlue;
		else if (colour == 2)
			renderer.material = boardRed;
		else
			renderer.material = boardGreen;
	}
}
