using UnityEngine;

/// <summary>
/// An empty component with no behaviour of its own.
/// </summary>
public class ChristmasGift : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
