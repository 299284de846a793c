using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows SystemInfo.deviceUniqueIdentifier in the Text component on the same GameObject.
/// </summary>
public class GetDeviceID : MonoBehaviour {
    // Use this for initialization
    void Start () {
        //Gets the unique id for this device
        this.GetComponent<Text> ().text = SystemInfo.deviceUniqueIdentifier;
    }
}
