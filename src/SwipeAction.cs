/*
 * Serializable pairing of an animation name with an XP bonus.
 */
using UnityEngine;

[System.Serializable]
public class SwipeAction
{
    public string animName;
    public int xpBonus;
}
