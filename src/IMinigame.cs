using UnityEngine;

/// <summary>
/// Base of every minigame (room): the inspector values Game reads when it starts one, and the
/// hooks that Game, Inventory and AnimationQueue call on the active minigame.
/// </summary>
public abstract class IMinigame : MonoBehaviour
{
	public Minigames id;
	public int scene;								// build index of the scene the minigame plays in
	public string dogPosition;						// name of the object the dog is placed at
	public string cameraPosition;					// name of the camera target
	public string idleAnimation;
	public Texture2D helpTexture;
	public Inventory.ItemTab defaultItemTab;
	public bool defaultShowInventory;
	public AudioClip wrongItemSound;
	public AudioClip atmoSound;

	protected int numActions;

	// Game.SetMinigame deactivates the new minigame while another scene loads; it has to outlive
	// that load.
	public void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	public virtual GameObject GetCamPosition()
	{
		return GameObject.Find(cameraPosition);
	}

	public virtual void OnActionStart()
	{
	}

	public virtual void OnAnimationComplete(string _id)
	{
	}

	public virtual void OnDecoMode(bool _decoActive)
	{
	}

	// _alpha: how much of the scene shows, 0 covered to 1 uncovered
	public virtual void OnFade(float _alpha)
	{
	}

	public abstract void DeInit();
	public abstract void OnItemDrag(InteractionItem _item);
	public abstract void OnItemDrop(InteractionItem _item, Vector2 _position);
	public abstract void OnItemCancel(InteractionItem _item);
	public abstract void OnIdleAnimation();
	public abstract void OnActionComplete();
	public abstract bool StandardButtonsVisible();
	public abstract void OnEscape();
	public abstract bool IsInIdleState();
}
