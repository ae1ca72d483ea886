using UnityEngine;

/// <summary>
/// The game's two scenes and their prefabs, written as code since no Unity scene or prefab file
/// exists (shared/DESIGN.md "Scenes and placeholders"). Each scene creates its root objects with
/// their components and sets only what a blank placeholder cannot: fields that stay empty,
/// templates whose field names lack "Prefab", arrays whose length counts, extra components,
/// values, names the player clicks and the positions the logic reads. Screens sit at the camera
/// stops the game moves to: village (-9.85, 1), board (0, 1), inventory (9.85, 1), recap
/// (0, 13.85) and the end screens (-9.85, 13.85).
/// </summary>
public static class Scenes
{
	private const float VILLAGE_X = -9.85f, SHOP_X = 9.85f, STOP_Y = 1f, END_Y = 13.85f;

	public static void Register()
	{
		Application.AddScene("Splash", splash);
		Application.AddScene("GameScene", gameScene);
	}

	// Splash: its camera reads the save (SplashScene) and opens "GameScene". No Game here.
	private static void splash()
	{
		camera(0f, 0f).AddComponent<SplashScene>();
	}

	private static void gameScene()
	{
		GameObject cam = camera(VILLAGE_X, STOP_Y);
		Game game = cam.AddComponent<Game>();
		ScreenManager screens = cam.AddComponent<ScreenManager>();
		ItemManager items = cam.AddComponent<ItemManager>();
		cam.AddComponent<TileSpriteManager>();

		go("soundManager").AddComponent<SoundManager>();
		go("popupManager").AddComponent<PopupManager>();
		QuestPanel quests = part<QuestPanel>(null, "questPanel", VILLAGE_X, STOP_Y);
		button<buttonCloseQuestPanel>(quests.transform, "btClose", 0f, -4f);
		session();
		village();
		go("bubbleManager").AddComponent<BubbleManager>();

		// Used live: Game.displayTextMessage moves this very object in front of the camera.
		game.textMessagePrefab = part<TextMessage>(null, "textMessage");
		// Shown for a moment after each upload to the cloud; its text stands for the picture.
		game.saveInTheCloudIcon = part<SpriteRenderer>(cam.transform, "saveInTheCloudIcon");
		game.saveInTheCloudIcon.gameObject.AddComponent<TextMesh>().text = "Saved in the cloud";
		game.saveInTheCloudIcon.gameObject.SetActive(false);
		// Set at run time (board from the game view, currentPopup while a popup shows); the
		// adventurer bubble is unused.
		Placeholders.KeepEmpty(game, "board", "currentPopup", "popupBubbleAdventurer");
		HudSO hud = ScriptableObject.CreateInstance<HudSO>();
		hud.pennantIronSprites = sprites(5);
		hud.pennantGoldSprites = sprites(5);
		hud.pennantNetheriumSprites = sprites(5);
		game.hudSO = hud;

		GameView view = template<GameView>("gameView", 0f, 0f);
		view.board = board(view.transform, false);
		// The sky above the board: customers stand 1.9 below its origin (Session.createNpc), at
		// y 5.5 as in the tournament, clear of the slots and the gun.
		view.bgTop = part<GameViewBackground>(view.transform, "bgTop", 0f, 7.4f);
		game.gameViewPrefab = view;
		game.inventoryPrefab = inventory();
		popups(game);

		items.mineral = template<Mineral>("mineral", 0f, 0f, true);
		items.gem = template<Gem>("gem", 0f, 0f, true);
		items.mold = template<Molt>("mold", 0f, 0f, true);
		items.stone = template<Stone>("stone", 0f, 0f, true);
		items.booster = template<Booster>("booster", 0f, 0f, true);
		items.collectible = template<Collectible>("collectible", 0f, 0f, true);
		items.box = template<Box>("box", 0f, 0f, true);
		items.fragmentSkillGem = template<FragmentSkillGem>("fragmentSkillGem", 0f, 0f, true);

		screens.recapPrefab = recap();
		RecapAdventurer recapAdventurer = template<RecapAdventurer>("recapAdventurer", 0f, END_Y);
		recapAdventurer.btRecapNext = button<buttonRecapNext>(recapAdventurer.transform, "btNext", 0f, -6f);
		Placeholders.KeepEmpty(recapAdventurer.btRecapNext, "recap");
		screens.recapAdventurerPrefab = recapAdventurer;
		screens.statsPrefab = stats();
		screens.academyPrefab = academy();
		screens.bankView = template<Bank>("bank", VILLAGE_X, STOP_Y);
		button<buttonGameBack>(screens.bankView.transform, "btBack", 0f, 0f);
		button<ButtonBuyPremium>(screens.bankView.transform, "btNoAds", 3f, 3f);
		screens.fullAdView = template<FullAdView>("fullAdView", VILLAGE_X, END_Y);
		button<ButtonFullAdsNext>(screens.fullAdView.transform, "btNext", 0f, -6f);
		screens.tournamentView = tournament();
		screens.optionsPrefab = options().transform;
		screens.victoryPrefab = endScreen("victory", "Victory! Day 50 reached.");
		screens.gameoverPrefab = endScreen("gameover", "Game over");
		GameOverTournamentScreen gameOver = template<GameOverTournamentScreen>("gameoverTournament", VILLAGE_X, END_Y);
		gameOver.pennants = new SpriteRenderer[5];
		for (int i = 0; i < 5; i++)
		{
			gameOver.pennants[i] = part<SpriteRenderer>(gameOver.transform, "pennant" + i, -2.4f + 1.2f * i, 2f);
		}
		// Shown when the tournament's score is the league's new record.
		gameOver.newHighscore = part<TextMesh>(gameOver.transform, "newHighscore", 0f, -4.5f);
		gameOver.newHighscore.text = "New high score!";
		gameOver.victoryButton = button<Button>(gameOver.transform, "btContinue", 0f, -6f);
		gameOver.victoryButton.gameObject.AddComponent<buttonVictoryBack>();
		screens.gameoverTournamentPrefab = gameOver.transform;
	}

