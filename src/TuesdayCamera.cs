using UnityEngine;

/// <summary>
/// Size of the visible area of the main (orthographic) camera in world units. The borders are
/// offsets from the camera centre: left and bottom are negative, right and top positive.
/// </summary>
public static class TuesdayCamera
{
	public static float getScreenHeight()
	{
		return Camera.main.orthographicSize * 2f;
	}

	public static float getScreenWidth()
	{
		return getScreenHeight() * Screen.width / Screen.height;
	}

	public static float getXLeftBorder()
	{
		return -getScreenWidth() / 2f;
	}

	public static float getXRightBorder()
	{
		return getScreenWidth() / 2f;
	}

	public static float getYTopBorder()
	{
		return getScreenHeight() / 2f;
	}

	public static float getYBottomBorder()
	{
		return -getScreenHeight() / 2f;
	}
}
