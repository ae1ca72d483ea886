/*
 * An item that init sets up as the water drop, with empty name and description.
 */
using UnityEngine;

public class WaterDrop : Element
{
	public WaterDrop() { }

	public void init()
	{
		mItemId = (short)Element.Item.WATER_DROP;
		mName = string.Empty;
		mDescription = string.Empty;
	}
}
