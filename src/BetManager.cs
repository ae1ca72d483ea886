using UnityEngine;

/// <summary>
/// The day's bet: a type (Constants.BET_TYPE_ID, -1 for none), the gold at stake and its state.
/// A bet starts pending, then is won or lost once; it stays so until reinitBet. Blacksmith saves
/// and restores it (betType, betValue, betValid).
/// </summary>
public class BetManager
{
	public const short STATE_PENDING = 0;
	public const short STATE_WON = 1;
	public const short STATE_LOST = 2;

	private static BetManager instance;

	private short betType = -1;
	private int betValue = 0;
	private short betState = STATE_PENDING;

	private BetManager()
	{
	}

	public static BetManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new BetManager();
			}
			return instance;
		}
	}

	public short BetType
	{
		get { return betType; }
	}

	public int BetValue
	{
		get { return betValue; }
	}

	public short BetState
	{
		get { return betState; }
	}

	/// <summary>
	/// True while the bet is not lost (pending or won).
	/// </summary>
	public bool BetStillValid
	{
		get { return betState != STATE_LOST; }
	}

	public bool betIsValid()
	{
		return betType != -1 && betState == STATE_WON;
	}

	/// <summary>
	/// Unknown states (from an odd save) count as pending.
	/// </summary>
	public void initBet(short pType, int pValue, short pState)
	{
		betType = pType;
		betValue = pValue;
		if (pState == STATE_WON || pState == STATE_LOST)
		{
			betState = pState;
		}
		else
		{
			betState = STATE_PENDING;
		}
		updateTicket();
	}

	public void reinitBet()
	{
		betType = -1;
		betValue = 0;
		betState = STATE_PENDING;
		updateTicket();
	}

	public bool isOfType(Constants.BET_TYPE_ID pType)
	{
		return betType == (short)pType;
	}

	/// <summary>
	/// Decides a pending bet: true wins it, false loses it. A decided bet is not changed again.
	/// </summary>
	public void setBetValid(bool pValid)
	{
		if (betType == -1 || betState != STATE_PENDING)
		{
			return;
		}
		betState = pValid ? STATE_WON : STATE_LOST;
		updateTicket();
	}

	// The bet ticket sits on the day's board (not the tournament one), once the game view exists.
	private void updateTicket()
	{
		if (Game.Instance != null && Game.Instance.getGameView() != null)
		{
			Board board = Game.Instance.getGameView().board;
			if (board != null && board.btBetInfo != null)
			{
				board.btBetInfo.updateInfo();
			}
		}
	}
}
