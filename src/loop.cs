/*
 * Holds a copy of a 2D path point array and its length.
 */
using System;
using UnityEngine;

[Serializable]
public class Loop {

	public Vector2[] pnts;
	public int length;
	//constructor
	public Loop(Vector2[] pathPnts)
	{		
		length=pathPnts.GetLength(0);
		pnts=pathPnts.Clone() as Vector2[];
	}
	
	


}
