/*
 * Steps a garden object through timed phases of delay, fade in, stay and fade out before
 * destroying it.
 */
using UnityEngine;

public enum GardenObjectType
{
	shit = 0,
	dig = 1
}

public class GardenObject : MonoBehaviour {
	public GardenObjectType type;
	public float delay;
	public float timeFadeIn;
	public float timeStay;
	public float timeFadeOut;
	public Transform relevantChild;
	public ParticleSystem particles;
	public float particleTime;
	/// <summary>
	/// Phase index driven by CheckState: zero delay, one fade in, two stay, three fade out, four
	/// destroy, and 666 marks a shit object that stays for good.
	/// </summary>
	private int state;
	private float counter = 0;
	private float particleCounter = 0;

	private void Start()
	{
		// A counter of minus one with state minus one makes the first CheckState advance straight
		// into the delay phase.
		counter = -1;
		state = -1;
		CheckState();

		relevantChild.GetComponent<Renderer>().enabled = false;

		// Emission is switched off once particleTime seconds have passed, while the object keeps
		// running its phases.
		particleCounter = particleTime;
	}

	private void Update()
	{
		counter -= Time.deltaTime;
		particleCounter -= Time.deltaTime;

		if ( particleCounter <= 0.0f && particles != null)
		{
			particles.enableEmission = false;
		}

		switch(state)
		{
		case 0: 
			// delay
			CheckState();
			break;
		case 1:
			// fade in
			switch(type)
			{
				case GardenObjectType.dig: 
					// Alpha and height grow as the counter runs down, e.g. timeFadeIn 2 with
					// counter 0.5 gives 1 - 0.25 = 0.75.
					relevantChild.GetComponent<Renderer>().material.color = new Color(1,1,1,Mathf.Clamp01(1-counter/timeFadeIn));
					relevantChild.localScale = new Vector3(relevantChild.localScale.x, Mathf.Clamp01(1-counter/timeFadeIn), relevantChild.localScale.z);
					break;
				case GardenObjectType.shit:
					relevantChild.GetComponent<Renderer>().material.color = new Color(1,1,1,Mathf.Clamp01(1-counter/timeFadeIn));
					break;
			}
			CheckState();
			break;
		case 2:
			// stay
			CheckState();
			break;
		case 3:
			// fade out
			relevantChild.GetComponent<Renderer>().material.color = new Color(1,1,1,Mathf.Clamp01(counter/timeFadeOut));
			CheckState();
			break;
		}
	}
	
	private void CheckState()
	{
		// At most one phase is advanced per call, and only after the counter has run out; above
		// four no further phase is started.
		if(counter > 0 || state > 4)
			return;
		state++;
		
		switch(state)
		{
		case 0:
			// delay
			counter = delay;
			break;
		case 1:
			// fade in
			counter = timeFadeIn;
			relevantChild.GetComponent<Renderer>().enabled = true;
			break;
		case 2:
			// stay
			counter = timeStay;
			if( type == GardenObjectType.shit )
				state = 666; // don't do other stuff
			break;
		case 3:
			// fade out
			counter = timeFadeOut;
			break;
		case 4:
			Destroy(gameObject);
			break;
		}
	}
}
