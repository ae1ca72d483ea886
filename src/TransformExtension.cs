/*
 * Each helper builds a new Vector3 from the values given and the transform's current other axes,
 * because one component of a Transform property cannot be set in place in C#. The first three work
 * in world space, the next three relative to the parent, and the last two on local scale.
 */
using UnityEngine;

/// <summary>
/// Changes one or two coordinates of a transform and keeps the others.
/// </summary>
public static class TransformExtension
{
	public static void setXYPositions(this Transform pTransform, float pX, float pY)
	{
		pTransform.position = new Vector3(pX, pY, pTransform.position.z);
	}

	public static void setXPosition(this Transform pTransform, float pX)
	{
		pTransform.position = new Vector3(pX, pTransform.position.y, pTransform.position.z);
	}

	public static void setYPosition(this Transform pTransform, float pY)
	{
		pTransform.position = new Vector3(pTransform.position.x, pY, pTransform.position.z);
	}

	/// <summary>
	/// With no parent, local and world positions are the same, so these act like the world setters.
	/// </summary>
	public static void setXYLocalPositions(this Transform pTransform, float pX, float pY)
	{
		pTransform.localPosition = new Vector3(pX, pY, pTransform.localPosition.z);
	}

	public static void setXLocalPosition(this Transform pTransform, float pX)
	{
		pTransform.localPosition = new Vector3(pX, pTransform.localPosition.y, pTransform.localPosition.z);
	}

	public static void setYLocalPosition(this Transform pTransform, float pY)
	{
		pTransform.localPosition = new Vector3(pTransform.localPosition.x, pY, pTransform.localPosition.z);
	}

	public static void setXScale(this Transform pTransform, float pX)
	{
		pTransform.localScale = new Vector3(pX, pTransform.localScale.y, pTransform.localScale.z);
	}

	public static void setXYScale(this Transform pTransform, float pX, float pY)
	{
		pTransform.localScale = new Vector3(pX, pY, pTransform.localScale.z);
	}
}
