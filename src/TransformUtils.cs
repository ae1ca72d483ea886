using UnityEngine;

public static class TransformUtils
{
	/// <summary>
	/// Shows or hides the transform and everything under it by switching their renderers (sprites
	/// and texts). The objects stay active, so their scripts and colliders keep running.
	/// </summary>
	public static void setDisplay(this Transform pTransform, bool pDisplay)
	{
		Renderer renderer = pTransform.GetComponent<Renderer>();
		if (renderer != null)
		{
			renderer.enabled = pDisplay;
		}
		foreach (Transform child in pTransform)
		{
			setDisplay(child, pDisplay);
		}
	}
}
