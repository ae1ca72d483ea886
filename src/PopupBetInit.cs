using UnityEngine;

/// <summary>
/// Bet offered at the start of a day: a bet type drawn at random and a stake of 100 to 1000
/// gold set with the buttonAddBet buttons. Accepting it (btValidate) takes the stake from the
/// player's gold and starts the bet; a won bet pays twice the stake at the end of the day
/// (Game.checkBet). Cancelling closes the popup without a bet.
/// </summary>
public class PopupBetInit : Popup {

	private const int MIN_BET = 100;
	private const int GAIN_MULTIPLIER = 2;

	public SpriteRenderer typeIcon;
	public Sprite[] allIconsType;
	public TextMesh description;
	public IncrementalText betAmount;
	public IncrementalText goldValue;
	public Button btValidate;

	private short betType;

	void Awake() {
		btValidate.action = "validateBet";
		betType = (short)Random.Range(0, System.Enum.GetValues(typeof(Constants.BET_TYPE_ID)).Length);
	}

	void Start() {
		typeIcon.sprite = allIconsType[betType];
		description.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("bet_types[]", betType), 120, 3);

		// The stake starts at the minimum, or at all the gold when the player has less.
		int startStake = Mathf.Min(MIN_BET, PlayerInfo.Instance.getGold());
		betAmount.setTextDirect(startStake);
		updateGoldValueFromBet(startStake);
	}

	/// <summary>
	/// Example: a stake of 300 gold pays 600 if the bet is won.
	/// </summary>
	public void updateGoldValueFromBet(int pBet) {
		goldValue.setTextDirect(pBet * GAIN_MULTIPLIER);
	}

	public void cancelBet() {
		close();
		Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
	}

	/// <summary>
	/// Starts the bet with the chosen stake. Without gold to bet the popup just closes.
	/// </summary>
	public void validateBet() {
		Game game = Camera.main.GetComponent<Game>();
		// The stake is the amount shown, which the buttonAddBet buttons set.
		int stake = betAmount.getValue();
		if (stake > 0 && stake <= PlayerInfo.Instance.getGold()) {
			BetManager.Instance.initBet(betType, stake * GAIN_MULTIPLIER, BetManager.STATE_PENDING);
			game.addGold(-stake, Vector3.zero);
		}
		close();
	}
}
