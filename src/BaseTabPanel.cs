/*
 * Base tab panel: Show records the owning BasePanel and activates the root object, Hide
 * deactivates it, and orientation changes do nothing unless overridden.
 */
using UnityEngine;

public class BaseTabPanel : MonoBehaviour
{
	[SerializeField] protected GameObject rootGameObject;

	protected BasePanel owner;

	public virtual void Hide()
	{
		rootGameObject.SetActive(false);
	}

	public virtual void Show(BasePanel _owner)
	{
		this.owner = _owner;
		rootGameObject.SetActive(true);
	}

	public virtual void OnOrientationChange(Orientation _newOrientation) { }
}
