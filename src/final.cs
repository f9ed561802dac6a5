/*
 * Collects its child transforms in Start, then every frame shows the exit object only when none of
 * those children is active. Trigger children deactivate themselves once they are touched.
 */
using UnityEngine;

public class final : MonoBehaviour
{
	public GameObject exit;
	public Transform[] triggers;
	
	public void Start ()
	{
		triggers=new Transform[transform.childCount];
		for(var i=0; i<triggers.GetLength(0); i++)
		{
			triggers[i]=transform.GetChild(i);
		}
	}

	public void Update ()
	{
		checkAllTriggered();
	}
	
    public void OnEnabled ()
    {
		checkAllTriggered();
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
