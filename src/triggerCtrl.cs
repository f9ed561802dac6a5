/*
 * A player entering this trigger activates the paired trigger and plays its sound. After 1.2 s the
 * trigger deactivates itself and asks its parent to run checkAllTriggered.
 */
using System.Collections;
using UnityEngine;

public class triggerCtrl : MonoBehaviour
{	
	public Transform parent;
	public GameObject pairingTrigger;
	
	//trigger type, //all, p1, p2
	public int type;
	public GameObject p1;
	public GameObject p2;
	
	public void Start()
	{ 
	    parent=transform.parent;
	    p1=GameObject.Find("playerWrapper1");
		p2=GameObject.Find("playerWrapper2");
	}
	
	public void Update ()
	{
	}
	
	public IEnumerator OnTriggerEnter2D(Collider2D other)
	{
		//if type!=0 filter p1/p2
		if(type!=0)
		{
			//not match type--> return
			if(other.gameObject==p1 && type!=1)
				yield break;
			// With type 1 or 2 the other player's entry is ignored; colliders that are neither
			// player pass the filter.
			if(other.gameObject==p2 && type!=2)
				yield break;
		}
		
		
			if(pairingTrigger)
				pairingTrigger.SetActive(true);
				
	    gameObject.audio.Play();
	    yield return new WaitForSeconds(1.2f);
		gameObject.SetActive(false);

	    // Sent after deactivation so the parent's check already sees this trigger as inactive.
	    parent.gameObject.SendMessage("checkAllTriggered");
	}
}
