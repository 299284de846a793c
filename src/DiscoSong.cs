using UnityEngine;

/// <summary>
/// A song of the disco: its music, the symbol types of its waves, the beat, and how hits are graded
/// (precession in seconds from the landing time) and rewarded (progress per hit, 100 is full).
/// </summary>
[System.Serializable]
public class DiscoSong
{
	public string id;
	public AudioClip music;
	public int[] symbols;
	public float beatTime;
	public float beatOffset;
	public float lastSymbol;
	public float symbolMoveTime;
	public float progressLossPerSecond;
	public float precessionPerfect;
	public float precessionGood;
	public float precessionNormal;
	public float progressPerPerfectHit;
	public float progressPerGoodHit;
	public float progressPerHit;
}
