using UnityEngine;

public class GameGlobal
{
	// The resolution the game is laid out for.
	public static Vector2 targetRes = new Vector2(1024, 768);
}
