using UnityEngine;
using System;	// for Math min-max

public class CameraControl: MonoBehaviour 
{
	[HideInInspector]
	public static CameraControl instance = null;				// Eine Instanz der Klasse, die von andern aus angesprochen wird (Singleton-Klasse)
	
	private CameraTarget defaultTarget = null;
	public CameraTarget moveTarget = null;
	
	public CameraTarget currentTarget = null;
	public CameraTarget nextTarget = null;
	private CameraTarget tempTarget = null;
	
	
	private float fadeCurrent = 0;
    public float fadeSpeed = 0.01f;

	private float distanceMultiplier = 0;
	
	public static bool paused = false;

	
	// Singleton wird aufgerufen, bevor die Objekte in der Serie angelegt werden, Objekte haben Zugriff auf die Instanz
	public void Awake() 
	{
		instance = this;
		
		DontDestroyOnLoad(transform.root);
		CameraControl.Init();
	}
	
	public void Update () 
	{
		if(paused == true)
		{
			return;
		}
		
        if (nextTarget == null)
        {
			transform.position = currentTarget.transform.position;
		}
        else
        {
			// skip whole fading effect when its longer than 1 anyway.
			if (fadeCurrent >= 1)
			{
				ApplyTarget(nextTarget);
				return;
			}
			
	        // Dividing by the square root of the distance slows long moves: at distance 16 the
	        // multiplier is 4, so the fade takes four times as long as at distance 1.
	        fadeCurrent += fadeSpeed * Time.deltaTime / distanceMultiplier;
	        fadeCurrent = Mathf.Clamp01(fadeCurrent);
	
			Vector3 currentPos = currentTarget.transform.position;
			Vector3 nextPos = nextTarget.transform.position;
	
	        Vector3 lerpedVector = Vector3.Lerp(currentPos, nextPos, fadeCurrent);
	
			Quaternion currentRot = currentTarget.transform.rotation;
			Quaternion nextRot = nextTarget.transform.rotation;
			
			Quaternion lerpedQuaternion = Quaternion.Lerp(currentRot, nextRot, fadeCurrent);
	
	        transform.position = lerpedVector;
			transform.rotation = lerpedQuaternion;
        }
	}
	
	public void SetTarget(GameObject _obj)
	{
		
		// Asking for the target already being approached or already reached is ignored, so a
		// repeated call does not restart the fade; the target a fade leaves can be asked back.
		if((nextTarget != null && nextTarget.gameObject == _obj) || (nextTarget == null && currentTarget.gameObject == _obj))
		{
			return;
		}
		
		// interrupt fade (store current position in temp)
		if (fadeCurrent > 0)
		{
			MoveTargetToTransform(tempTarget, transform);
			currentTarget = tempTarget;
			fadeCurrent = 0;
		}
		
		CameraTarget target = (CameraTarget)(_obj.GetComponent(typeof(CameraTarget)));
		
		if(target == null)
		{
			return;
		}
		
		nextTarget = target;		
		
		// for some random amount, i used sqrt, for getting less of a hard transition from near to far.
		Transform t1 = currentTarget.gameObject.transform;
		Transform t2 = nextTarget.gameObject.transform;
		
		// Feeds the divisor in Update; if both targets sit at the same spot this is zero.
		distanceMultiplier = Mathf.Sqrt(Vector3.Distance(t1.position, t2.position));
		
	}
	
	public static void SetTargetGameObject(GameObject _gameObject)
	{
		instance.SetTarget(_gameObject);
	}
	
	// Overview : Camera Default sibbling von dog (puppy)
	public void Overview()
	{
		SetTarget(moveTarget.gameObject);
	}
	
	public bool IsInOverview()
	{
		// Counts only when the fade has not started or is finished; a fade toward another target
		// still reads as not in overview.
		return currentTarget == moveTarget && fadeCurrent <= 0;
	}
	
	/// <summary>
	/// Returns 0 to 1: rises while moving into the overview, falls while moving out of it.
	/// </summary>
	public float GetOverviewFactor()
	{
		if(IsInOverview())
		{
			return 1;
		}

		if(nextTarget == moveTarget)
		{
			return fadeCurrent;
		}
		
		if(currentTarget == moveTarget)
		{
			return 1-fadeCurrent;
		}
			
		return 0;
	}
	
	/// <summary>
	/// Ends any fade at once: snaps position and rotation and clears the next target.
	/// </summary>
	public static void ApplyTarget(CameraTarget _target)
	{
		instance.currentTarget = _target;
		instance.nextTarget = null;
		instance.fadeCurrent = 0;
		instance.transform.position = _target.transform.position;
		instance.transform.rotation = _target.transform.rotation;
	}
	
	// Gibt die letzte Position der Kamera an.
	public static CameraTarget GetCurrentTarget()
	{
		return instance.currentTarget;
	}
	
	public static void SkipFade()
	{
		if (instance.nextTarget != null)
		{
			ApplyTarget(instance.nextTarget);
		}
	}
	
	public static void Reset()
	{
	    instance.moveTarget.gameObject.transform.rotation = instance.defaultTarget.gameObject.transform.rotation; 
	    instance.moveTarget.gameObject.transform.position = instance.defaultTarget.gameObject.transform.position; 
	}
	
	private static CameraTarget CreateTargetAt(Transform _transform, string _name)
	{
		GameObject gameObject = new GameObject();
		gameObject.name = _name;
		CameraTarget t = (CameraTarget)(gameObject.AddComponent(typeof(CameraTarget)));
		MoveTargetToTransform(t, _transform);
		return t;
	}
	
	private static void MoveTargetToTransform(CameraTarget _target, Transform _transform)
	{
		_target.gameObject.transform.position = _transform.position;
		_target.gameObject.transform.rotation = _transform.rotation;
	}
	
	public static void Init()
	{
		// Each call rebuilds the three helper targets at the current camera pose, so the default
		// and move targets restart from where the camera is.
		if(instance.defaultTarget != null)
			Destroy(instance.defaultTarget);
		instance.defaultTarget = CreateTargetAt(instance.transform, "CameraDefaultTarget");
		
		if(instance.moveTarget != null)
			Destroy(instance.moveTarget);
		instance.moveTarget = CreateTargetAt(instance.transform, "CameraMoveTarget");
		
		if(instance.tempTarget != null)
			Destroy(instance.tempTarget);
		instance.tempTarget = CreateTargetAt(instance.transform, "TempTarget");
		
		// Current is set to the default target before the move target is applied, and the apply
		// then replaces it, so the camera starts on the move target.
		instance.currentTarget = instance.defaultTarget;
		ApplyTarget(instance.moveTarget);
	}
	
	public static bool IsTargetReached()
	{
		// With no instance this reports true, so callers never wait on a missing camera.
		return instance == null || instance.nextTarget == null;
	}

}
