/*
 * Drives one player through a state machine that runs in FixedUpdate. Input from getMoveDir moves
 * the player, and each move adds its local position and time to trailPnts and trailTime. Those
 * lists are trimmed by age and drawn into one LineRenderer per world. After each move, findLoop
 * checks whether the newest trail segment crosses an older part of a player's trail. On a hit,
 * setTunnelPara walks this player along that trail inside the matching world and then starts a
 * cooldown of noTunnelDuration. trailPnts and trailTime are parallel lists, so they must be added
 * to and removed from together. Other scripts steer the player through hasControl, symmetricMode
 * and gravityMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum playerState{ IDLE, MOVE, DIE, APPEAR, TUNNEL };
public enum direction{ RIGHT, LEFT, UP, DOWN, NONE };

public class playerCtrl : MonoBehaviour
{
public bool symmetricMode;
public bool gravityMode;

public playerState state = playerState.IDLE;
public direction moveDirX = direction.RIGHT;
/// <summary>
/// Maps each playerState to the method FixedUpdate calls for it. The constructor adds an entry for
/// every enum value.
/// </summary>
public Boo.Lang.Hash stateFuncMap;


//first side view
public float lastPositionY;
	
//basic config
public float speed = 5.0f;

//for player control in startSequence
public bool hasControl = true;

//audio
public AudioClip moveSnd;
public AudioClip tunnelSnd;


//----------------------loop var
public List<Vector3> trailPnts;
public List<float> trailTime;
public float moveStartTime;
/// <summary>
/// Seconds a trail point lives before removeTrailTail drops it.
/// </summary>
public float trailDuration;
public float loopDuration;
public GameObject[] worldObjs;
public GameObject[] loopObjects;
public GameObject[] playerObjs;
public LineRenderer line;
public GameObject spr;
public GameObject eff;
public Vector3 lastMousePos;

/// <summary>
/// Seconds after a tunnel during which findLoop returns at once and the sprite stays half
/// transparent. timeAfterTunnel holds the time the last tunnel ended.
/// </summary>
public float noTunnelDuration=2;
public float timeAfterTunnel;


public playerCtrl()
{
	stateFuncMap = new Boo.Lang.Hash();
	stateFuncMap.Add(playerState.IDLE,		new Action(idle));
	stateFuncMap.Add(playerState.MOVE,		new Action(move));
	stateFuncMap.Add(playerState.DIE,		new Action(die));
	stateFuncMap.Add(playerState.APPEAR,	new Action(appear));
	stateFuncMap.Add(playerState.TUNNEL,	new Action(tunnel));
}

public void Start()
{
	trailPnts=new List<Vector3>();
	trailTime=new List<float>();
    line=GetComponent(typeof(LineRenderer)) as LineRenderer;
    OnEnable();

}

//update player state by fixed frame
//using State Pattern
//let my OO-base friend do hard work~~

public void OnEnable()
{
	// In gravity mode the gravity scale set elsewhere is kept; otherwise the body gets zero
	// gravity.
	if(gravityMode)
		return;
	
	rigidbody2D.gravityScale=0;
}

public void FixedUpdate () {
	
	Action stateFunc = stateFuncMap[state] as Action;
	stateFunc();
	
	// Once the cooldown has passed, this restores the sprite alpha to 1 after setTunnelPara set it
	// to 0.5.
	if(Time.time-timeAfterTunnel>noTunnelDuration)
	{
		SpriteRenderer sprRenderer = spr.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		Color color = sprRenderer.color;
       	color.a = 1f;
		sprRenderer.color = color;
	}
	if(hasControl)
		eff.SetActive(true);
	else
		eff.SetActive(false);
}

//for start animation
public IEnumerator startSequence()
{
    // Runs the current state's method once per physics step, separately from FixedUpdate.
    while(true)
    {
    	yield return new WaitForFixedUpdate();
        Action stateFunc = stateFuncMap[state] as Action;
		stateFunc();
    }

}


public Vector3 getMoveDir()
{
	if(! hasControl)
		return new Vector3(0,0,0);
	
	Vector3 moveDir = new Vector3(0,0,0);
	if (Input.GetKey("w") || Input.GetKey(KeyCode.UpArrow))
		moveDir+= new Vector3(0, 1 , 0);
	if (Input.GetKey("a") || Input.GetKey(KeyCode.LeftArrow))
		moveDir+= new Vector3(-1, 0 , 0);
	if (Input.GetKey("s") || Input.GetKey(KeyCode.DownArrow))
		moveDir+= new Vector3(0, -1 , 0);
	if (Input.GetKey("d") || Input.GetKey(KeyCode.RightArrow))
		moveDir+= new Vector3(1, 0 , 0);
		
	// Mirrors input: holding w and d gives (-1,-1,0) instead of (1,1,0).
	if(symmetricMode)
		moveDir=-moveDir;
		
	return moveDir;
}

public void idle()
{	
	var moveDir = getMoveDir();

	// Any nonzero input switches to MOVE and starts the move sound. While idle, the trail still
	// ages and is redrawn.
	if (moveDir != new Vector3(0,0,0)){
		state=playerState.MOVE;
		moveStartTime=Time.time;
		
		audio.clip=moveSnd;
		audio.volume=0.2f;
		audio.Play();
	}
		
	removeTrailTail();
	trailToLineRenderer();	
} 



public void removeTrailTail()
{
	// Points are appended in time order, so expired ones can only be at the front. The loop stops
	// at the first point younger than trailDuration.
	while(trailPnts.Count>0)
	{
		float tm=trailTime[0];
		if(Time.time-tm>trailDuration)
		{
			trailPnts.RemoveAt(0);
			trailTime.RemoveAt(0);
		}
		else
		{
			break;
		}
	}
}

public void trailToLineRenderer()
{
	// worldObjs and loopObjects are paired by index, so loopObjects must be at least as long. Each
	// world's line shows the same local trail shifted by that world's position.
	for(var i=0; i<worldObjs.GetLength(0); i++)
	{
		Vector3 worldPos=worldObjs[i].transform.position;
		LineRenderer curline=loopObjects[i].GetComponent(typeof(LineRenderer)) as LineRenderer;
		curline.SetVertexCount(trailPnts.Count);
		for(var j=0; j<trailPnts.Count; j++)
		{
			curline.SetPosition(j,trailPnts[j]+worldPos); 
		}
	}
}

public IEnumerator findLoop()
{
	// Returns during the tunnel cooldown and when this trail has fewer than minTrailPnts points.
	if(Time.time-timeAfterTunnel<noTunnelDuration)
		yield break;
	GameObject pl1=GameObject.Find("playerWrapper1");
	GameObject pl2=GameObject.Find("playerWrapper2");
	
	const int minTrailPnts=10;
	
	GameObject world1=GameObject.Find("World1");
	GameObject world2=GameObject.Find("World2");
	if(trailPnts.Count<minTrailPnts)
		yield break;
		
	// p1 to p2 is the newest segment of this trail.
	Vector3 p1=trailPnts[trailPnts.Count-1];
	Vector3 p2=trailPnts[trailPnts.Count-2];
	
	for(var i=0; i<playerObjs.GetLength(0); i++)
	{
		var pl=playerObjs[i];
		List<Vector3> trailPntsOther=(pl.GetComponent(typeof(playerCtrl)) as playerCtrl).trailPnts;

		
		// List reference equality is true only for this player's own trail. It is skipped while
		// this player is still parented to its own world.
		if(this.gameObject==pl1 && playerObjs[i].transform.parent==world1.transform && trailPnts==trailPntsOther)
			continue;
			
		if(this.gameObject==pl2 && playerObjs[i].transform.parent==world2.transform && trailPnts==trailPntsOther)
			continue;
			
		if(trailPntsOther.Count<minTrailPnts)
			continue;
		
		// Starts minTrailPnts back from the tail and moves toward the oldest point, so the newest
		// nine segments are never tested. This also keeps a trail from matching its own
		// neighbouring segments. With 30 points, j runs from 20 down to 1.
		for(var j=trailPntsOther.Count-minTrailPnts; j>0; j--)
		{
			Vector3 p3=trailPntsOther[j];
			Vector3 p4=trailPntsOther[j-1];
			if(lineIntersect(p1,p2,p3,p4)){
				Debug.Log("Intersec");
				
			
				//play snd
				audio.Stop();
				audio.clip=tunnelSnd;
				audio.volume=1;
				audio.Play();
				
				state=playerState.TUNNEL;

				// Passes the hit's distance from the other trail's tail: with 30 points and a hit
				// at j=20 that is 29-20=9. The state stays TUNNEL during the walk, and tunnel()
				// does nothing, so input is ignored until the walk ends.
				yield return StartCoroutine(setTunnelPara(i,trailPntsOther.Count-1-j));
				state=playerState.MOVE;
				yield break;
				
			}
		}
	}
	
}

//trailPntsOther, j
public IEnumerator setTunnelPara(int worldIdx, int idxFromTail)
{
	List<Vector3> trailPntsOther=(playerObjs[worldIdx].GetComponent(typeof(playerCtrl)) as playerCtrl).trailPnts;
		
	// Reparenting first makes the localPosition values below relative to the other world.
	transform.parent=worldObjs[worldIdx].transform;
	// Each frame steps one point closer to the other trail's tail. The tail is re-read every step
	// because that list can change, and the walk stops if the index falls out of range.
	while(idxFromTail>0)
	{
		int tail=trailPntsOther.Count-1;
		if(	tail-idxFromTail<0 || tail<0)
				break;
		transform.localPosition=trailPntsOther[tail-idxFromTail];
		// Points are appended only when walking another player's trail, so the walked path becomes
		// part of this player's trail.
		if(trailPntsOther!=trailPnts)
		{
			trailPnts.Add(transform.localPosition);
			trailTime.Add(Time.time);
		}
		idxFromTail--;
		yield return null;		
	}
	
	//reset para
	audio.Stop();
	// Starts the cooldown and halves the sprite alpha; FixedUpdate restores it after
	// noTunnelDuration.
	timeAfterTunnel=Time.time;
	SpriteRenderer sprRenderer = spr.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
	Color color = sprRenderer.color;
    color.a = 0.5f;
	sprRenderer.color = color;
}





/// <summary>
/// Solves p1 + t1*(p2-p1) = p3 + t2*(p4-p3) for t1 and t2 over the determinant h; Vector3 arguments
/// lose z. Both values in [0,1] mean the segments cross, and h of 0 (parallel) counts as no hit.
/// Example: (0,0)-(2,2) against (0,2)-(2,0) gives h=-8, a2=-4, b2=-4, so t1=t2=0.5.
/// </summary>
public bool lineIntersect(Vector2 p1,Vector2 p2,Vector2 p3,Vector2 p4)
{ 
    // Get A,B,C,D of first line - points : p1 to p2
    Vector2 A1 = p2-p1;
    // Get A,B,C of second line - points : p3 to p4
    Vector2 A2 = p3-p4;
  
    // Get delta and check if the lines are parallel
    float h = A2.x*A1.y - A1.x*A2.y;
    if(h == 0)
       return false;
    
    // Get A,B of second line - points : p3 to p4
    Vector2 A3 = p1-p3;
    
	var a2 = A2.y * A3.x - A2.x * A3.y;
	var b2 = A1.x * A3.y - A1.y * A3.x;

	
    var t1 =  a2/h;
    var t2 =  b2/h;

   //0~1
	var isIntersect= t1>=0 && t1<=1 &&  t2>=0 && t2<=1 ;

    return isIntersect;  
}



public void move()
{
	var moveDir = getMoveDir();
	
	// Releasing every key returns to IDLE and stops the move sound.
	if (moveDir == new Vector3(0,0,0)){
		state=playerState.IDLE;
		audio.Stop();
	}
	
	else{
		//position move
		var newPos=gameObject.transform.localPosition+(moveDir*speed*Time.deltaTime);
		
		
		//trail timer&add
		trailPnts.Add(newPos);
		trailTime.Add(Time.time);
		gameObject.transform.localPosition=newPos;
		//remove forgotten loops
		removeTrailTail();
		//trail control
		trailToLineRenderer();
		//find loop
		StartCoroutine(findLoop());
		
		}


}


/// <summary>
/// DIE, APPEAR and TUNNEL have empty handlers, so in those states FixedUpdate reads no input and
/// moves nothing.
/// </summary>
public void die()
{

}

public void appear()
{

}

public void tunnel()
{

}
}
