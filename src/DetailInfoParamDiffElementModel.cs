/*
 * Data for one stat difference row: text, visibility, stripe and lock flags.
 */
using UnityEngine;

public class DetailInfoParamDiffElementModel
{
	public string Text;

	public bool Active;
	public bool Odd;
	public bool Locked;
}
