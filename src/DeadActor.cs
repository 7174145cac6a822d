/*
 * Collectable that shows the deadPlayer sprite, is placed first among its siblings, and ignores
 * head collisions.
 */
using UnityEngine;

public class DeadActor : BaseCollectable
{
	public Sprite deadPlayer;

	protected override void Start()
	{
		base.Start();

		Init(deadPlayer, imageSettings);
		cachedTr.SetAsFirstSibling();
	}

	public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
	{
	}
}
