/*
 * A scene decoration that registers itself with DekoManager on Start and shows or hides itself
 * depending on whether its GameObject name is among the collected names. When collected, it spawns
 * its show effect, plays its sound on the caller's AudioSource and becomes visible.
 */
using UnityEngine;


public class Deko : MonoBehaviour {

    public GameObject[] onShowEffectPositions;

    public GameObject[] childrenVisible = new GameObject[1];
    public GameObject onShowEffect;
    public AudioClip onShowSound;

    // Use this for initialization
    void Start ()
    {
        DekoManager.AddSceneDeko(this);
        SetVisible(DekoManager.CheckVisibility(this.name));
	}
	
	public void OnCollected(AudioSource _audio)
    {
        if (onShowEffect != null)
        {
            // With no positions set, one effect appears at the decoration itself; otherwise one
            // copy appears at each listed position.
            if (onShowEffectPositions == null || onShowEffectPositions.Length < 1)
            {
                GameObject effect = Instantiate(onShowEffect);
                if (effect != null)
                {
                    effect.transform.position = this.transform.position;
                }
            }
            else
            {
                foreach (GameObject pos in onShowEffectPositions)
                {
                    GameObject effect = Instantiate(onShowEffect);
                    if (effect != null)
                    {
                        effect.transform.position = pos.transform.position;
                    }
                }
            }
        }

        if (onShowSound != null)
        {
            _audio.PlayOneShot(onShowSound);
        }

        SetVisible(true);
    }

    /// <summary>
    /// Toggles this object's renderer, and both the active state and the renderer of every listed
    /// child. Hidden children are deactivated, so their scripts stop too.
    /// </summary>
    private void SetVisible(bool _visible)
    {
        if (transform.GetComponent<Renderer>()!= null)
        {
            transform.GetComponent<Renderer>().enabled = _visible;
        }

        if (childrenVisible == null || childrenVisible.Length < 1)
        {
            return;
        }

        foreach (GameObject child in childrenVisible)
        {
            child.SetActive(_visible);
            if(child.transform.GetComponent<Renderer>() != null)
            {
                child.transform.GetComponent<Renderer>().enabled = _visible;
            }
            
        }
    }
}
