using UnityEngine;

public class WaterDrop : Element
{
	public WaterDrop() { }

	/// <summary>
	/// Id 102 with empty name and description, set here rather than through a lookup.
	/// </summary>
	public void init()
	{
		mItemId = 102;
		mName = string.Empty;
		mDescription = string.Empty;
	}
}
