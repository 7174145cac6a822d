/*
 * Every frame, fires the animator trigger isZero when the count label reads exactly "0", and
 * isNotZero otherwise.
 */
using TMPro;
using UnityEngine;

public class ParcelIconStateManager : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI countText;
	private Animator animator;
	private void Start()
	{
		this.animator = base.gameObject.GetComponent<Animator>();
	}
	private void Update()
	{
		if (this.countText.text == "0")
		{
			this.animator.SetTrigger("isZero");
		}
		else
		{
			this.animator.SetTrigger("isNotZero");
		}
	}
}
