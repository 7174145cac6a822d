/*
 * Spawn zone that takes its TilesetIndex from its grandparent's name and registers with
 * SpawnZonesHolder after waiting three frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpawnPointZone : MonoBehaviour
{
    public SpawnPointType PointType;
    public string TilesetIndex;

    [Range(1, 100)]
    public int TilesRight = 1;
    [Range(1, 100)]
    public int TilesDown = 1;


    // Use this for initialization
    protected virtual void Start()
    {
        // Requires a parent and a grandparent, and overwrites any TilesetIndex set in the
        // inspector.
        TilesetIndex = transform.parent.parent.name;
        StartCoroutine(WaitFramesAndAddToFiled());
    }

    IEnumerator WaitFramesAndAddToFiled()
    {
        yield return null;
        yield return null;
        yield return null;
        GameManager.Instance.SpawnZonesHolder.AddSpawnZome(this);
    }
}
