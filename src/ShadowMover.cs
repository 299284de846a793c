/*
 * Keeps this object on the dog's back bone with the dog's rotation every frame, after toggling
 * layer 10 in the projector's ignore mask at start.
 */
using UnityEngine;

public class ShadowMover : MonoBehaviour
{
	private Transform		transformDog;
	private Transform		transformDogBack;

	void Start () 
	{
		//activate projector [needs to be done by script]
		GameObject go = GameObject.Find("projector");
		if (go != null) {
			Projector p = go.GetComponent<Projector>();
			if (p != null) {
				// XOR flips bit 10: an ignored layer becomes rendered and vice versa.
				p.ignoreLayers = p.ignoreLayers ^ (1<<10);
			}
		}
	}


	void Update () 
	{
		//get dog game object
		if(transformDog == null)
		{
			transformDog = Game.GetDog().gameObject.transform;
			transformDogBack = Game.GetDog().GetBone(DogBone.back).transform;
		}

		if(transformDog != null)
		{
			transform.position = transformDogBack.position;
			transform.rotation = transformDog.rotation;
		}
	}

}
