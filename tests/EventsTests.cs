/*
 * Tests the village events, played through the UI after a set-up of level, gems and gold. Thief
 * checks cover his arrival, his deals, how long he is gone and the reward he brings back. Bet
 * checks cover the day-start offer, the stake limits, and each bet type being won or lost on the
 * board or at `game.checkBet`. Tournament checks cover league entry costs, hero choice, the gauge
 * and multiplier, cashing weapons in, and the final score, xp, gold and leaderboard. `start` must
 * run first. `playDay` sends every customer away and goes through the recap to the next day's
 * village. The bet helpers zero the gold so that a 200 payout is the only gold held.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using BT = Constants.BET_TYPE_ID;

/// <summary>The thief's deals, the day's bet and the tournament.</summary>
public class EventsTests : GameTest
{
	/// <summary>
	/// UI path prefixes: `T` the tournament view, `V` its hero choice, `S` the tournament board
	/// slots (indexed "#n"), `L` the league popup, `B` the bet offer popup, and `TICKET` the
	/// board's bet ticket, whose `iconValid` and `iconInValid` children show the bet's state.
	/// </summary>
	const string T = "tournamentView(Clone)/", V = T + "selectNpcView/", S = T + "tournamentHud/board/tournamentSlot(Clone)",
		L = "popupChooseLeague(Clone)/", B = "popupBetInit(Clone)/", TICKET = "gameView(Clone)/board/btBetInfo";
	static Blacksmith smith { get { return Blacksmith.Instance; } }
	static TournamentView view { get { return game.TournamentView; } }
	static int gold { get { return PlayerInfo.Instance.getGold(); } }

	// A player past the tutorial at pLevel, the notices and first gift seen (the tournament's notice at 6 gives a free entry).
	void start(int pLevel, int pGems = 0, int pGold = 0)
	{
		// Gives the xp floor of the target level, then levels up one step at a time until it is
		// reached.
		smith.addXp(smith.getXpMinForLevel((short)pLevel));
		while (smith.getLevel() < pLevel) smith.levelUp();
		smith.setSkillGemNumber((short)pGems);
		smith.setGold(pGold);
		smith.hasSeenContract = smith.hasSeenKorek = smith.HasReceiveEarlyAdopter = true;
		// Only level 6 leaves the tournament notice unseen, so only then does its popup appear and
		// need closing.
		smith.hasSeenTournament = pLevel != 6;
		startAfterTutorial();
		if (pLevel == 6) click("popupTutoEvent(Clone)/btClose");
	}

	static void click(string pPath, float pWait = 1f) { Player.Click(pPath); Player.Wait(pWait); }
	static bool on(string pPath) { try { return Player.Find(pPath).activeInHierarchy; } catch (ArgumentException) { return false; } }

	// A day played with every customer sent away; the recap then leads to the next day's village.
	static void playDay(bool pPlay = true)
	{
		if (pPlay) click("village/btPlay", 4f);
		// Runs while the camera is below y 10, which the loop treats as still being on the day
		// board; at most 40 rounds.
		for (int i = 0; i < 40 && Camera.main.transform.position.y < 10f; i++)
		{
			// `Player.Show` lists clickable paths; the first customer line is found and its
			// 7-character "click: " prefix is stripped to get the path.
			string line = Player.Show().Split('\n').FirstOrDefault(l => l.StartsWith("click: gameView(Clone)/bgTop/npc"));
			if (line == null) { Player.Wait(1f); continue; }
			click(line.Substring(7));
			click("btNoThanks", 3f);
		}
		// Reward popups that come with the day's end are closed until Next appears.
		for (int i = 0; i < 40 && !on("recap(Clone)/btNext"); i++)
			if (on("popupReward(Clone)/btOk")) click("popupReward(Clone)/btOk"); else Player.Wait(1f);
		click("recap(Clone)/btNext", 2f);
		// A full-screen ad may sit between the recap and the village; its Next is pressed only
		// when shown.
		if (on("fullAdView(Clone)/btNext")) click("fullAdView(Clone)/btNext");
		Player.Wait(6f);
	}

	[Fact]
	public void TheThiefComesTakesADealAndBringsItBack()
	{
		start(1);
		// Eleven rises in thief risk make him appear after the next day.
		for (int i = 0; i < 11; i++) game.incrementThiefRisk();
		playDay();
		click("village/thief");
		Assert.Contains("Pick a deal", text("popupThief(Clone)/description"));
		click("btDeal1");
		// Shown after opening deal 1, though deal 0 is the one then validated.
		Assert.Equal("Gone 3 days, back with 2 skill gems.", text("thiefChoose/offerDescription"));
		click("btDeal0");
		click("btValidate");
		Assert.False(on("village/thief"));
		Application.LoadLevel(0);                 // the game started again continues its save
		Player.Step(); Player.Wait(4f);
		// After deal 0 and one day played, one day remains before he returns.
		Assert.Equal("1 day", text("village/thiefDays"));
		playDay();
		click("village/thief");
		Assert.Contains("here is your", text("popupThief(Clone)/description"));
		click("popupThief(Clone)/btClose");
		Assert.Equal("500", text("popupReward(Clone)/goldRewardValue"));
		Assert.Equal(500, gold);
		// A return value of -1 is read here as no thief away.
		Assert.Equal(-1, game.getThiefNbDays());
	}

	[Fact]
	public void AnOfferNotTakenLeavesWithTheDayAndTheLongerDealsBringGemsOrAChest()
	{
		start(1);
		game.validateThief(0, -1);                // the thief stands in the village with his offer
		playDay();
		Assert.False(on("village/thief"));
		// Deal 1 brings 2 skill gems, deal 2 brings a great chest.
		thiefReturns(1);
		Assert.Equal("2", text("popupReward(Clone)/stoneRewardValue"));
		Assert.Equal(2, smith.getSkillGemNumber());
		click("popupReward(Clone)/btOk");
		thiefReturns(2);
		Assert.Equal("A great chest!", text("popupReward(Clone)/description"));
		Assert.False(on("village/thief"));
	}

	static void thiefReturns(int pDeal)
	{
		game.validateThief(0, pDeal);             // back from his deal
		// Re-initialising the village from the session shows the thief without playing a day.
		game.village.init(game.session);
		Player.Wait(1.5f);
		click("village/thief");
		click("popupThief(Clone)/btClose");
	}

	[Fact]
	public void ABetOfferedAtTheDayStartIsCancelledOrTakenAndWon()
	{
		start(7, 0, 1000);
		// Level 7 with 1000 gold, so the bet offer can come and a stake can be paid.
		click("village/btPlay", 4f);
		offer();
		click("btCancel");
		// Cancelling leaves no bet, so the type stays -1.
		Assert.Equal(-1, BetManager.Instance.BetType);
		// Nothing is forged today: every bet decided at the day's end ("if ...") is won.
		for (offer(); !text(B + "description").Contains(" if "); offer()) click("btCancel");
		// Worked: the default stake of 100 plus two presses gives 300, for a payout of 600; 1000 -
		// 300 leaves 700, and winning brings 700 + 600 = 1300.
		click("btMore"); click("btMore");
		Assert.Equal("300", text(B + "betAmount"));
		Assert.Equal("600", text(B + "goldValue"));
		click("btValidate");
		Assert.Equal(700, gold);
		click(TICKET);
		Assert.Equal("600", text("popupBet(Clone)/betValue"));
		click("popupBet(Clone)/btClose");
		playDay(false);
		Assert.Equal(1300, gold);
		Assert.Equal(1, smith.getNbBetWon());
	}

	[Fact]
	public void TheStakeStaysBetweenAHundredAndAThousandWithinTheGold()
	{
		start(7, 0, 50);
		click("village/btPlay", 4f);
		offer();
		click("btMore");
		// With only 50 gold, More caps the stake at the gold held.
		Assert.Equal("50", text(B + "betAmount"));
		PlayerInfo.Instance.addGold(4950);
		// The twelve presses reach the 1000 ceiling, and Less brings it to 900. So 5000 - 900 =
		// 4100 gold, and the payout is 1800.
		for (int i = 0; i < 12; i++) click("btMore", 0.1f);
		click("btLess");
		click("btValidate");
		Assert.Equal(4100, gold);
		Assert.Equal(1800, BetManager.Instance.BetValue);
	}

	static void offer() { game.displayPopupBetInit(); Player.Wait(1f); }
	static Slot slot(int i) { return game.board.getSlot((short)i); }
	static Element item(Element.Item pId) { return Camera.main.GetComponent<ItemManager>().getNewItem((int)pId); }
	/// <summary>
	/// Each slot gets a fresh item from the item manager, placed without any merge check.
	/// </summary>
	static void put(Element.Item pId, params int[] pSlots) { foreach (int i in pSlots) slot(i).addElementDirect(item(pId).transform); }
	static void moulds(int pMagic, params int[] pSlots)
	{
		foreach (int i in pSlots)
		{
			// Yellow moulds are given nature 1 and quality 1, 2, plus `pMagic` magic, so magic
			// bets can be met by passing 1.
			Molt m = (Molt)item(Element.Item.MOLD_YELLOW);
			m.setNature(1); m.setQuality(1, 2); m.addMagic((short)pMagic);
			slot(i).addElementDirect(m.transform);
		}
	}
	/// <summary>
	/// `pSlots` lets the same drop target tournament slots instead of day-board slots; three
	/// seconds cover the casting.
	/// </summary>
	static void dropMould(int i, string pSlots = "slot(Clone)") { Player.Drag("slotMolds", pSlots + "#" + i); Player.Wait(3f); }

	// The day board is 6 slots a line (slot 14: line 2, column 2): a mould dropped on 15 is filled from 3 and 9
	// and makes a weapon with the ones on 13 and 14.
	static void forgeOn15(int pMagic = 0)
	{
		moulds(pMagic, 13, 14);
		put(Element.Item.CORAIL_A, 3, 9);
		dropMould(15);
	}

	/// <summary>
	/// Gold is zeroed so a win shows as exactly the 200 bet value. `pStart` false reuses the
	/// running day for a second bet.
	/// </summary>
	void bet(BT pType, bool pStart = true)
	{
		if (pStart) { start(7); click("village/btPlay", 4f); }
		PlayerInfo.Instance.setGold(0);
		BetManager.Instance.initBet((short)pType, 200, BetManager.STATE_PENDING);
	}

	void dayEnds(bool pPaid)
	{
		// Judges the bet at once, as the day's end does, then checks the gold and the ticket
		// icons.
		game.checkBet();
		Player.Wait(2f);
		Assert.Equal(pPaid ? 200 : 0, gold);
		Assert.Equal(pPaid, on(TICKET + "/iconValid"));
		Assert.Equal(!pPaid, on(TICKET + "/iconInValid"));
		// A won bet raises a reward popup that must be closed before the next step.
		if (pPaid) click("popupReward(Clone)/btOk");
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void NoBurntSlotAndNoWeaponLeftAreJudgedAtTheDaysEnd(bool pWin)
	{
		bet(BT.NO_BURN_SLOT);
		// One burnt slot is enough to lose the no-burn bet.
		if (!pWin) game.board.burnSlot(slot(3));
		dayEnds(pWin);
		bet(BT.NO_WEAPONS_ON_BOARD, false);
		forgeOn15();
		Assert.Equal(1, game.board.nbWeaponOnBoard());
		// Clearing the forged weapon leaves the board empty, which wins the second bet.
		if (pWin) game.board.deleteAllWeaponOnBoardAndGetPrice(1);
		dayEnds(pWin);
	}

	[Theory]
	[InlineData(BT.ONLY_WEAPON_GEM, false)]
	[InlineData(BT.ONLY_WEAPON_GEM, true)]
	[InlineData(BT.ONLY_WEAPON_MAGIC, false)]
	[InlineData(BT.ONLY_WEAPON_MAGIC, true)]
	public void AWeaponWithoutTheGemOrMagicLosesAtOnce(BT pType, bool pWithIt)
	{
		bet(pType);
		bool magic = pType == BT.ONLY_WEAPON_MAGIC;
		if (pWithIt && !magic) put(Element.Item.GEM_A, 19);
		forgeOn15(pWithIt && magic ? 1 : 0);
		// A weapon lacking the gem or magic turns the bet to lost as soon as it is forged, before
		// the day ends.
		Assert.Equal(pWithIt ? BetManager.STATE_PENDING : BetManager.STATE_LOST, BetManager.Instance.BetState);
		Assert.Equal(!pWithIt, on(TICKET + "/iconInValid"));
		dayEnds(pWithIt);
	}

	[Theory]
	[InlineData(8, true)]
	[InlineData(7, false)]
	public void EightMineralsInOneMouldWin(int pMinerals, bool pWin)
	{
		bet(BT.HEIGHT_MINERAL_IN_MOLTS);
		put(Element.Item.CORAIL_A, 8, 2, 7, 9, 13, 20, 26);
		// The eighth coral, on slot 12, is what makes the mould at 14 hold eight minerals and win
		// at once.
		if (pMinerals == 8) put(Element.Item.CORAIL_A, 12);
		dropMould(14);
		Assert.Equal(pWin ? BetManager.STATE_WON : BetManager.STATE_PENDING, BetManager.Instance.BetState);
		game.checkBet();
		Assert.Equal(pWin ? 200 : 0, gold);
	}

	[Fact]
	public void SixWeaponsAtOnceWin()
	{
		bet(BT.SIX_WEAPONS);
		// Six filled moulds around 14, with two corals below it, make six weapons from one drop.
		moulds(0, 8, 2, 7, 9, 13, 12);
		put(Element.Item.CORAIL_A, 20, 26);
		dropMould(14);
		Player.Wait(8f);
		Assert.Equal(6, game.board.nbWeaponOnBoard());
		dayEnds(true);
	}

	// The tournament. Pip the Squire (2) is met at the forge on day 1 (satisfaction 3, plus pChange).
	static void meetPipAndChoose(int pChange = 0)
	{
		click("village/btPlay", 4f);
		smith.addSatisfaction(2, (short)pChange);
		click("gameView(Clone)/board/btBack", 4f);
		click("village/btTournament");
	}

	static void enterWithPip()
	{
		click("btFreeParticipate", 3f);
		click(V + "heroButton");
		click(V + "btValidateNpc", 5f);
	}

	// The Iron board is 4 lines of 5. Two minerals a mould on line pLine - 1, the moulds dropped on line pLine.
	static void forge(int pLine)
	{
		// Worked for `pLine` 1: taps 0 and 1 then drops on 5, taps 1 and 2 then drops on 6, taps 2
		// and 3 then drops on 7.
		for (int c = 0; c < 3; c++)
		{
			click(S + "#" + ((pLine - 1) * 5 + c), 0.5f); click(S + "#" + ((pLine - 1) * 5 + c + 1), 0.5f);
			while (game.board.slotMolds.getCurrentMold() == null) dropMould(19, S);   // a stone, on the spare mineral
			dropMould(pLine * 5 + c, S);
		}
	}

	/// <summary>
	/// Slots of the 20-slot tournament board that hold a weapon, used to check that the board is
	/// restored unchanged.
	/// </summary>
	static int[] weaponSlots() { return Enumerable.Range(0, 20).Where(i => slot(i).getWeapon() != null).ToArray(); }

	[Fact]
	public void TheFreeLeagueIsEnteredWithAMetSatisfiedHeroWhoseEffectShows()
	{
		start(6, 3);
		// Satisfaction 3 - 3 = 0 keeps Pip from being chosen until 3 is added back.
		meetPipAndChoose(-3);
		Assert.Equal("0", text(L + "priceLabel"));
		click("btFreeParticipate", 3f);
		Assert.Equal(3, smith.getSkillGemNumber());
		click(V + "heroButton(Clone)#0");        // Gunnar, not met yet
		Assert.Equal("", text(V + "heroName"));
		click(V + "heroButton");
		Assert.Equal("Pip the Squire", text(V + "heroName"));
		// With Pip unsatisfied the validate button is absent, so clicking it throws.
		Assert.Throws<ArgumentException>(() => Player.Click(V + "btValidateNpc"));
		smith.addSatisfaction(2, 3);
		click(V + "heroButton");
		click(V + "btValidateNpc", 4f);
		// Entering the Iron league gives a 20-slot board and uses up the free entry.
		Assert.Equal(20, game.board.getNbSlots());
		Assert.False(smith.freeTournament);
		Assert.Equal("0/25", text(T + "gaugeValue"));
		click(T + "npc2(Clone)");
		Assert.Contains("ice box", text("popupTutoEvent(Clone)/description"));
	}

	[Fact]
	public void LeaguesOpenWithTheLevelAndCostTheirGems()
	{
		start(12, 1);
		meetPipAndChoose();
		// At level 12 the Netherium league is not offered.
		Assert.DoesNotContain("btNetherium", Player.Show());
		Assert.Equal("1", text(L + "priceLabel"));
		click(L + "btGold");
		Assert.Equal("Board size 5x5", text(L + "boardSize"));
		click("btParticipate");
		// Gold costs 1 gem, so with too few gems the gem shop opens instead; with 2 gems, entry
		// leaves 0.
		Assert.True(on("popupGold(Clone)"));      // the gem shop instead
		click("popupGold(Clone)/btClose");
		smith.setSkillGemNumber(2);
		click("village/btTournament");
		click(L + "btGold");
		click("btParticipate", 3f);
		Assert.Equal(0, smith.getSkillGemNumber());
		Assert.Equal(Constants.LEAGUE_ID.GOLD, game.league);
		click(V + "heroButton");
		click(V + "btValidateNpc", 5f);            // the board starts with the hero: its five ice boxes on it
		Assert.Equal(5, Enumerable.Range(0, game.board.getNbSlots()).Count(i => slot(i).getElement() != null && slot(i).getElement().GetComponent<Box>() != null));
	}

	[Fact]
	public void WeaponsFillTheGaugeAndAreCashedInOnTheBoardLeftAndFoundAgain()
	{
		start(6);
		meetPipAndChoose();
		enterWithPip();
		// Fills slot 19 with a mineral kept apart as the spare that `forge` drops moulds on.
		click(S + "#19", 0.5f);
		forge(1);
		Assert.Equal("1/25", text(T + "gaugeValue"));
		int w = view.weaponTempValue.getValue(), m;
		int[] weapons = weaponSlots();
		click(T + "tournamentHud/board/btBack", 4f);
		click("village/btTournament", 5f);    // the round banner pauses the board for 4 s
		Assert.Equal(w, view.weaponTempValue.getValue());
		Assert.Equal(2, view.supportNpc.getId());
		Assert.Equal(weapons, weaponSlots());
		// Worked: the gauge goes from 1 to 24, so the weapons forged next fill its 25. After the
		// clear it reads 0/50, with the multiplier at 1.1.
		view.addGaugeValue(23);
		forge(3);
		w = view.weaponTempValue.getValue(); m = view.mineralTempValue.getValue();
		click(T + "tournamentHud/btClearWeapon", 6f);
		// The board value is the weapon value plus a tenth of the mineral value, in integer
		// division.
		Assert.Equal(w + m / 10, view.boardValue.getValue());
		Assert.Equal(0, game.board.nbWeaponOnBoard());
		Assert.Equal("0/50", text(T + "gaugeValue"));
		Assert.Equal("1.1", text(T + "multiplicatorText"));
	}

	[Theory]
	[InlineData(0, 300)]
	[InlineData(5000, 500)]
	public void AFullBoardEndsWithXpAndGoldByPennantAndTheLeaderboard(int pBonus, int pXp)
	{
		start(6);
		PlayerInfo.Instance.hasLogOnGooglePlayGameService();
		meetPipAndChoose();
		click(L + "btShowHighscore");
		Assert.True(Social.localUser.authenticated);
		enterWithPip();
		// Extra tournament gold; with 5000 the xp at the end is 500 rather than 300.
		view.addGold(pBonus);
		int xp = smith.getXp();
		// Tapping all 20 slots fills the board, which ends the tournament.
		for (int i = 0; i < 20; i++) click(S + "#" + i, 0.5f);
		Player.Wait(4f);
		int score = game.tournamentScore;
		Assert.InRange(score, pBonus + 1, pBonus + 999);
		Assert.Equal(score.ToString(), text("gameoverTournament(Clone)/scoreValue"));
		Assert.Equal(pXp + " xp", text("gameoverTournament(Clone)/xpValue"));
		Assert.Contains("gameoverTournament(Clone)/newHighscore: New high score!", Player.Show());
		Player.Wait(4f);
		Assert.Equal(score.ToString(), text("popupReward(Clone)/goldRewardValue"));
		click("popupReward(Clone)/btOk");
		click("gameoverTournament(Clone)/btContinue", 4f);
		Assert.Equal(score, gold);
		Assert.Equal(xp + pXp, smith.getXp());
		Assert.Equal(smith.getRegularLevel().ToString(), text("village/levelValue"));
		Assert.Equal(score, smith.getHighscoreTournament(Constants.LEAGUE_ID.IRON));
		Assert.False(game.hasStartedATournament());
		// `scores` is filled by the `LoadScores` callback and must then hold this run's single
		// score.
		UnityEngine.SocialPlatforms.IScore[] scores = null;
		Social.LoadScores(Constants.GOOGLE_PLAY_HIGHSCORE_LEAGUE_ID[0], s => scores = s);
		Assert.Equal(score, scores.Single().value);
	}
}
