using UnityEngine;

//this component has to be attached to every particle system which is randomly instanciated during the game. 
//the component will observate the particle system and automatically destroy the system when the burst is finished
//otherwise we have arround 2000 leftover particle systems which leads to unnessessary memory consumption
public class ParticleInstanceAutoDestroy : MonoBehaviour 
{
	/// <summary>
	/// Stroke mode waits until the system has stopped playing and has no particles left.
	/// </summary>
	public bool			strokeMode = false; //if this is set the script stray for "isPlaying" insted of isAlive
	
	void Update () 
	{
		ParticleSystem pSystem =  gameObject.GetComponent<ParticleSystem>();
		
		if(strokeMode == false)
		{
			if(pSystem == null || pSystem.IsAlive() == false) //if the particle leaves the camera view ( = is not longer "Alive") then we destroy the system
			{
				GameObject.Destroy(gameObject);
			}
		}
		
		if(strokeMode == true)
		{
			if(pSystem == null || (pSystem.isPlaying == false && pSystem.particleCount == 0 )) //if the particle leaves the camera view ( = is not longer "Alive") then we destroy the system
			{
				GameObject.Destroy(gameObject);
			}
		}
	}
	
}
