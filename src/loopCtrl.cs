/*
 * Logs a message on each physics step while a 2D collider stays in its trigger.
 */
using UnityEngine;

public class loopCtrl : MonoBehaviour
{
	public void Start()
	{
	}
	public void Update(){
	}
	
	public void OnTriggerStay2D (Collider2D other) {
		Debug.Log("Trigger!!");
	}
}
