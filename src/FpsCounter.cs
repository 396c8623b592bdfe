using UnityEngine.UI;
using UnityEngine;

public class FpsCounter : MonoBehaviour {
  public float updateInterval = 0.5f;

  private float accum = 0; // FPS accumulated over the interval
  private int frames = 0; // Frames drawn over the interval
  private float timeleft; // Left time for current interval
  private Material fpsMaterial;

  void Start()
  {
    // Without a Text component the script disables itself and Update never runs.
    if( !GetComponent<Text>() )
    { 
      enabled = false; 
      return; 
    } 
    timeleft = updateInterval;
    fpsMaterial = GetComponent<Text> ().material;
  }

  void Update()
  {
    timeleft -= Time.deltaTime;
    // Adds this frame's rate scaled by timeScale, e.g. deltaTime 0.02 at timeScale 1 adds 50; the
    // shown value is the mean over the interval.
    accum += Time.timeScale/Time.deltaTime;
    ++frames;
 
    // Interval ended - update GUI text and start new interval
    if( timeleft <= 0f )
    {
      // display two fractional digits (f2 format) 
      float fps = accum/frames;
      string format = System.String.Format("{0:F2} FPS",fps);
      GetComponent<Text>().text = format;
 
      // Below 10 is red, 10 to under 30 yellow, 30 and above green.
      if(fps < 10)
        fpsMaterial.color = Color.red;
      else if(fps < 30)
        fpsMaterial.color = Color.yellow;
      else
        fpsMaterial.color = Color.green;
        // This reset follows the whole colour chain, so it runs at the end of every interval,
        // whichever colour was chosen.
        timeleft = updateInterval;
        accum = 0f;
        frames = 0;
      
    }
  }
}
