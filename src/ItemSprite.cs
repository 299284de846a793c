/*
 * Displays an item sprite that either flies in an arc from a start point to a drop position or,
 * for garden items, grows in place while facing the main camera. A Setup call must come first: it
 * fixes the sprite, start, target, arc height and duration, which Update then animates through the
 * shared counter. The stored minigame picks the Update path and is what CheckVisibility compares
 * with the active minigame.
 */
using UnityEngine;

public class ItemSprite : MonoBehaviour
{	
	public string					id;
    public bool                     staticDeco;
	
	//===========================================================================================
	// PRIVATE FIELD
	//===========================================================================================
    private Vector3                 startPos;
	private Vector3                 targetPos;
	private float					counter;
	private float					flyDuration;
	private float					flyHeight;
	private Minigames				minigame;
	private Vector3					orgScaling;
	private float					zenith;
	

	//===========================================================================================
	// PRIVATE METHODS
	//===========================================================================================
	void Start ()
	{
		// Keeps the sprite across scene loads; CheckVisibility is what hides it outside its own
		// minigame.
		DontDestroyOnLoad(this);
	}
	
	//===========================================================================================
	// PUBLIC METHODS
	//===========================================================================================
	public void Setup(string _id, Sprite _sprite, Vector3 _startPos, Minigames _minigame)
	{
		Setup(_id, _sprite, _startPos, _minigame, -1, false);
	}

	public void Setup(string _id, Sprite _sprite, Vector3 _startPos, Minigames _minigame, int _indexDropZone, bool _staticDeco)
	{
		if(_sprite != null)
		{
			gameObject.GetComponentInChildren<SpriteRenderer>().sprite = _sprite;
		}
		
		id = _id;
		orgScaling = transform.localScale;
		minigame = _minigame;

		startPos = _startPos;

		targetPos = DropZoneManager.GetDropPosition(_minigame, _indexDropZone);

		transform.position = startPos;
		
		staticDeco = _staticDeco;
		
		// The arc rises at least as far as the start's own y, so a start at y 0.8 rises 0.8 and
		// one at y 0.1 rises a random 0.2 to 0.5.
		flyHeight = Mathf.Max(startPos.y, Random.Range(0.2f, 0.5f));
		flyDuration = Random.Range(1.0f, 1.2f);
		zenith = startPos.y + flyHeight;
	}
	
	public void SetupGarden(string _id, Sprite _sprite, Vector3 _startPos)
	{
		if(_sprite != null)
		{
			gameObject.GetComponentInChildren<SpriteRenderer>().sprite = _sprite;
		}
		id = _id;
		
		minigame = Minigames.MinigameGarden;
		
		startPos = _startPos;
		targetPos = startPos;
		transform.position = startPos;
		// Garden sprites stay where they start, so target equals start, and Update grows them from
		// zero up to this slightly enlarged scale.
		orgScaling = transform.localScale * 1.01f;
		
		flyHeight = Mathf.Max(startPos.y, Random.Range(0.2f, 0.5f));
		flyDuration = Random.Range(1.0f, 1.2f);
	}
	
	//===========================================================================================
	// UPDATE
	//===========================================================================================
	void Update ()
	{
		if(minigame == Minigames.MinigameGarden)
		{
			transform.LookAt(Camera.main.gameObject.transform);
			if(counter >= 1.0f)
				return;
			// Counter rises at twice real time and stops at 1, so the grow-in takes half a second.
			counter = Mathf.Clamp01(counter + Time.deltaTime*2.0f);
			transform.localScale = orgScaling * counter;
		}
		else //common case with flying pieces
		{
			if(counter >= flyDuration)
				return;

			counter = Mathf.Clamp(counter + Time.deltaTime, 0.0f, flyDuration);
			//horizontal
			float progress = counter/flyDuration; //0.0f - 1.0f
			
			Vector3 position = Vector3.Lerp(startPos, targetPos, progress);
			//vertical
			if(progress <= 0.5f) //Go up to the zenith
			{
				// sin(progress*pi) climbs from 0 to 1 over the first half, so at progress 0.5 y
				// equals startPos.y + flyHeight, the zenith.
				position.y = startPos.y + Mathf.Sin(progress * Mathf.PI) * flyHeight;
			}
			else //Go down the the target point
			{
				// The same curve falls back to 0, blending from the zenith down to targetPos.y;
				// with start y 0.1, flyHeight 0.3 and target y 0, y peaks at 0.4 and ends at 0.
				position.y = targetPos.y + Mathf.Sin(progress * Mathf.PI) * (zenith-targetPos.y);
			}
			
			transform.position = position;
		}
	}
	
	/// <summary>
	/// The title screen hides all item sprites, the garden shows only garden items, and every
	/// other minigame shows only non-garden items.
	/// </summary>
	public void CheckVisibility(Minigames _minigame)
	{
		if(_minigame == Minigames.MinigameSleep)
		{
			gameObject.SetActive(false);
		}
		else if(_minigame == Minigames.MinigameGarden)
		{
			gameObject.SetActive(minigame == Minigames.MinigameGarden);
		}
		else //common case
		{
			gameObject.SetActive(minigame != Minigames.MinigameGarden);
		}
	}
}
