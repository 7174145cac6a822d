using UnityEngine;

/// <summary>
/// Root type of every screen panel; BasePanel holds the screen behaviour.
/// </summary>
public abstract class Panel : MonoBehaviour
{
}
