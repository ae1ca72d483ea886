/*
 * Plays a short cloud burst around a board slot: displayClouds resets the four sprites in clouds
 * to this object's centre and sends one toward each neighbour of slot pIndex. After 0.1 s each
 * sprite is hidden if that neighbour is burnt, else tweened 0.8 units outward; after 0.7 s
 * hideCloud stops the tweens and hands this object back to GameObjectPoolManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CloudGFX : MonoBehaviour 
{
	public SpriteRenderer[] clouds;

	private Game game;

	//InitializaciÃ³n
	void Start () 
	{
		this.game = Camera.main.GetComponent<Game>();
	}

	public void displayClouds (short pIndex)
	{
		// displayClouds can run before Start, so game may still be unset here.
		if(this.game == null)
		{
			this.game = Camera.main.GetComponent<Game>();
		}
		moveCloud(clouds[0], 0, pIndex);
		moveCloud(clouds[1], 1, pIndex);
		moveCloud(clouds[2], 2, pIndex);
		moveCloud(clouds[3], 3, pIndex);
		// The 0.7 s delay follows the 0.1 s check plus the 0.6 s tween.
		Invoke("hideCloud", 0.7f);
	}

	void hideCloud ()
	{
		for(int a = 0; a < 4; a++)
		{
			iTween.Stop(clouds[a].gameObject);
		}
		GameObjectPoolManager.DestroyCloud(this);
	}

	void moveCloud (SpriteRenderer pSprite, short pDirection, short pIndex)
	{
		pSprite.enabled = true;
		pSprite.transform.setXYLocalPositions(0, 0);
		if(this.game != null)
		{
			string direction = "";
			float position = 0;
			// 0 is up, 1 down, 2 left, and any other value right.
			switch(pDirection)
			{
			case 0:
				direction = "y";
				position = 0.8f;
				StartCoroutine(checkBurn(game.board.getSlotAbove(pIndex), pSprite, direction, pSprite.transform.position.y + position));
				break;

			case 1:
				direction = "y";
				position = -0.8f;
				StartCoroutine(checkBurn(game.board.getSlotBelow(pIndex), pSprite, direction, pSprite.transform.position.y + position));
				break;

			case 2:
				direction = "x";
				position = -0.8f;
				StartCoroutine(checkBurn(game.board.getSlotLeft(pIndex), pSprite, direction, pSprite.transform.position.x + position));
				break;

			default:
				direction = "x";
				position = 0.8f;
				StartCoroutine(checkBurn(game.board.getSlotRight(pIndex), pSprite, direction, pSprite.transform.position.x + position));
				break;
			}
			
		}
	}

	IEnumerator checkBurn (Slot pSlot, SpriteRenderer pSprite, string pDirection, float pPosition)
	{
		yield return new WaitForSeconds(0.1f);
		// A null slot does not hide the sprite; it still moves.
		if(pSlot != null && game.board.slotIsBurnt(pSlot))
		{
			pSprite.enabled = false;
		}
		else
		{
			iTween.MoveTo(pSprite.gameObject, iTween.Hash(pDirection, pPosition, "time", 0.6f, "easeType", "easeOutCubic"));
		}

	}
}
