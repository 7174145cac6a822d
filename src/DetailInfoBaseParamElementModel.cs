/*
 * Data for one stat row: texts, visibility, stripe flag and text colour.
 */
using UnityEngine;

public class DetailInfoBaseParamElementModel
{
	public string LeftText;
	public string RightText;

	public bool Active;
	public bool Odd;

	public Color textColor;
}
