/*
 * Keeps the last awakened instance in a static field, so the static Show can open its configured
 * browser URL through Application.OpenURL.
 */
using UnityEngine;

public class Facebook : MonoBehaviour {

    public string urlApp;
    public string urlBrowser;
    static Facebook instance;

    void Awake()
    {
        instance = this;
    }

    public static void Show()
    {
        Debug.Log("loading facebook link directly in browser on android");
        Application.OpenURL(instance.urlBrowser);

    }

}
