/*
 * Finds the child named StartPnt in Start and, when it exists, moves p1 to its position.
 */
using UnityEngine;

public class StageSetupS3 : MonoBehaviour
{
	public GameObject p1;
	
	public Transform startPnt;
	public void Start()
	{ 
	    startPnt=transform.Find("StartPnt"); //位置
        OnEnabled();
	}

    public void OnEnabled ()
    {
		if(startPnt)
		{
			p1.transform.position=startPnt.position;
			Debug.Log("Set StartPnt");
				
		}
    }
    public void Update()
	{ 

	}
}
