/*
 * The result and rewards of one level, stored in GamePref's XML.
 */
using System;

[Serializable]
public class QuestData
{
	public int Level;
	public bool Locked;
	public bool Completed;
	public int StarCount;
	public int GiftMoney;
	public int GiftXP;
}
