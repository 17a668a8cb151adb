using UnityEngine;

public class ExplosionsLightCurves : MonoBehaviour 
{
	public AnimationCurve LightCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

	// GraphTimeMultiplier and GraphIntensityMultiplier need to be between 
	// 0 and 1 to match your curve. You can adjust the multipliers to
	// increase the length of the curve (in seconds) and scale the value
	// returned by the curve by a constant respectively.

	public float GraphTimeMultiplier = 1;
	public float GraphIntensityMultiplier = 1;

	// Internal use variables to keep track of the state of the light and
	// the time of the animation.

	bool canUpdate = false;
	float startTime;
	Light lightSource;
	
	void Awake()
	{
		// Assign the lightSource with the correct component
		// and set the light's intensity to the curve's start value

		lightSource = GetComponent<Light>();
		// Sets the curve's start value before the first frame so the light does not flash at its
		// scene intensity.
		lightSource.intensity = LightCurve.Evaluate(0);
	}

	void OnEnable()
	{
		// Save the time the effect is enabled so the curve
		// restarts each time the object is enabled.

		startTime = Time.time;
		canUpdate = true;
	}
	
	void Update()
	{
		// Find the time that has passed since the effect started

		float completion = Time.time - startTime;

		// Once canUpdate is cleared, the intensity stays at its last evaluated value until
		// OnEnable restarts the curve.
		if (canUpdate)
		{
			// Evaluate linearly along the curve, keeping in mind that the intensity
			// is multiplied by a constant factor.

			float newIntensity = LightCurve.Evaluate(completion / GraphTimeMultiplier) * GraphIntensityMultiplier;
			lightSource.intensity = newIntensity;
		}

		// The curve is evaluated on completion / GraphTimeMultiplier, so it reaches 1 at
		// GraphTimeMultiplier seconds; with a multiplier of 2 the effect lasts two seconds.
		if (completion >= GraphTimeMultiplier)
			// We're done with the effect, so we can disable it now
			canUpdate = false;
	}
}
