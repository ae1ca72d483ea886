/*
 * A board item whose id selects its name, description and sprite, and which plays a move, spin and
 * shrink animation when used at a board position.
 */
using UnityEngine;

public class Stone : Element
{
    public Stone() { }

    public void setId(short pItemId)
	{
		mItemId = pItemId;
		// Ids map to index id - 10, so 14 gives 4; ids 36 and 37 are remapped to 8 and 9.
		int stoneIndex = mItemId - 10;
		if (pItemId == 36)
		{
			stoneIndex = 8;
		}
		else if (pItemId == 37)
		{
			stoneIndex = 9;
		}
		mName = LanguageManager.Instance.getStringArray("stone_name[]", stoneIndex);
		mDescription = LanguageManager.Instance.getStringArray("stone_description[]", stoneIndex);
		GetComponent<SpriteRenderer>().sprite = Game.Instance.GetComponent<TileSpriteManager>().stones[stoneIndex];
	}

	public void useOnBoard(Vector3 pDestination)
	{
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("x", pDestination.x, "y", pDestination.y, "time", 0.2f));
		iTween.RotateAdd(gameObject, iTween.Hash("y", 360f, "time", 0.5f));
		// Id 37 keeps its size; other ids shrink to nothing once the 0.5 s spin ends.
		if (getId() != 37)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "delay", 0.5f));
		}
		game = Camera.main.GetComponent<Game>();
		game.board.displayUseObjectAnim(pDestination);
		game.playSound(SoundManager.SOUND_ID.USE_STONE);
	}
}
