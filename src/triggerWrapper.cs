/*
 * Collects its child transforms in Start. finalSetup and checkAllTriggered (which triggerCtrl
 * reaches through SendMessage) both show the exit only when no child is active.
 */
using UnityEngine;

public class triggerWrapper : MonoBehaviour
{
	public GameObject finalObj;
	
	
	public GameObject exit;
	public Transform[] triggers;
	
	public void Start ()
	{
		// triggers is filled only once, so children added later are never checked.
		triggers=new Transform[transform.childCount];
		for(var i=0; i<triggers.GetLength(0); i++)
		{
			triggers[i]=transform.GetChild(i);
		}
	}

	public void Update ()
	{
	}
	
	public void finalSetup()
	{
		var allTriggered=true;
		for(var i=0; i<triggers.GetLength(0); i++)
		{
			if (triggers[i].gameObject.active)
				allTriggered=false;
		}
		
		if (allTriggered)
			exit.SetActive(true);
		else
			exit.SetActive(false);
	}
    
    
    public void checkAllTriggered()
    {
    	var allTriggered=true;
		for(var i=0; i<triggers.GetLength(0); i++)
		{
			if (triggers[i].gameObject.active)
				allTriggered=false;
		} 
		
		if (allTriggered)
			exit.SetActive(true);
		else
			exit.SetActive(false);
    }

}
