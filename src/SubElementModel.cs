/*
 * Plain data for one reward row: its sprites, its count as both text and number, its type, a click
 * callback and the Odd flag.
 */
using UnityEngine;

public class SubElementModel
{
	public Sprite ElementSprite;
	public Sprite RewardSprite;
	public string ElementCountText;
	public Callbacks.EmptyCallback OnElementClickCallback;
	public bool Odd = false;
	public RewardItemType Type;
	public int Count;
}
