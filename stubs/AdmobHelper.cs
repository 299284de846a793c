// Stand-in for the ad service's helper (AdmobHelper). Plain version for running the game's scripts outside the engine:
// there is no ad service here.
using UnityEngine;

public static class AdmobHelper
{
    public static void Init(bool enable) => Debug.Log("Ads: none (stand-in; no ad service here)");
}
