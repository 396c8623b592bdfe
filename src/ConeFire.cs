/*
 * Draws a fan outline with a LineRenderer in local space: an apex at height yheight, segments+1
 * arc points spanning coneAngle degrees, and a return to the apex. While firing, a repeating
 * invoke rebuilds the points every 0.03 s and pulls one sweeping index back to the apex. That
 * index bounces between 0 and segments+3 to animate the fan.
 */
using UnityEngine;

public class ConeFire : MonoBehaviour {
	public int segments; //the number of triangles, probably 9
	public float xradius; //xradius, default: 6
	public float yheight; //yheight, default: 0.52f
	public float zradius; //zradius
	public float coneAngle;
	LineRenderer line;
	private Vector3[] linePositions;

	int sweepSegment;
	bool sweepIncrementing = true;
		
	void Start () {
		zradius = xradius; //initial Create() uses zradius within the for loop so set it now, insteead of after...
		line = gameObject.GetComponent<LineRenderer>();
		if(line != null)
		{
			line.positionCount = segments + 4;
			line.useWorldSpace = false;

			linePositions = new Vector3[segments + 4];

			CreatePoints ();

			sweepSegment = Random.Range(0, segments);
			StopConeFire();
		}
	}

	public void StartConeFire()
	{
		gameObject.GetComponent<LineRenderer>().enabled = true;
		// Each call adds a repeating invoke, which StopConeFire cancels.
		InvokeRepeating("UpdateLineSweeper", 0f, 0.03f);
	}

	public void StopConeFire()
	{
		gameObject.GetComponent<LineRenderer>().enabled = false;
		CancelInvoke("UpdateLineSweeper");
	}

	void CreatePoints ()
	{
		float x = 0f;
		float y = yheight;
		float z = 0f;

		float angle = 0.0f;

		// Each step adds coneAngle/segments degrees; with 90 and 9, the points lie at 0°, 10°, …
		// 90°.
		for (int i = 1; i < (segments + 2); i++)
		{
			x = Mathf.Sin (Mathf.Deg2Rad * angle) * xradius;
			z = Mathf.Cos (Mathf.Deg2Rad * angle) * zradius;

			line.SetPosition (i, new Vector3(x, y, z));

			angle += (coneAngle/segments);
			linePositions[i] = new Vector3(x, y, z);
		}
		line.SetPosition(0, new Vector3(0f, yheight, 0f));
		linePositions[0] = new Vector3(0f, yheight, 0f);
		line.SetPosition(segments + 2, new Vector3(0f, yheight, 0f));
		linePositions[segments + 2] = new Vector3(0f, yheight, 0f);
	}

	void UpdateLineSweeper()
	{
		CreatePoints();
		line.SetPosition(sweepSegment, new Vector3(0f, yheight, 0f));

		if(sweepIncrementing)
		{
			sweepSegment++;
		}
		else
		{
			sweepSegment--;
		}

		// When the index reaches segments+4 it is set to segments+3 and reverses, so it stays
		// inside the position array.
		if(sweepSegment >= (segments + 4))
		{
			sweepIncrementing = false;
			sweepSegment = segments + (4 - 1);
		}
		else if(sweepSegment < 0)
		{
			sweepIncrementing = true;
			sweepSegment = 0;
		}
	}
}
