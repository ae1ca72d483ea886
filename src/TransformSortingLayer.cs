using UnityEngine;

/// <summary>
/// Puts the renderers of an effect (its own and its children's) on a sorting layer and order.
/// Values written to the fields take effect at the next frame.
/// </summary>
public class TransformSortingLayer : MonoBehaviour
{
	public string sortingLayer;
	public int order;

	private string appliedLayer;
	private int appliedOrder;

	void Start()
	{
		apply();
	}

	void Update()
	{
		if (sortingLayer != appliedLayer || order != appliedOrder)
		{
			apply();
		}
	}

	public void setSortingLayerName(string pName)
	{
		sortingLayer = pName;
		apply();
	}

	private void apply()
	{
		appliedLayer = sortingLayer;
		appliedOrder = order;
		applyTo(transform);
	}

	private void applyTo(Transform pTransform)
	{
		Renderer renderer = pTransform.GetComponent<Renderer>();
		if (renderer != null)
		{
			if (sortingLayer != null && sortingLayer != string.Empty)
			{
				renderer.sortingLayerName = sortingLayer;
			}
			renderer.sortingOrder = order;
		}
		foreach (Transform child in pTransform)
		{
			applyTo(child);
		}
	}
}
