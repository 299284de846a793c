/*
 * Pairs a language id with its title texture, built per language.
 */
using UnityEngine;

[System.Serializable]
public class LocaleInfo
{
	public string langID;
	public Texture2D title;
}
