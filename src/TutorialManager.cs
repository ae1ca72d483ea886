using UnityEngine;

/// <summary>
/// Levels at which the village features open, and the board slots each tutorial step lets the
/// player use.
/// </summary>
public static class TutorialManager
{
	public const int LEVEL_FOR_UNLOCK_SHOP = 3;
	public const int LEVEL_FOR_UNLOCK_PUB = 5;
	public const int LEVEL_FOR_UNLOCK_QUEST = 4;
	public const int LEVEL_FOR_UNLOCK_KOREK = 5;
	public const int LEVEL_FOR_UNLOCK_TOURNAMENT = 6;
	public const int LEVEL_FOR_UNLOCK_BET = 7;

	/// <summary>
	/// Slots hinted by Session.checkAndDisplayTuto at each guided step (index = line * 6 + column).
	/// </summary>
	private static short[] getSlotsForState(short pState)
	{
		switch (pState)
		{
		case 1: // launch two minerals
			return new short[] { 14, 15 };
		case 3: // place the first mold
			return new short[] { 9 };
		case 4:
			return new short[] { 14, 16 };
		case 5:
			return new short[] { 15 };
		case 6:
			return new short[] { 7, 13 };
		case 7: // the third mold makes the weapon
			return new short[] { 8 };
		default: // explanation steps: the board waits
			return new short[0];
		}
	}

	/// <summary>
	/// Steps where the player forges on his own: a weapon for the second guard (11), the order of
	/// day two and the merging and iron steps (14 to 20), and the end of the tutorial (21). Steps
	/// 12 and 13 close the first day, whose next check would bring a new hero every turn.
	/// </summary>
	private static bool isFreeState(short pState)
	{
		return pState == Constants.TUTO_STATE.HERO_2 || pState >= Constants.TUTO_STATE.ADVENTURER_1;
	}

	/// <summary>
	/// Enables only the slots the step uses, or every slot in the free steps.
	/// </summary>
	public static void activeSlotsBoardForState(short pState, ref Board pBoard)
	{
		int nbSlots = pBoard.getNumberOfSlots();
		if (isFreeState(pState))
		{
			for (short i = 0; i < nbSlots; i++)
			{
				pBoard.getSlot(i).IsActive = true;
			}
			return;
		}

		short[] activeSlots = getSlotsForState(pState);
		for (short i = 0; i < nbSlots; i++)
		{
			pBoard.getSlot(i).IsActive = System.Array.IndexOf(activeSlots, i) >= 0;
		}
	}
}
