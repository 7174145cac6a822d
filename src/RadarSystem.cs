using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the targets the battle radar points at, each with its marker colour.
/// </summary>
public class RadarSystem : MonoBehaviour
{
    public static RadarSystem Instance { get; private set; }

    public RadarMode RadarMode { get; set; }

    private readonly Dictionary<MonoBehaviour, Color> markers = new Dictionary<MonoBehaviour, Color>();

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Returns the marker to pass to RemoveRadarPoint.
    /// </summary>
    public object AddRadarPoint(Color _color, MonoBehaviour _target)
    {
        markers[_target] = _color;
        return _target;
    }

    public void RemoveRadarPoint(object _marker)
    {
        var target = _marker as MonoBehaviour;
        if (target != null)
        {
            markers.Remove(target);
        }
    }

    public void RemoveAllMarkers()
    {
        markers.Clear();
    }
}