	// ---------------------------------------------------------------- scene roots

	private static GameObject camera(float x, float y)
	{
		GameObject cam = go("Main Camera", null, x, y);
		cam.transform.position = new Vector3(x, y, -10f);
		cam.tag = "MainCamera";
		Camera c = cam.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 8.75f;
		return cam;
	}

	// The heroes by id (index = npc id): 0 and 1 guards, 2..22 heroes (bosses as the hero table
	// says, 22 the god), 23 the adventurer.
	private static void session()
	{
		Session session = go("session").AddComponent<Session>();
		Placeholders.KeepEmpty(session, "currentPopupTuto");
		session.npcPrefabs = new Npc[24];
		for (int id = 0; id < 24; id++)
		{
			GameObject npc = GameObject.CreatePrefab("npc" + id);
			npc.AddComponent<SpriteRenderer>();
			// A customer stands taller than a slot: a weapon dropped on him is held 0.7 above the pointer.
			npc.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 2.4f);
			npc.AddComponent<Animator>();
			if (id == (int)Constants.NPC_ID.BOSS_DRAGON)
			{
				npc.AddComponent<BossDragon>();
			}
			if (id == (int)Constants.NPC_ID.ADVENTURER)
			{
				npc.AddComponent<Adventurer>();
			}
			Npc hero = npc.AddComponent<Npc>();
			hero.isHero = id >= 2 && id <= 22;
			// The dragon (20) is the day's boss for the session (Constants.isABoss), but his prefab
			// waits like a hero: Npc.decrementTurn breathes fire only on a running countdown, every
			// 20 turns, and a flagged boss has none.
			hero.isBoss = hero.isHero && Constants.isABoss(id) && id != (int)Constants.NPC_ID.BOSS_DRAGON;
			hero.isAdventurer = id == (int)Constants.NPC_ID.ADVENTURER;
			session.npcPrefabs[id] = hero;
		}
	}

	private static void village()
	{
		Village village = part<Village>(null, "village", VILLAGE_X, STOP_Y);
		Transform v = village.transform;
		village.btPlay = villageButton(v, "btPlay", "play", 0f, -1.5f);
		village.btAcademy = villageButton(v, "btAcademy", "academy", -2.4f, 1.5f);
		village.btShop = villageButton(v, "btShop", "shop", 2.4f, 1.5f);
		village.btQuest = villageButton(v, "btQuest", "quests", -2.4f, 3.5f);
		village.btTournament = villageButton(v, "btTournament", "tounrnament", 2.4f, 3.5f);
		village.bottomButtons = go("bottomButtons", v, 0f, -7.2f).transform;
		villageButton(village.bottomButtons, "btStats", "stats", -2.4f, 1.5f);
		villageButton(village.bottomButtons, "btBank", "bank", 2.4f, 1.5f);
		button<buttonOptions>(village.bottomButtons, "btOptions", -4f, 0f);
		button<buttonShowAchievements>(village.bottomButtons, "btAchievements", 4f, 0f);
		button<buttonAddGold>(v, "btAddGold", 4f, 5.2f);
		// Google Play: sign in (until signed in), then take in the cloud copy.
		button<buttonGooglePlay>(v, "btGooglePlay", -4f, 6.5f);
		button<buttonGoogleSave>(v, "btGoogleSave", -4f, 5.2f);

		// The thief's offer: one button per deal, accepted with the offer's btValidate.
		NpcTinySpecial thief = village.thief = button<NpcTinySpecial>(v, "thief", -3.5f, -2.5f);
		thief.myType = Constants.NPC_VILLAGE_SPECIAL.THIEF;
		PopupNpcSpecials offer = template<PopupNpcSpecials>("popupThief");
		ThiefChoose choose = offer.thiefChoose = part<ThiefChoose>(offer.transform, "thiefChoose");
		for (int i = 0; i < 3; i++)
		{
			button<buttonThiefChoose>(choose.transform, "btDeal" + i, -2f + 2f * i, -1f).myType = i;
		}
		closeButton(offer.transform);
		thief.popupNpcSpecialsPrefab = offer;
	}

	private static VillageButtonTitle villageButton(Transform parent, string name, string action, float x, float y)
	{
		VillageButtonTitle b = button<VillageButtonTitle>(parent, name, x, y);
		b.action = action;
		b.title = part<TextMesh>(b.transform, "title");
		b.title.text = action;   // the text key, localised in Start
		return b;
	}

	// ---------------------------------------------------------------- the board (day and tournament)

	private static Board board(Transform parent, bool pTournament)
	{
		Board b = part<Board>(parent, "board");
		b.gameObject.AddComponent<SpriteRenderer>();
		// Both boards lie at the origin: their slots are told apart by name.
		b.SlotPrefab = template<Slot>(pTournament ? "tournamentSlot" : "slot", 0f, 0f, true);
		b.swordPrefab = weapon<Sword>("sword");
		b.armorPrefab = weapon<Armor>("armor");
		b.axePrefab = weapon<Axe>("axe");
		b.clawPrefab = weapon<Claw>("claw");
		b.macePrefab = weapon<Mace>("mace");
		b.shieldPrefab = weapon<Shield>("shield");
		b.shieldBladePrefab = weapon<ShieldBlade>("shieldBlade");
		b.shovelPrefab = weapon<Shovel>("shovel");
		b.spearPrefab = weapon<Spear>("spear");
		b.stickPrefab = weapon<Stick>("stick");
		b.slotBurn = template<SpriteRenderer>("slotBurn");
		b.waterDrop = template<WaterDrop>("waterDrop", 0f, 0f, true);
		b.magicParticleSystem = template<ParticleSystem>("magicParticleSystem");
		b.useObjectParticles = template<ParticleSystem>("useObjectParticles");
		b.useSpellParticles = template<ParticleSystem>("useSpellParticles");
		b.usePotionParticles = template<ParticleSystem>("usePotionParticles");
		b.legendaryWeaponsParticle = new ParticleSystem[] { template<ParticleSystem>("legendaryWeaponParticle") };
		b.magicWeaponParticles = new ParticleSystem[4];
		for (int i = 0; i < 4; i++)
		{
			b.magicWeaponParticles[i] = template<ParticleSystem>("magicWeaponParticle" + i);
			b.magicWeaponParticles[i].gameObject.AddComponent<TransformSortingLayer>();
		}

		// The gun sits at the left border (displayAppearsAnim springs it there); the queue of five
		// minerals is read from where they stand once it has arrived.
		MineralGun gun = part<MineralGun>(b.transform, "mineralGun", -4.93f, 3.66f);
		gun.rotateGun = part<SpriteRenderer>(gun.transform, "rotateGun").transform;
		gun.bgGun = part<SpriteRenderer>(gun.transform, "bgGun").transform;
		b.mineralGun = gun;
		gun.mineralsQueue = new Mineral[5];
		for (int i = 0; i < 5; i++)
		{
			gun.mineralsQueue[i] = button<Mineral>(gun.transform, "queueMineral" + i, 0.8f + 0.7f * i, 0f);
		}
		// Anchor of the mould queue, under the grid (slots at y 2 down to -2.2).
		b.slotMolds = button<SlotMolds>(b.transform, "slotMolds", -2f, -3.9f);
		button<buttonGameBack>(b.transform, "btBack", 0f, 0f);
		if (pTournament)
		{
			Placeholders.KeepEmpty(b, "btInventory");
		}
		return b;
	}

	// A weapon template: Weapon and its type script (whose Awake reads the Weapon).
	private static T weapon<T>(string name) where T : Component
	{
		GameObject w = GameObject.CreatePrefab(name);
		w.AddComponent<SpriteRenderer>();
		w.AddComponent<BoxCollider2D>();
		w.AddComponent<Weapon>();
		return w.AddComponent<T>();
	}

	// ---------------------------------------------------------------- shop and popups

	private static Inventory inventory()
	{
		Inventory inv = template<Inventory>("inventory", SHOP_X, STOP_Y);
		Transform t = inv.transform;
		inv.merchant = button<Npc>(t, "merchant", -3.3f, 6.6f);
		inv.merchant.gameObject.AddComponent<Animator>();
		// Shop: 14 places in two rows of seven (place 0 is the first slot's own).
		inv.slotsMerchantPosition = new Transform[14];
		for (int i = 0; i < 14; i++)
		{
			inv.slotsMerchantPosition[i] = go("shopPlace" + i, t, -3.3f + 1.1f * (i % 7), 4.6f - 1.1f * (i / 7)).transform;
		}
		inv.firstSlotMerchant = button<SlotMerchant>(t, "shopSlot", -3.3f, 4.6f);
		TextMesh price = part<TextMesh>(inv.firstSlotMerchant.transform, "price", 0f, -0.45f);
		price.gameObject.AddComponent<IncrementalText>();
		inv.firstSlotMerchant.price = price;
		// The tabs (objects, boosters, weapons) are direct children: ButtonTab calls its parent.
		string[] tabs = { "tabObjects", "tabBoosters", "tabWeapons" };
		inv.buttons = new Button[3];
		for (int i = 0; i < 3; i++)
		{
			inv.buttons[i] = button<Button>(t, tabs[i], -2.2f + 2.2f * i, 2.4f);
			inv.buttons[i].gameObject.AddComponent<ButtonTab>().index = i;
		}
		// Inventory grid: 6 slots a row, 1.1 apart, from the first one.
		inv.firstSlotInventory = button<SlotInventory>(t, "inventorySlot", -2.75f, 1.2f);
		button<buttonInventoryBack>(t, "btShopBack", -4f, -7.3f);
		return inv;
	}

	// A customer's order bubble, with "No thanks" to send him away.
	private static PopupBubble bubble(string name)
	{
		PopupBubble bubble = template<PopupBubble>(name);
		button<buttonNoThanks>(bubble.transform, "btNoThanks", 0f, -1.5f).popup = bubble;
		return bubble;
	}

	private static void popups(Game game)
	{
		game.popupBubbleWeaponnPrefab = bubble("popupBubbleWeapon");
		game.popupBubbleGuard = bubble("popupBubbleGuard");
		PopupGoldAndGem gold = template<PopupGoldAndGem>("popupGold");
		closeButton(gold.transform);
		ButtonShareFacebook share = button<ButtonShareFacebook>(gold.transform, "btShareFacebook", 0f, -3.5f);
		share.check = checkMark(share.transform);
		game.popupGold = gold;
		PopupBet bet = template<PopupBet>("popupBet");
		closeButton(bet.transform);
		game.popupBetPrefab = bet;

		// Stake in steps of 100 on the popup's own amount.
		PopupBetInit betInit = template<PopupBetInit>("popupBetInit");
		betInit.betAmount = part<TextMesh>(betInit.transform, "betAmount", 0f, 0.5f).gameObject.AddComponent<IncrementalText>();
		int[] steps = { -100, 100 };
		string[] stepNames = { "btLess", "btMore" };
		for (int i = 0; i < 2; i++)
		{
			buttonAddBet add = button<buttonAddBet>(betInit.transform, stepNames[i], -1.5f + 3f * i, 0.5f);
			add.betAddQte = steps[i];
			add.betAmount = betInit.betAmount;
		}
		button<buttonCancelBet>(betInit.transform, "btCancel", -1.5f, -2.5f);
		game.popupBetInit = betInit;

		game.popupChooseLeague = chooseLeague();

		PopupWeapon weapon = template<PopupWeapon>("popupWeapon");
		Placeholders.KeepEmpty(weapon, "weapon", "weaponShadow");
		// The name's colour by quality (index 6: legendary), the magic's by magic type 1 to 4.
		weapon.weaponColorName = new Color[] { Color.white, Color.green, new Color(0.3f, 0.5f, 1f), new Color(0.7f, 0.3f, 1f), new Color(1f, 0.6f, 0f), Color.red, new Color(1f, 0.85f, 0f) };
		weapon.weaponMagicColor = new Color[] { Color.green, new Color(1f, 0.6f, 0f), new Color(0.3f, 0.5f, 1f), Color.white };
		button<buttonClosePopupWeapon>(weapon.transform, "btClose", 2.5f, 3.5f);
		// The screenshot of the weapon is the popup's size.
		Popup weaponFrame = weapon.gameObject.AddComponent<Popup>();
		weaponFrame.width = 6f;
		weaponFrame.height = 8f;
		button<buttonScreenFacebook>(weapon.transform, "btScreenFacebook", -1.5f, -3.5f);
		button<buttonChallengeWeaponFacebook>(weapon.transform, "btChallengeFacebook", 1.5f, -3.5f);
		game.popupWeaponPrefab = weapon;

		PopupItem item = template<PopupItem>("popupItem");
		item.btUse = button<buttonUseItem>(item.transform, "btUse", 0f, -2f);
		Placeholders.KeepEmpty(item.btUse, "mBtInventory");
		button<buttonClosePopupItem>(item.transform, "btClose", 2.5f, 3f);
		game.popupItemPrefab = item;

		PopupSkill skill = template<PopupSkill>("popupSkill");
		skill.gameObject.AddComponent<Popup>();
		Placeholders.KeepEmpty(skill, "skillView");
		skill.buttonBuy = button<buttonBuySkill>(skill.transform, "btBuy", 0f, -2.5f);
		skill.buttonBuy.gameObject.AddComponent<Button>();
		for (int level = 1; level <= 3; level++)
		{
			button<buttonChooseSkill>(skill.transform, "btLevel" + level, -2.4f + 1.2f * level, -1f).skillLevel = level;
		}
		closeButton(skill.transform);
		game.popupSkillPrefab = skill;

		PopupTutoEvent tutoEvent = template<PopupTutoEvent>("popupTutoEvent");
		tutoEvent.gameObject.AddComponent<Popup>();
		closeButton(tutoEvent.transform);
		game.popupTutoEventPrefab = tutoEvent;

		// The chest opens with a tap; then its Ok button closes the popup.
		PopupReward reward = template<PopupReward>("popupReward");
		reward.gameObject.AddComponent<Popup>();
		reward.buttonOk = button<Button>(reward.transform, "btOk", 0f, -3f);
		reward.buttonOk.gameObject.AddComponent<buttonClosePopup>();
		game.popupRewardPrefab = reward;

		Popup googlePlay = template<Popup>("popupGooglePlay");
		part<TextMesh>(googlePlay.transform, "title", 0f, 2f).text = "Sign in to Google Play to keep your forge in the cloud";
		button<buttonGoogleOk>(googlePlay.transform, "btOk", 0f, -2f);
		closeButton(googlePlay.transform);
		game.popupGooglePlayPrefab = googlePlay;
		Popup synchroDone = template<Popup>("popupGoogleSynchroDone");
		part<TextMesh>(synchroDone.transform, "title", 0f, 2f).text = "Your forge was brought back from the cloud. Start the game again.";
		button<buttonGoogleSynchroDone>(synchroDone.transform, "btOk", 0f, -2f);
		game.popupGoogleSynchroDonePrefab = synchroDone;
	}

	// The league chooser: one button per league (league = index), the participate buttons.
	private static Popup chooseLeague()
	{
		PopupTournamentChooseLeague choose = template<PopupTournamentChooseLeague>("popupChooseLeague");
		Transform t = choose.transform;
		// Not IRON: Start selects IRON and only then fills the texts.
		choose.currentLeague = Constants.LEAGUE_ID.GOLD;
		string[] leagues = { "btIron", "btGold", "btNetherium" };
		choose.btLeagues = new ButtonSelectLeague[3];
		for (int i = 0; i < 3; i++)
		{
			choose.btLeagues[i] = button<ButtonSelectLeague>(t, leagues[i], -2.5f + 2.5f * i, 3f);
			choose.btLeagues[i].league = (Constants.LEAGUE_ID)i;
		}
		choose.btParticipate = button<Button>(t, "btParticipate", 1.5f, -3.5f);
		choose.btParticipate.action = "validateTournament";
		choose.btFreeParticipate = button<Button>(t, "btFreeParticipate", -1.5f, -3.5f);
		choose.btFreeParticipate.action = "validateTournament";
		choose.btBuyGem = button<buttonAddGem>(t, "btBuyGem", 0f, -2f).gameObject;
		closeButton(t);
		return choose.gameObject.AddComponent<Popup>();
	}

	// ---------------------------------------------------------------- screens

	private static Recap recap()
	{
		Recap recap = template<Recap>("recap", 0f, END_Y);
		// Rows of finished heroes go down from this place; the first row is only a clone source.
		recap.firstNpcRecapViewPosition = go("npcRecapPlace", recap.transform, -2f, 3f).transform;
		recap.firstNpcRecapView = part<NpcRecapView>(recap.transform, "npcRecap", -2f, 3f);
		recap.firstNpcRecapView.gameObject.SetActive(false);
		recap.btRecapNext = button<buttonRecapNext>(recap.transform, "btNext", 0f, -6f);
		// Shown by the recap when the day's score is a new record.
		recap.newHighscore = part<TextMesh>(recap.transform, "newHighscore", 0f, -4.5f);
		recap.newHighscore.text = "New high score!";
		button<buttonFeedScoreToFacebook>(recap.transform, "btFeedFacebook", 3f, -6f);
		Placeholders.KeepEmpty(recap.btRecapNext, "recapAdventurer");
		return recap;
	}

	// Stats: three tabs over three menus (general, heroes, legendary weapons).
	private static Stats stats()
	{
		Stats stats = template<Stats>("stats", VILLAGE_X, STOP_Y);
		Transform t = stats.transform;
		HerosStatView heroes = part<HerosStatView>(t, "heroes");
		heroes.buttonNavPrec = button<buttonStatPagination>(heroes.transform, "btPrev", -3.5f, 0f);
		heroes.buttonNavPrec.direction = -1;
		heroes.buttonNavNext = button<buttonStatPagination>(heroes.transform, "btNext", 3.5f, 0f);
		heroes.buttonNavNext.direction = 1;
		// The counters and the league pennants belong to the general tab: they hide with it (the
		// player's gold stays over every tab).
		Transform general = go("general", t).transform;
		stats.weaponsForged = part<TextMesh>(general, "weaponsForged");
		stats.heroHappy = part<TextMesh>(general, "heroHappy");
		stats.mineralTotal = part<TextMesh>(general, "mineralTotal");
		stats.gemTotal = part<TextMesh>(general, "gemTotal");
		stats.saussagesTotal = part<TextMesh>(general, "saussagesTotal");
		stats.questTotal = part<TextMesh>(general, "questTotal");
		stats.adventurerQuestTotal = part<TextMesh>(general, "adventurerQuestTotal");
		stats.netheriumBonus = part<TextMesh>(general, "netheriumBonus");
		stats.collectSell = part<TextMesh>(general, "collectSell");
		stats.betWon = part<TextMesh>(general, "betWon");
		stats.highscore = part<TextMesh>(general, "highscore");
		stats.maxSessionReached = part<TextMesh>(general, "maxSessionReached");
		stats.catalogPercentage = part<TextMesh>(general, "catalogPercentage");
		stats.goldForBestWeapons = part<IncrementalText>(general, "goldForBestWeapons");
		part<TournamentPennant>(general, "pennants", 0f, -5f);
		stats.menu = new Transform[] { general, heroes.transform, part<LegendaryWeapons>(t, "legendary").transform };
		string[] tabs = { "tabGeneral", "tabHeroes", "tabLegendary" };
		stats.buttonTab = new buttonStatTabs[3];
		for (int i = 0; i < 3; i++)
		{
			stats.buttonTab[i] = button<buttonStatTabs>(t, tabs[i], -2.5f + 2.5f * i, 6.5f);
			stats.buttonTab[i].menuType = i;
		}
		button<buttonGameBack>(t, "btBack", 0f, 0f);
		return stats;
	}

	private static Academy academy()
	{
		Academy academy = template<Academy>("academy", VILLAGE_X, STOP_Y);
		// Master Korek's offer: a chest for gems.
		Popup korek = template<Popup>("popupKorek");
		Constants.CHEST_TYPE[] chests = { Constants.CHEST_TYPE.COMMON, Constants.CHEST_TYPE.BOSS };
		string[] names = { "btChest", "btGreatChest" };
		int[] gems = { 2, 5 };
		for (int i = 0; i < 2; i++)
		{
			buttonKorekBuyChest chest = button<buttonKorekBuyChest>(korek.transform, names[i], -1.5f + 3f * i, 0f);
			chest.typeChest = chests[i];
			chest.nbGem = gems[i];
		}
		closeButton(korek.transform);
		academy.popupKorekPrefab = korek;
		button<buttonGameBack>(academy.transform, "btBack", 0f, 0f);
		button<buttonAddGem>(academy.transform, "btAddGem", 3.5f, 0f);
		return academy;
	}

	// A GameView that is also the tournament: the tournament HUD (gameView, hidden until the
	// tournament starts) holding its own board, and the hero chooser (ids 2..21 from the first button).
	private static GameView tournament()
	{
		GameView view = template<GameView>("tournamentView", 0f, 0f);
		Transform t = view.transform;
		TournamentView tournament = view.gameObject.AddComponent<TournamentView>();
		Placeholders.KeepEmpty(tournament, "supportNpc");
		tournament.npcPosition = go("npcPosition", t, 0f, 5.5f).transform;
		tournament.gameView = go("tournamentHud", t);
		view.board = board(tournament.gameView.transform, true);
		tournament.buttonClearWeapon = button<Button>(tournament.gameView.transform, "btClearWeapon", 3.5f, -4f);
		tournament.buttonClearWeapon.gameObject.AddComponent<buttonClearWeapon>();
		// The hero's bonus fades in when he pays, then out: it starts unseen.
		tournament.bonusNpcMessage = part<IncrementalText>(t, "bonusNpcMessage");
		tournament.bonusNpcMessage.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f, 0f);

		TournamentSelectNpcView select = part<TournamentSelectNpcView>(t, "selectNpcView");
		tournament.selectNpcView = select.gameObject;
		buttonSelectNpcTournament first = button<buttonSelectNpcTournament>(select.transform, "heroButton", -2.5f, 5f);
		first.npcId = Constants.NPC_ID.HERO_2;
		first.satisfactionGauge = part<SpriteRenderer>(first.transform, "satisfactionGauge", 0f, -0.5f).transform;
		select.firstButtonSelectNpcTournament = first;
		select.btValidateNpc = button<Button>(select.transform, "btValidateNpc", 0f, -5f);
		select.btValidateNpc.gameObject.AddComponent<buttonValideTournamentNpc>();
		return view;
	}

	// Options: one button per action; the four settings are check boxes flipped by Options.
	private static Options options()
	{
		Options options = template<Options>("options", VILLAGE_X, STOP_Y);
		Transform t = options.transform;
		string[] actions = { "music", "sound", "battery", "cloudsave", "restore", "www", "twitter", "facebook", "facebook_connection", "restart_game", "team" };
		ButtonCheckBox[] boxes = new ButtonCheckBox[4];
		for (int i = 0; i < actions.Length; i++)
		{
			buttonOptions b = button<buttonOptions>(t, actions[i], i < 4 ? -2f : 2f, 5f - 1.3f * (i < 4 ? i : i - 4));
			b.action = actions[i];
			if (i < 4)
			{
				boxes[i] = b.gameObject.AddComponent<ButtonCheckBox>();
				boxes[i].checkMark = checkMark(b.transform);
			}
		}
		options.musicButton = boxes[0];
		options.soundButton = boxes[1];
		options.batteryButton = boxes[2];
		options.cloudsaveButton = boxes[3];
		options.creditPopup = template<Popup>("popupCredits");
		part<TextMesh>(options.creditPopup.transform, "title", 0f, 2f).text = "Credits";
		closeButton(options.creditPopup.transform);
		options.restartGamePopup = template<Popup>("popupRestartGame");
		part<TextMesh>(options.restartGamePopup.transform, "title", 0f, 2f).text = "Start a new run? Gold, gems and skills stay.";
		button<buttonRestartSession>(options.restartGamePopup.transform, "btRestart", 0f, -1.5f);
		closeButton(options.restartGamePopup.transform);
		button<buttonGameBack>(t, "btBack", 0f, 0f);
		return options;
	}

	// The end screens: their title, and the button that plays on or restarts.
	private static Transform endScreen(string name, string title)
	{
		GameObject screen = GameObject.CreatePrefab(name);
		screen.transform.position = new Vector3(VILLAGE_X, END_Y, 0f);
		part<TextMesh>(screen.transform, "title", 0f, 3f).text = title;
		button<buttonVictoryBack>(screen.transform, "btContinue", 0f, -6f);
		return screen.transform;
	}

	// ---------------------------------------------------------------- helpers

	private static GameObject go(string name, Transform parent = null, float x = 0f, float y = 0f)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
		{
			g.transform.parent = parent;
		}
		g.transform.localPosition = new Vector3(x, y, 0f);
		return g;
	}

	private static T part<T>(Transform parent, string name, float x = 0f, float y = 0f) where T : Component
	{
		return go(name, parent, x, y).AddComponent<T>();
	}

	// Something the player taps: its script with a picture and a collider.
	private static T button<T>(Transform parent, string name, float x, float y) where T : Component
	{
		GameObject g = go(name, parent, x, y);
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<BoxCollider2D>();
		return g.AddComponent<T>();
	}

	// A clone source kept out of the scene; a board piece (pPiece) gets a picture and a collider.
	private static T template<T>(string name, float x = 0f, float y = 0f, bool pPiece = false) where T : Component
	{
		GameObject g = GameObject.CreatePrefab(name);
		g.transform.position = new Vector3(x, y, 0f);
		if (pPiece)
		{
			g.AddComponent<SpriteRenderer>();
			g.AddComponent<BoxCollider2D>();
		}
		return g.AddComponent<T>();
	}

	// A check mark; its text stands for the picture, so the player's screen shows it while it is on.
	private static SpriteRenderer checkMark(Transform parent)
	{
		SpriteRenderer mark = part<SpriteRenderer>(parent, "checkMark", 0.6f, 0f);
		mark.gameObject.AddComponent<TextMesh>().text = "[x]";
		return mark;
	}

	private static void closeButton(Transform popup)
	{
		button<buttonClosePopup>(popup, "btClose", 2.5f, 3.5f);
	}

	private static Sprite[] sprites(int count)
	{
		Sprite[] all = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			all[i] = new Sprite();
		}
		return all;
	}
}
