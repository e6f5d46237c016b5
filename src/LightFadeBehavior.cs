using UnityEngine;

public class LightFadeBehavior : MonoBehaviour
{
	public float speed;
	public float edgeDely;

	float totalElapsedTime;
	Light light;

	public float minIntensity;
	public float maxIntensity;

	float intensityGap;

	// Use this for initialization
	void Start ()
	{
		// The bounds are swapped if reversed, and intensity is then clamped into 0..8.
		if (minIntensity > maxIntensity)
		{
			float dummy = minIntensity;
			minIntensity = maxIntensity;
			maxIntensity = dummy;
		}

		if (minIntensity < 0)
		{
			minIntensity = 0;
		}

		if (maxIntensity > 8)
		{
			maxIntensity = 8;
		}

		light = GetComponent<Light>();
		light.intensity = maxIntensity;
		totalElapsedTime = 0f;

		intensityGap = maxIntensity - minIntensity;
	}

	// Update is called once per frame
	void Update ()
	{
		totalElapsedTime += Time.deltaTime;
		// Swings between max and min; (gap*cos(t/speed)+gap)/2 runs from gap down to 0, e.g. gap 4
		// at t=0 subtracts 4 giving min; a full cycle takes 2π·speed seconds.
		float deltaIntensity = (( intensityGap )
		                        * Mathf.Cos(totalElapsedTime/ speed)
		                        + intensityGap) / 2;
		light.intensity = maxIntensity - deltaIntensity;
	}
}
