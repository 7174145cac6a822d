using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the field: one tileset per sector of the map (their spawn zones register themselves)
/// and a wall on each side. The field starts at (0,0) and grows to +x and -y.
/// </summary>
public class LevelGround : MonoBehaviour
{
    [SerializeField]
    private WallObstacle wallPrefab;
    [SerializeField]
    private List<GameObject> tilesets = new List<GameObject>();

    /// <summary>
    /// x = left, y = top, z = right, w = bottom.
    /// </summary>
    public Vector4 Bounds { get; private set; }

    /// <summary>
    /// Reports the origin of every sector, as points[column][row], once the field is built.
    /// </summary>
    public void Init(IGameModeSetting _setting, Action<Vector2[][], IGameModeSetting> _onReady)
    {
        LevelSetup level = _setting.CurrentLevelSetup;
        Vector2 mapSize = _setting.MapSize;
        float sectorLength = _setting.Difficulty.TileSize.x * PublicVariables.SECOR_SIZE;

        var points = new Vector2[(int)mapSize.x][];
        for (int x = 0; x < points.Length; x++)
        {
            points[x] = new Vector2[(int)mapSize.y];
            for (int y = 0; y < points[x].Length; y++)
            {
                points[x][y] = new Vector2(x * sectorLength, -y * sectorLength);
                if (tilesets.Count > 0)
                {
                    GameObject sector = Instantiate(tilesets[UnityEngine.Random.Range(0, tilesets.Count)],
                                                    GameManager.Instance.MapsObjectsHolder);
                    sector.SetActive(true);
                    // Spawn zones take their tileset index from this name.
                    sector.name = x + "_" + y;
                    sector.transform.position = points[x][y];
                }
            }
        }

        SpawnWall(WallType.Top, sectorLength, mapSize, level.ImagesToSetupTop, level.BORDER_TOP);
        SpawnWall(WallType.Bottom, sectorLength, mapSize, level.ImagesToSetupBottom, level.BORDER_BOTTOM);
        SpawnWall(WallType.Left, sectorLength, mapSize, null, level.BORDER_LEFT);
        SpawnWall(WallType.Right, sectorLength, mapSize, null, level.BORDER_RIGHT);

        Bounds = new Vector4(0, 0, sectorLength * mapSize.x, -sectorLength * mapSize.y);

        _onReady(points, _setting);
    }

    private void SpawnWall(WallType _type, float _sectorLength, Vector2 _mapSize, List<Sprite> _images, Sprite _border)
    {
        WallObstacle wall = Instantiate(wallPrefab, transform);
        wall.gameObject.SetActive(true);
        wall.WallType = _type;
        wall.Init(_sectorLength, _mapSize, _images, _border);
    }
}
