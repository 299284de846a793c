/*
 * Collects rectangular drop areas per minigame room and picks random points inside them.
 * DropZoneInfo copies a zone's position, a size of ten times its local scale and its negated Y
 * rotation, and uses the X·Z area as its weight. The manager is a persistent singleton whose Start
 * creates one zone list and one weight total per room. Zones register at their index through
 * AddDropZone. GetDropPosition chooses a zone by index or by area-weighted chance, then a uniform
 * point inside its rotated rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropZoneInfo
{
    public Vector3 position;
    public Vector3 size;
    public float rotation;
    public Minigames room;
    public float weight;

    public DropZoneInfo(Minigames _room, Transform _transform)
    {
        room = _room;
        position = _transform.position;
        // Example: a scale of (2,1,3) gives a size of (20,10,30) and a weight of 600.
        size = 10f * _transform.localScale;
        // Negated so that the rotation formula in GetDropPosition(DropZoneInfo) turns offsets the
        // same way Unity's Y rotation turns the zone.
        rotation = -_transform.eulerAngles.y;
        weight = size.x * size.z;
    }
}

public class DropZoneManager : MonoBehaviour {

    public static bool hideZones { get; protected set; }
    public bool showZonesInEditor;

    private static DropZoneManager instance;
    /// <summary>
    /// Lists are indexed by zone id, with null in unused slots; randMax holds each room's summed
    /// zone weight.
    /// </summary>
    private List<DropZoneInfo>[] dropzones = new List<DropZoneInfo>[(int)Minigames.numMinigames];
    private float[] randMax = new float[(int)Minigames.numMinigames];

    void Start()
    {
        hideZones = true;

        // A later copy destroys itself, so only the first manager keeps zones.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        for (int i = 0; i < randMax.Length; i++)
        {
            randMax[i] = 0;
            dropzones[i] = new List<DropZoneInfo>();
        }

    }

    public static Vector3 GetDropPosition(Minigames _room)
    {
        if (instance == null)
        {
            Debug.LogError("GetDropPosition: DropZoneManager not initialized!");
            return Vector3.zero;
        }


        // Weights are subtracted until the remainder falls below the tolerance. Example: with
        // weights 600 and 200, a draw of 700 drops to 100, then to -100, so the second zone is
        // chosen. The tolerance catches a draw equal to the full total.
        float rand = Random.Range(0, instance.randMax[(int)_room]);

        // Null slots left by gaps in the indices are skipped.
        foreach (DropZoneInfo info in instance.dropzones[(int)_room])
        {
            if (info == null)
                continue;
            rand -= info.weight;
            if (rand < 0.00001f)
            {
                return GetDropPosition(info);
            }
        }

        // Reached when a room has no zones, because randMax is then 0 and the list is empty.
        Debug.LogError("GetDropPosition: no DropZone found!");
        return Vector3.zero;
    }


    public static Vector3 GetDropPosition(Minigames _room, int _index)
    {
        if (instance == null)
        {
            Debug.LogError("GetDropPosition: DropZoneManager not initialized!");
            return Vector3.zero;
        }

        // An index past the end is clamped to the last zone. A negative index, a gap slot or a room
        // without zones falls back to the random pick.
        _index = Mathf.Min(_index, instance.dropzones[(int)_room].Count - 1);
        if (_index < 0 || instance.dropzones[(int)_room][_index] == null)
        {
            return GetDropPosition(_room);
        }

        return GetDropPosition(instance.dropzones[(int)_room][_index]);
    }


    /// <summary>
    /// Offsets are uniform within half the size on each axis, rotated by the zone angle and added
    /// to its centre; the height stays at the zone's y.
    /// </summary>
    private static Vector3 GetDropPosition(DropZoneInfo _info)
    {
        float dx = 0.5f * Random.Range(-_info.size.x, _info.size.x);
        float dz = 0.5f * Random.Range(-_info.size.z, _info.size.z);

        float sin = Mathf.Sin(Mathf.Deg2Rad * _info.rotation);
        float cos = Mathf.Cos(Mathf.Deg2Rad * _info.rotation);

        return new Vector3(
            dx * cos - dz * sin + _info.position.x,
            _info.position.y,
            dz * cos + dx * sin + _info.position.z
            );
    }

    /// <summary>
    /// A negative or already used index is logged and ignored. Otherwise the weight joins the room
    /// total, and the list is padded with nulls up to the index.
    /// </summary>
    public static void AddDropZone(int _index, Minigames _room, Transform _transform)
    {
        if (_index < 0)
        {
            Debug.LogError("AddDropZone: _index < 0");
            return;
        }

        if (_index < instance.dropzones[(int)_room].Count && instance.dropzones[(int)_room][_index] != null)
        {
            Debug.LogError("AddDropZone: _index allready used");
            return;
        }

        DropZoneInfo info = new DropZoneInfo(_room, _transform);
        instance.randMax[(int)_room] += info.weight;

        while (_index >= instance.dropzones[(int)_room].Count)
        {
            instance.dropzones[(int)_room].Add(null);
        }

        instance.dropzones[(int)_room][_index] = info;
    }
}
