/*
 * Serializable data for animation sets. Each set groups clip entries with weights under an
 * identifier, plus a skippable flag and the dog state to enter. GetRandomAni picks an entry with
 * probability proportional to its weight.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationInstance
{
    public string animName;
    public int weight;
    public string particleEffect;
    public float crossFadeSpeed = 0.25f;
}
[System.Serializable]
public class AnimationSet
{
    public string identifier;
    public bool skipable;
    public DogState dogState;
    public AnimationInstance[] anims;

    public AnimationSet(string _identifier, AnimationInstance[] _anims)
    {
        identifier = _identifier;
        anims = _anims;
    }

    public AnimationInstance GetRandomAni()
    {
        if (anims == null || anims.Length == 0)
        {
            Debug.LogError("no animations defined in this set");
            return null;
        }

        // Each index is repeated weight times and one slot is then drawn uniformly. Example:
        // weights 1 and 3 give [0,1,1,1], so the second entry wins 3 times in 4. Entries with
        // weight zero are never chosen.
        List<int> indexes = new List<int>();
        for(int i = 0; i < anims.Length; i++)
        {
            AnimationInstance ani = anims[i];
            for(int k = 0; k < ani.weight; k++)
            {
                indexes.Add(i);
            }
        }

        int rand = Random.Range(0, indexes.Count);
        int index = indexes[rand];
        return anims[index];
    }
}
