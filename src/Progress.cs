/*
 * Turns experience points into gifts and tracks per-type needs that grow with XP given to other
 * types, drawing a progress bar and a gift bell with the immediate-mode GUI. AddXP updates the
 * needs, credits XP only when no need blocks it, and raises the outstanding gift count at each
 * threshold. Update eases visibleXp toward xp and cycles the bell frames, OnGiftCollected consumes
 * one waiting gift, and the save methods carry everything in a pipe-separated string.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Items))]
public class Progress : MonoBehaviour
{

	//===========================================================================================
	// PUBLIC FIELDS
	//===========================================================================================
	public Items	items;
	public int		xpForFirstGift;
	public int		xpForAdditionalGift;

	public float	barFillTime;
	public float	barClearTime;

	public Texture2D	progressBG;
	public Texture2D	progressBar;
	public Vector2		offsetProgressBG;
	public Vector2		offsetProgressBar;

	public int			needHungerMax = 20;
	public int			needLoveMax = 20;
	public int			needFunMax = 30;
	public int			needCleanMax = 40;

	public Texture2D	texNeedFood;
	public Texture2D	texNeedClean;
	public Texture2D	texNeedFun;
	public Texture2D	texNeedLove;
	public Texture2D	texFood;
	public Texture2D	texClean;
	public Texture2D	texFun;
	public Texture2D	texLove;

	public GUIStyle		styleStar;

	public float		timeFlyingXP;
	public float		offsetFlyingXP;
	public float		wayFlyingXP;

	public GUIStyle		styleGiftCounter;
	public Vector2		offsetGiftCounter;
	
	public GUIStyle		styleProgressCounter;
	public Vector2		offsetProgressCounter;

	public Texture2D[]	textureBell					= new Texture2D[4];
	public GUIStyle		styleBell;

	public AudioClip	soundBell;
	public AudioClip	soundXP;
	public AudioClip	soundNeed;
	
	public float		bellStateTime;
	public float		maxSizeFactor;

	//===========================================================================================
	// PRIVATE FIELDS
	//===========================================================================================
	private int			numGiftsCollected;
	private int			giftOutstanding;
	private int			xp;

	private float		visibleXp;
	private float		bellCounter;
	private float		barFillSpeed;
	/// <summary>
	/// AddXP loops from index 1, so slot 0 is changed only by SetSaveData.
	/// </summary>
	private int[]		needs						= new int[(int)XPType.numXPTypes];
	private int[]		needsMax					= new int[(int)XPType.numXPTypes];
	private Texture2D[]	texNeeds					= new Texture2D[(int)XPType.numXPTypes];
	private Texture2D[]	texNeedsOK					= new Texture2D[(int)XPType.numXPTypes];

	private float		factor;
	private int			trackXP						= 0;

	//===========================================================================================
	// UNITY METHODS
	//===========================================================================================
	void Awake() {
		factor = GuiScaling.factor;
		numGiftsCollected = 0;
		xp = 0;

		needsMax[(int)XPType.food]	= needHungerMax;
		needsMax[(int)XPType.fun]	= needFunMax;
		needsMax[(int)XPType.clean]	= needCleanMax;
		needsMax[(int)XPType.love]	= needLoveMax;
		
		texNeeds[(int)XPType.food]	= texNeedFood;
		texNeeds[(int)XPType.fun]	= texNeedFun;
		texNeeds[(int)XPType.clean]	= texNeedClean;
		texNeeds[(int)XPType.love]	= texNeedLove;
		
		texNeedsOK[(int)XPType.food]	= texFood;
		texNeedsOK[(int)XPType.fun]		= texFun;
		texNeedsOK[(int)XPType.clean]	= texClean;
		texNeedsOK[(int)XPType.love]		= texLove;
	}

	void Update() {
		//Fill the progress bar
		visibleXp += barFillSpeed * Time.deltaTime;
		// The bar moves at a constant speed and is snapped to xp once it passes it in either
		// direction, so it never overshoots.
		if(visibleXp > xp && barFillSpeed > 0.0f)
			visibleXp = xp;
		else if(visibleXp < xp && barFillSpeed < 0.0f)
			visibleXp = xp;

		//Blink the bell
		if(giftOutstanding > 0) {
			bellCounter += Time.deltaTime;
			// Four states of bellStateTime each; wrapping keeps bellCounter / bellStateTime
			// between 0 and 3 for the texture index in Draw.
			if(bellCounter >= bellStateTime * 4.0f)
				bellCounter %= bellStateTime * 4.0f;
		}
	}

	//===========================================================================================
	// PUBLIC METHODS
	//===========================================================================================
	public void AddXP(int _xp, XPType _type = XPType.undef) {
		Texture2D tex = null;
		bool inPair = false;

		//Do we start a motion that only shows the achieved progress
		for(int i=1; i < (int)XPType.numXPTypes; i++) {
			if(i == (int)_type) {
				// Feeding the type whose need had reached its max sets inPair and shows its
				// satisfied texture; the need itself is cleared either way.
				if(needs[i] >= needsMax[i]) {
					inPair = true;
					tex = texNeedsOK[i];
				}

				needs[i] = 0;
				
			} else {
				needs[i] += _xp;
			}

			// Checked after the reset above, so the fed type is never flagged; tex keeps the first
			// texture set in index order.
			if(needs[i] >= needsMax[i] && tex == null)
				tex = texNeeds[i];
		}

		//Do we reached a pair of needs
		if(inPair) {
			// Meeting a need relieves all others: needs of 18 and 30 drop to 13 and 22.
			for(int i=1; i < (int)XPType.numXPTypes; i++)
				needs[i] = Mathf.FloorToInt(needs[i] * 0.75f);
		}

		//No needs outside the minigames
		if(Game.minigameID != Minigames.MinigameStd && Game.minigameID != Minigames.MinigameStroke) {
			// Outside the standard and stroke minigames no need blocks XP or is shown.
			tex = null;
		}

		GameObject go = new GameObject();
		FlyingXP flyingXP = go.AddComponent<FlyingXP>();

		Vector2 flyOut = Game.WorldToScreenPoint(Game.GetDog().GetBone(DogBone.head).transform.position);
		flyOut.y += offsetFlyingXP;

		// XP counts only when no need is pending or a pending one was just met; otherwise the need
		// sound plays and the XP is not added.
		if(tex == null || inPair) {
			xp += _xp;
			trackXP += _xp;
			if(xp >= GetNeedeXpForNextGift()) {
				// At most three gifts may wait: with threshold 50, xp 45 plus 10 leaves xp 5 and
				// one more gift; with three waiting, xp is held at the threshold.
				if(giftOutstanding <= 2) {
					xp -= GetNeedeXpForNextGift();
					SetGiftOutstanding(giftOutstanding + 1);
				} else {
					xp = GetNeedeXpForNextGift();
				}
			}
			
			//With this value we move the bar - should be completly filled in barFillTime
			if(xp > visibleXp) {
				// Speed is chosen so the bar covers the whole gap in barFillTime when rising or
				// barClearTime when falling, as after a gift removes xp.
				barFillSpeed = (xp - visibleXp) / barFillTime;	
			} else {
				barFillSpeed = (xp - visibleXp) / barClearTime;
			}
			
			if(_xp > 0)
				GetComponent<AudioSource>().PlayOneShot(soundXP);

		} else { 
			GetComponent<AudioSource>().PlayOneShot(soundNeed);
		}

		if (tex == null)
			flyingXP.Setup(_xp, flyOut, wayFlyingXP, timeFlyingXP, styleStar);
		else
			flyingXP.Setup(flyOut, wayFlyingXP, timeFlyingXP, tex);
	}

	//If we collected a gift we reset date for the huge photo hint and
	//  return a list of all items that have never been given yet
	public Gift OnGiftCollected() {
		// The gift level is the number of gifts collected plus those still waiting, counted before
		// this one is taken.
		Gift gift =  new Gift(items.GetAllowedGiftItems(numGiftsCollected + giftOutstanding));
		numGiftsCollected++;

		// Play time resets for each of the first 19 gifts, then at 20, 25, 30, 35, 40 and 45, and
		// from 50 on at every tenth gift.
		if(numGiftsCollected < 20 || numGiftsCollected % 10 == 0 || (numGiftsCollected % 5 == 0 && numGiftsCollected < 50))
			Game.ResetPlayTime();

		SetGiftOutstanding(giftOutstanding - 1);

		return gift;
	}

	public void Draw(bool _progress, bool _bell) {
		GUI.depth = 2;
		GuiScaling.SetScaling(true);

		if(_progress) {
			//Progress bar
			GUI.DrawTexture(new Rect(offsetProgressBG.x, offsetProgressBG.y, progressBG.width, progressBG.height), progressBG);
			GUI.DrawTexture(new Rect(offsetProgressBG.x + offsetProgressBar.x, offsetProgressBG.y + offsetProgressBar.y, (visibleXp / GetNeedeXpForNextGift()) * progressBar.width, progressBar.height), progressBar, ScaleMode.StretchToFill);

			//Gifts
			GUI.Label(new Rect(offsetProgressBG.x + offsetGiftCounter.x, offsetProgressBG.y + offsetGiftCounter.y, styleGiftCounter.fixedWidth, styleGiftCounter.fixedHeight), numGiftsCollected.ToString(), styleGiftCounter);
			//Progress
			GUI.Label(new Rect(offsetProgressBG.x + offsetProgressCounter.x, offsetProgressBG.y + offsetProgressCounter.y, styleProgressCounter.fixedWidth, styleProgressCounter.fixedHeight), xp.ToString() + "/" + GetNeedeXpForNextGift().ToString(), styleProgressCounter);			
		}
		
		//Bell 
		if(_bell && giftOutstanding > 0) {
			styleBell.normal.background = textureBell[(int)(bellCounter / bellStateTime)];
			// The bell is centered on the screen width divided by the GUI factor, matching the
			// scaled coordinates set above.
			GUI.Label(new Rect((GuiScaling.realWidth/factor - styleBell.normal.background.width)*0.5f, 0, styleBell.fixedWidth, styleBell.fixedHeight), giftOutstanding.ToString(), styleBell);
		}
		GuiScaling.SetScaling(false);
	}

	private int GetNeedeXpForNextGift() {
		// The first-gift cost applies only while nothing has been collected or is waiting; once a
		// gift is outstanding the next one uses xpForAdditionalGift.
		return (numGiftsCollected < 1 && giftOutstanding < 1) ? xpForFirstGift : xpForAdditionalGift;
	}

	public bool IsGiftOutstanding() {
		return giftOutstanding > 0;
	}

	//Returns a string with the current xp and the gifts we collected, the needs
	public string GetSaveData() {
		string data = string.Empty;

		// Format is xp|collected|outstanding followed by one field per needs slot, slot 0
		// included.
		data += xp.ToString();
		data += "|";
		data += numGiftsCollected.ToString();
		data += "|";
		data += giftOutstanding;
		for(int i=0; i < needs.Length; i++) {
			data += "|";
			data += needs[i].ToString();
		}

		return data;
	}

	//After restart we got a string from GetSaveData before. Now we split this string and we know how many gifts
	//  we had already collected again and how many xp we had already achieved
	public void SetSaveData(int _version, string _in) {
		switch(_version) {
		case 1:
		default:
			string[] data = _in.Split('|');

			xp = Convert.ToInt32(data[0]);
			visibleXp = xp;
			numGiftsCollected = Convert.ToInt32(data[1]);
			SetGiftOutstanding(Convert.ToInt32(data[2]));
			// Fields from index 3 on refill needs in order; a string with fewer fields leaves the
			// remaining needs as they were.
			for(int i=3; i < data.Length; i++) {
				needs[i-3] = Convert.ToInt32(data[i]);
			}

			break;
		}		
	}


	//===========================================================================================
	// PRIVATE METHODS
	//===========================================================================================
	private void SetGiftOutstanding(int _giftOutstanding) {
		if(giftOutstanding != _giftOutstanding) {
			giftOutstanding = _giftOutstanding;
			
			// The bell sound plays on any change that leaves gifts waiting, including a drop from
			// two to one.
			if(giftOutstanding > 0) {
				GetComponent<AudioSource>().PlayOneShot(soundBell);
			}
		}
	}

	public int GetAndResetTrackXP()
	{
		int ret = trackXP;
		trackXP = 0;
		return ret;
	}
	
	public int GetGiftsCollected()
	{
		return numGiftsCollected;
	}
}
