/*
 * Plain data for a tip: its text, type, button layout, mode flag and placement.
 */
using UnityEngine;

public class TipInfo
{
	public string content;
	public TipType tipType;
	public bool isTwoBtn;
	public bool is2Dmode;
	public Vector3 pos;
	public Vector3 rot;
}
