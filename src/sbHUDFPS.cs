using UnityEngine;

/// <summary>
/// Shows the average frame rate over each updateInterval, coloured red below 10, yellow below 30
/// and white otherwise.
/// </summary>
public class sbHUDFPS : MonoBehaviour
{
    public float updateInterval = 0.2f;

    private float accum = 0f; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

	private UILabel label;

   // Use this for initialization
   void  Start()
   {
      if(GetComponent<UILabel>()==null)
      {
		Debug.Log("UtilityFramesPerSecond needs a UILabel component!");
		enabled = false;
		return;
      }

      label = GetComponent<UILabel>();
      
      timeleft = updateInterval;
   }

   // Update is called once per frame
   void  Update()
   {
      timeleft -= Time.unscaledDeltaTime;
      // Adds the instantaneous rate 1/unscaledDeltaTime scaled by timeScale, so a paused game (timeScale
      // 0) reads as 0 FPS.
      accum += Time.timeScale/Time.unscaledDeltaTime;
      ++frames;
      
      // Interval ended - update GUI text and start new interval
      if(timeleft <= 0.0)
      {
         // display two fractional digits (f2 format)
         float FPS = accum/frames;

         string format = System.String.Format("{0:F2}",FPS);
         label.text = format;
	 
         if(FPS < 10)
              label.color = Color.red;
         else 
         {
	      if(FPS < 30)
                  label.color = Color.yellow;
              else
                  label.color = Color.white;
	 }   

         // Reset after each report so every reading covers only the last interval.
         timeleft = updateInterval;
         accum = 0.0f;
         frames = 0;
      }
   }
}
