/*
 * Tracks which decorations have been collected this season and which Deko components the loaded
 * scene holds, all through one static instance set in Awake. Save data is the season, the year,
 * then each collected name, separated by '|'. Loading accepts it only when the season and year
 * match the game's current ones. OnCollected records a name and tells matching scene decorations
 * to show themselves, and GetFlyTarget turns a decoration's position into a screen point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DekoManager : MonoBehaviour {


    [Serializable]
    public class DekoItem : IItemData
    {
        
        
    }

    static DekoManager instance;

    List<string> visibleDekos = new List<string>();
    List<Deko> sceneDekos = new List<Deko>();

    

    void Awake()
    {
        instance = this;
        // Reset clears only the scene list; collected names survive it.
        Reset();
    }

    public static string GetSaveData()
    {
        string current = Game.instance.season.ToString() + "|" + Game.instance.seasonYear.ToString();

        foreach (string visible in instance.visibleDekos)
        {
            current += "|" + visible;
        }

        return current;
    }

    public static void SetSaveData(int _version, string _in)
    {
        switch (_version)
        {
            // Every version is parsed the same way.
            default:
                // Cleared first, so input that is rejected below leaves no collected names.
                // Example: "Winter|2|star" loaded while the game is in Winter of year 3 yields an
                // empty list.
                instance.visibleDekos = new List<string>();
                string[] split = _in.Split('|');

                if (split.Length < 2)
                {
                    break;
                }

                if (split[0].CompareTo(Game.instance.season.ToString()) != 0)
                {
                    break;
                }

                if (Game.instance.seasonYear != Convert.ToInt32(split[1]))
                {
                    break;
                }

                // Fields from index 2 on are the collected names.
                for(int i = 2; i < split.Length; i++)
                {
                    instance.visibleDekos.Add(split[i]);
                }          
                break;
        }
    }

    public static void Reset()
    {
        instance.sceneDekos = new List<Deko>();
    }

    public static void AddSceneDeko(Deko _deko)
    {
        instance.sceneDekos.Add(_deko);
    }

    public static bool CheckVisibility(string _id)
    {
        foreach (string visible in instance.visibleDekos)
        {
            if (_id.CompareTo(visible) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public static void OnCollected(string _id)
    {
        // No duplicate check is made, so collecting an id twice stores it twice.
        instance.visibleDekos.Add(_id);
        
        foreach (Deko deko in instance.sceneDekos)
        {
            if (deko.name.CompareTo(_id) == 0)
            {
                deko.OnCollected(instance.GetComponent<AudioSource>());
            }
        }
    }

    /// <summary>
    /// The first decoration with a matching name is used; when none matches, the result is
    /// Vector2.zero.
    /// </summary>
    public static Vector2 GetFlyTarget(string _id, Texture2D _tex)
    {
        foreach (Deko deko in instance.sceneDekos)
        {
            if (deko.name.CompareTo(_id) == 0)
            {
                return Game.WorldToScaledScreenPoint(deko.transform.position, _tex);
            }
        }

        return Vector2.zero;
    }
}
