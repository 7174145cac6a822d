/*
 * Holds only a public RectTransform reference for other components to read and has no logic of its
 * own.
 */
using UnityEngine;

public class FloatingElementArrow : MonoBehaviour
{
	[SerializeField]
	public RectTransform offsetRectTransform;
}
