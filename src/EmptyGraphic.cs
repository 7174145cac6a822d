/*
 * A Graphic that draws nothing: its mesh is cleared, so it keeps its rect but has no visible
 * geometry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EmptyGraphic : Graphic
{
#pragma warning disable CS0672
    [Obsolete("This method is overridden just so the effects don't have to do their own checking if a CanvasRenderer is present", false)]
    protected override void OnPopulateMesh(Mesh m)
    {
        m.Clear(false);
    }
}
