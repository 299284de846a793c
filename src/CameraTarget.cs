using UnityEngine;

// This marks a Transform that stores a certain camera position. Maybe dynamic in future.
// Attendatnt to Class '$Game'.
public class CameraTarget : MonoBehaviour 
{
	
	/// <summary>
	/// The marker can be placed with a Camera to preview the view; that Camera is removed at
	/// runtime so only the transform is used.
	/// </summary>
	private void Start()
	{
		
		// destroy camera component
		if(this.GetComponent<Camera>() != null)
		{
			Destroy(this.GetComponent<Camera>());	
		}
				
	}
	
}
