/*
 * Each frame, shows or hides all of the object's starting children depending on whether its
 * position lies strictly inside a range on x, y or both.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowHider : MonoBehaviour {

    public bool horizontal;
    public bool vertical;

    private Transform _tr;

    public float left = 10;
    public float right = -10;
    public float bottom = -5;
    public float top = 5;

    private List<GameObject> children = new List<GameObject>();
    
    private void Awake()
    {
        _tr = transform;
        // Children are captured once here, so children added later are never toggled.
        for(int i = 0; i < _tr.childCount; i++)
        {
            children.Add(transform.GetChild(i).gameObject);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (horizontal)
        {
            // The range is exclusive: with the defaults, x = 10 or x = -10 hides the children.
            SetAllActive(_tr.position.x < left && _tr.position.x > right);
        }
        // When both axes are enabled, the vertical result is applied last and decides that frame.
        if (vertical)
        {
            SetAllActive(_tr.position.y < top && _tr.position.y > bottom);
        }
    }

    void SetAllActive(bool active)
    {
        foreach(var child in children)
        {
            // Calls SetActive only when a child's state must change.
            if(child.activeInHierarchy != active)
            {
                child.SetActive(active);
            }
        }
    }
}
