using UnityEngine;

public class Snowglobe : MonoBehaviour
{
	//===========================================================================================
	// PUBLIC FIELDS
	//===========================================================================================
	public float				minEmissionRate;            //Minimum Rate with wich the snow spawns if you shake the device
	public float				maxEmissionRate;            //Maximum Rate with wich the snow spawns if you shake the device
	public float				minShakeDiff				= 0.6f; //Do we want to react on small shakes or just on big ones
	public float				maxShakeDiff				= 0.6f; //Like minShakeDiff but there is a limit
	public float				minShakeTime				= 0.5f; //Minimum shake time to hold the snowstorm
	public float				startEmissionRateStart		= 20.0f;//The "starting storm" begins with this intensity
	public float				startEmissionDuration		= 5.0f; //The "starting storm" duration
	public float				startEmissionFade			= 10.0f;//And how long does the storm dissipate
	
	//===========================================================================================
	// PRIVATE FIELDS
	//===========================================================================================
	private ParticleSystem		pSystem;
	
	private Vector3				accOld;
	private Vector3				acc;
	private float				shakeTime;
	private float				shakeDiff;
	private Vector3				camOffset;
	private float				emissionRate;
	private float				startEmissionCounter;
	private float				startEmissionRate;
	
	//===========================================================================================
	// UNITY METHODS
	//===========================================================================================
	
	static bool instanceActive = false;
	
	void Awake() {
		pSystem = gameObject.GetComponent<ParticleSystem>();
		pSystem.enableEmission = false;
		acc = Input.acceleration;
		emissionRate = 0.0f;
		startEmissionCounter = startEmissionDuration + startEmissionFade;
		
		// Only the first instance survives. A later copy destroys itself, for example after a
		// scene reload.
		if(instanceActive)
		{
			Destroy(gameObject);
			return;
		}

		instanceActive = true;
	}
	
	
	void FixedUpdate() {
	
		// The first FixedUpdate moves the globe under the camera and reuses its world position as
		// a camera-relative offset.
		if(transform.parent == null) { //Child the snow globe to the camera and keeps its initial world position
			Quaternion	worldRotation = transform.rotation;
			Vector3		worldPosition = transform.position;
			
			transform.parent = Camera.main.transform;
			transform.localPosition	= worldPosition;
			transform.rotation	= worldRotation;
		}
		
		//For debugging only - just push a switch to emit snow
		if(Input.GetKey(KeyCode.Space)) {
			shakeDiff = maxShakeDiff;
		} else {
			acc = Input.acceleration;
			float shakeDiffNew = Mathf.Max(Mathf.Max(Mathf.Abs(acc.x-accOld.x), Mathf.Abs(acc.y-accOld.y)), Mathf.Abs(acc.z-accOld.z));
			// Shake is the largest per-axis change in acceleration per second.
			shakeDiff = shakeDiffNew / Time.fixedDeltaTime;
			accOld = acc;
		}
		
		float emissionRateOld = emissionRate;
		
		//Times while a forced snow storm raise up and then dissipates
		if(startEmissionCounter > 0.0f) {
			startEmissionCounter -= Time.fixedDeltaTime;

			// The full start rate holds for startEmissionDuration, then fades linearly to 0 over
			// startEmissionFade.
			if(startEmissionCounter > startEmissionFade) {
				startEmissionRate = startEmissionRateStart;
			} else {
				startEmissionRate = (startEmissionCounter / startEmissionFade) * startEmissionRateStart;
			}

		} else {
			startEmissionRate = 0.0f;
		}
		
		if(shakeDiff >= minShakeDiff) {
			// The rate rises in proportion to how far the shake exceeds minShakeDiff. With the
			// default equal min and max shake values the divisor is kept above zero.
			emissionRate = Mathf.Clamp(emissionRate + ((maxEmissionRate - minEmissionRate) * ((shakeDiff - minShakeDiff) / Mathf.Max(maxShakeDiff - minShakeDiff, 0.0001f))) * Time.fixedDeltaTime, minEmissionRate, maxEmissionRate);
			pSystem.emissionRate = emissionRate;
			
		} else {
			// Without shaking, the rate decays by a third of the maximum rate per second.
			emissionRate -= maxEmissionRate*0.33f * Time.fixedDeltaTime;
		}
		
		// The start storm acts as a floor under the shake-driven rate.
		emissionRate = Mathf.Max(startEmissionRate, emissionRate);
		if(emissionRate > 0.0f) {
			pSystem.emissionRate = emissionRate;
		}
		pSystem.enableEmission = emissionRate > 0.0f;
	}
}
