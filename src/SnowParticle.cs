/*
 * Holds a snow sprite and rate; every method body is empty.
 */
using UnityEngine;

public class SnowParticle : MonoBehaviour 
{
	public SpriteRenderer snowSprite;


	public float rate;

	public void startSnow()
	{

	}

	public void stopSnow()
	{

	}

	void createSnowPrefab ()
	{
		
	}

}
