/*
 * Creates the "global" game logic object and the "NewsSystem" object from their prefabs when no
 * object of that name is found, then destroys its own loader object.
 */
using UnityEngine;

public class LogicLoader : MonoBehaviour 
{
	public GameObject prefabGamelogic;
	public GameObject prefabNewsSystem;

	private void Awake()
	{
		// Spielelogik MUSS Szenen übergreifend sein.
		GameObject glob = GameObject.Find("global");		
		if(glob == null)
		{
			glob = Instantiate(prefabGamelogic);
			glob.name = "global";
			// Only the game logic object persists across scene loads here.
			DontDestroyOnLoad(glob);
		}
		
		GameObject newsSystem = GameObject.Find("NewsSystem");
		if(newsSystem == null)
		{
			newsSystem = Instantiate(prefabNewsSystem);
			newsSystem.name = "NewsSystem";
		}
	}
	
	private void Start() 
	{
		Destroy(this.gameObject);
	}
}
