/*
 * Acts as a stage exit. When a 2D collider enters, it plays enterSnd and waits, activates and
 * deactivates the listed stage objects, applies the setup mode chosen by stageSetupMode, and
 * clears both players' trails. Start finds the player wrappers, the worlds and the SwitchWorld
 * holder by name, so those objects must exist at that time. The setup modes write the playerCtrl
 * and SwitchWorld fields that the players' movement and switching code read.
 */
using System.Collections;
using UnityEngine;

public class exitCtrl : MonoBehaviour
{
	public GameObject[] stageToEnable;
	public GameObject[] stageToDisable;
	public int triggerCnt;
	public bool once;
	public GameObject p1;
	public GameObject p2;
	
	public GameObject world1;
	public GameObject world2;
	public GameObject switchCtrl;
	
	//stage setup
	public int stageSetupMode;

	public AudioClip enterSnd;

	public void Start()
	{
		triggerCnt=0;
		p1=GameObject.Find("playerWrapper1");
		p2=GameObject.Find("playerWrapper2");
		world1=GameObject.Find("World1");
		world2=GameObject.Find("World2");
		switchCtrl=GameObject.Find("loops");
	}
	public void Update()
	{
	}
	
	/// <summary>
	/// Runs as a coroutine. triggerCnt counts every entry, so when once is set only the first entry
	/// gets past this check.
	/// </summary>
	public IEnumerator OnTriggerEnter2D(Collider2D other)
	{
		triggerCnt++;
		
		if(once && triggerCnt >1)
			yield break;
		
		// The sound and the 1.2 s wait happen only when this AudioSource is not already playing;
		// otherwise the stage changes run at once.
		if(!audio.isPlaying)
		{
			audio.Stop();
		    audio.PlayOneShot(enterSnd);
	    	yield return new WaitForSeconds(1.2f);
	    }
		for (var i=0;i<stageToEnable.GetLength(0);i++)
		{
			stageToEnable[i].SetActive(true);
		}
		
		for (var j=0;j<stageToDisable.GetLength(0);j++)
		{
			stageToDisable[j].SetActive(false);
		}
		
		// Mode 1 gives symmetric control of both players, mode 2 gives p2 gravity, and mode 3
		// resets to normal. Mode 0 and any unlisted value change nothing here.
		switch(stageSetupMode)
		{
			case 1:
				setSym();
				break;
			case 2:
				setGravity();
				break;
			case 0:
				break;
			case 3:
				setNormal();
				break;
		}
		
		Debug.Log("TriggerEnter");
		
		//clear p1 p2's trails		
		playerCtrl ctrl2 = p2.GetComponent(typeof(playerCtrl)) as playerCtrl;
		
		// Clearing both lists together keeps trailPnts and trailTime the same length, and stops
		// points from before the stage change being drawn or tested by findLoop.
		ctrl2.trailPnts.Clear();
		ctrl2.trailTime.Clear();
		
		playerCtrl ctrl1 = p1.GetComponent(typeof(playerCtrl)) as playerCtrl;
		ctrl1.trailPnts.Clear();
		ctrl1.trailTime.Clear();
		
	}
	

	/// <summary>
	/// Both players take input at once and p2 is in symmetricMode, so its input is inverted.
	/// Switching is turned off, since a Shift press would otherwise leave only one player with
	/// control.
	/// </summary>
	public void setSym()
	{
		//set data
		SwitchWorld switchSct = switchCtrl.GetComponent(typeof(SwitchWorld)) as SwitchWorld; 
		switchSct.canSwitch=false;
		
		//control
		playerCtrl ctrl2 = p2.GetComponent(typeof(playerCtrl)) as playerCtrl;
		ctrl2.symmetricMode=true;
		ctrl2.hasControl=true;
		
		playerCtrl ctrl1 = p1.GetComponent(typeof(playerCtrl)) as playerCtrl;
		ctrl1.hasControl=true;
		
		//object set
		p2.transform.parent=world2.transform;
		p1.transform.parent=world1.transform;
		
		p2.transform.position=world2.transform.position;
		
		
		
	}
	
	/// <summary>
	/// p2 falls with a gravity scale of 0.8 and loses input, and Shift switching is allowed again.
	/// </summary>
	public void setGravity()
	{
		
		
		playerCtrl ctrl2 = p2.GetComponent(typeof(playerCtrl)) as playerCtrl;
		ctrl2.gravityMode=true;
		ctrl2.rigidbody2D.gravityScale=0.8f;
		ctrl2.hasControl=false;
		
		p2.transform.parent=world2.transform;
		p1.transform.parent=world1.transform;
		
		SwitchWorld switchSct = switchCtrl.GetComponent(typeof(SwitchWorld)) as SwitchWorld; 
		switchSct.canSwitch=true;
	}
	
	/// <summary>
	/// Clears both special modes, gives input to p1 only, puts both players back at their world
	/// origins, and resets the switch index to 0.
	/// </summary>
	public void setNormal()
	{		
		playerCtrl ctrl2 = p2.GetComponent(typeof(playerCtrl)) as playerCtrl;
		ctrl2.gravityMode=false;
		ctrl2.symmetricMode=false;
		ctrl2.hasControl=false;
		ctrl2.rigidbody2D.gravityScale=0;
		
		playerCtrl ctrl1 = p1.GetComponent(typeof(playerCtrl)) as playerCtrl;
		ctrl1.gravityMode=false;
		ctrl1.symmetricMode=false;
		ctrl1.hasControl=true;
		
		p2.transform.parent=world2.transform;
		p1.transform.parent=world1.transform;
		p1.transform.position=world1.transform.position;
		p2.transform.position=world2.transform.position;
		
		SwitchWorld switchSct = switchCtrl.GetComponent(typeof(SwitchWorld)) as SwitchWorld; 
		switchSct.canSwitch=true;
		switchSct.curPlayerIndex=0;
	}
}
