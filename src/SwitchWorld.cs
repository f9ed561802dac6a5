/*
 * On a Shift key press, cycles control round the players array so only the player at
 * curPlayerIndex has hasControl set, then plays moveSnd. Nothing happens while canSwitch is false.
 */
using UnityEngine;

public class SwitchWorld : MonoBehaviour
{
	public AudioClip moveSnd;
	public GameObject[] players;
	public int curPlayerIndex;
	public bool canSwitch;

	public void Start()
	{
		curPlayerIndex=0;
		canSwitch=true;
	}
	public void Update()
	{
		if ( Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift) ) 
		{
			if(!canSwitch)
				return;
			
			curPlayerIndex++;
			// Wraps the index: with 2 players, index 1 becomes 2 and wraps back to 0.
			curPlayerIndex=curPlayerIndex%players.GetLength(0);
			
			for(var i=0; i<players.GetLength(0); i++)
			{
				playerCtrl ctrl = players[i].GetComponent(typeof(playerCtrl)) as playerCtrl;
				if(i==curPlayerIndex)
					ctrl.hasControl=true;
				else
					ctrl.hasControl=false;
			}
		
            audio.PlayOneShot(moveSnd);
		}
	}
}
