using UnityEngine;

[CreateAssetMenu]
public class WeaponFxPreset : ScriptableObject {

	/// <summary>
	/// Stored on the preset so code can tell which effect a preset drives without a type check.
	/// </summary>
	[System.Serializable] public enum FxType{instahitLaser,particleSteam,plasmaProjectile};
	[HideInInspector]
	public FxType fxType;
	
	[Header("Muzzle flash and smoke")] 
	public Color muzzleFlashColor = Color.white;
	[Range(0f,3f)] // Keep the range enough that it can blow up but still fade.
	public float muzzleFlashSize = 1.0f;
	
	[Range(0.1f,1f)]
	public float muzzleFlashLife = 0.3f;
	
	public Color smokeColor = Color.gray;
	[Range(0f,5f)]
	public float smokeSize =2.0f;
	// Define velocity, rotation, gravity etc on a particle system with the WeaponSmoke Script.
	[Range(0f,5f)]
	public float smokeLife = 3.0f;
	[Range(0f,5f)]
	public float smokeTimeAfterFiring = 3.0f;

	/// <summary>
	/// Randomizes the values of the scriptable object that it sits in. Not implemented in base class.
	/// </summary>
	public virtual void RandomizeValues(){
		Debug.Log("Nothing Randomisable here sorry");
	}

	/// <summary>
	/// Generates the random saturated colour. Saves going to red/orange/gold ranges for FX by selecting randomly between the channels so that colour contrast is higher.
	/// </summary>
	/// <returns>The random saturated colour.</returns>
	protected Color GenerateRandomSaturatedColour(){
		
		// Picks the strongest and weakest channels, then pushes them near 1 and near 0 for a vivid
		// colour.
		float[] floats = new float[3];
		floats[0] = Random.Range(0f,1f);
		floats[1] = Random.Range(0f,1f);
		floats[2] = Random.Range(0f,1f);
		
		
		int greatestIndex;
		int leastIndex;
		if (floats [0] > floats [1]) {
			greatestIndex = (floats [0] > floats [2]) ? 0 : 2;
			leastIndex = (floats [1] < floats [2]) ? 1 : 2;
		} else {
			greatestIndex = (floats [1] > floats [2]) ? 1 : 2;
			// Here floats[0] is not greater than floats[1], so the weakest is channel 0 or the
			// non-greatest of 1 and 2; greatest 1 gives other 2, greatest 2 gives other 1.
			int other = 1 + (greatestIndex % 2);
			leastIndex = (floats [0] < floats [other]) ? 0 : other;
		}
		
		floats[greatestIndex]=Random.Range(0.9f,1.0f);
		floats[leastIndex]=Random.Range(0.01f,0.2f);
		
		// Alpha can land above 1 at up to 1.1.
		float alpha=Random.Range(0.9f,1.1f);
		
		return new Color(floats[0],floats[1],floats[2],alpha);
	}

	/// <summary>
	/// Gets the slightly darker colour from a base colour. Helps so that you don't have to have two colours
	/// for most effects.
	/// </summary>
	/// <returns>The slightly darker colour.</returns>
	/// <param name="fullBrightColor">Full bright color.</param>
	protected Color GetSlightlyDarkerColour(Color fullBrightColor){
		
		// Moves each channel 40 to 90 percent toward zero, alpha included; 0.8 red becomes between
		// 0.48 and 0.08.
		float darkFactor=Random.Range(0.4f,0.9f);
		
		float[] floats = new float[4];

		floats[0] = Mathf.Lerp(fullBrightColor.r,0f,darkFactor);
		floats[1] = Mathf.Lerp(fullBrightColor.g,0f,darkFactor);
		floats[2] = Mathf.Lerp(fullBrightColor.b,0f,darkFactor);
		floats[3] = Mathf.Lerp(fullBrightColor.a,0f,darkFactor);
		
		return new Color(floats[0],floats[1],floats[2],floats[3]);
	}

	/// <summary>
	/// Solution finder for normal distribution. Gets the next gaussian.
	/// </summary>
	/// <returns>The gaussian.</returns>
	protected float NextGaussian(){
		float v1, v2, s;
		do {
			v1 = 2.0f * Random.Range(0f,1f) - 1.0f;
			v2 = 2.0f * Random.Range(0f,1f) - 1.0f;
			// Rejects points outside the unit circle and the origin, where the log below would be
			// undefined.
			s = v1 * v1 + v2 * v2;
		} while (s >= 1.0f || s == 0f);
		
		// Marsaglia polar method; v1*s is a standard normal sample, mean 0 and deviation 1.
		s = Mathf.Sqrt((-2.0f * Mathf.Log(s)) / s);
		
		return v1 * s;
	}

	/// <summary>
	/// Gives a skewed normal distribution for randomizing FX. How much variation, and where the normal distribution or "bell curve" hits its peak.
	/// </summary>
	/// <returns>The skewed bounded float.</returns>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	/// <param name="skew">Skew.</param>
	/// <param name="bias">Bias.</param>
	protected float NextSkewedBoundedFloat(float min,float max,float skew,float bias = 0.0f){

		float range = max - min;
		float mid = min + range / 2.0f;
		
		float nextGaussian = NextGaussian();
		float e = Mathf.Exp(bias);
		// A logistic squash keeps the result strictly between min and max; bias 0 centres it on
		// mid, and a positive bias pushes it toward max.
		float nextGaussianBounded = mid + (range * (e/(e+Mathf.Exp(-nextGaussian/skew))-0.5f));

		return nextGaussianBounded;
	}
}
