using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled one-shot effect shown where something was destroyed or collected; it goes back to the
/// pool once shown.
/// </summary>
public class DestroyedObjectLootFieldComponent : MonoBehaviour
{
    [SerializeField] private float showTime = 1f;

    public void ShowAtPosition(Vector3 _position)
    {
        transform.position = _position;
        StartCoroutine(ReturnToPool());
    }

    IEnumerator ReturnToPool()
    {
        yield return new WaitForSeconds(showTime);
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GamePool.ReturnPoolable(gameObject.name, gameObject);
        }
    }
}
