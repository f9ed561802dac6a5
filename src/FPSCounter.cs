/*
 * Averages per-frame rates over each updateInterval and writes that average, then
 * GameGlobal.targetRes x and y, into the attached GUIText. It disables itself in Start when there
 * is no GUIText.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    public float updateInterval = 0.5f;
	// frame control
     public void Start ()
     {
		Application.targetFrameRate = 60;
        if(!guiText)
        {
            print ("FramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;  
        
     }
	private float accum = 0;
	private int frames = 0; //幀數
	private float timeleft; //時間剩餘

	public void Update ()
	{
		timeleft -= Time.deltaTime;
		// Each frame adds timeScale/deltaTime. At deltaTime 1/60 and timeScale 1 every frame adds
		// 60, so the average printed is 60.00.
		accum += Time.timeScale/Time.deltaTime; //畫面更新差
		++frames;
		
        if( timeleft <= 0.0f )
		{
			guiText.text = (accum/frames).ToString("f2") + " " + GameGlobal.targetRes.x  + " " + GameGlobal.targetRes.y ;
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
}
