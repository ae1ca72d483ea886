using UnityEngine;

/// <summary>
/// The academy screen: the eight skills (SkillView, two columns, bought with skill gems), the
/// skill gems left, the reset of every skill against gold (the gems come back), and master Korek
/// who sells a chest against gems once a day from LEVEL_FOR_UNLOCK_KOREK.
/// A skill of the first row is always open; each other one opens with the first level of the
/// skill above it.
/// </summary>
public class Academy : MonoBehaviour
{
	private const short NB_SKILLS = 8;
	private const short NB_COLUMNS = 2;
	// Gold asked to reset, per skill level owned.
	private const int REINIT_PRICE_PER_LEVEL = 200;

	public Sprite[] iconSprites;
	public SkillView skillViewPrefab;
	public TextMesh gemValue;
	public buttonReinitSkill btReinit;
	public buttonMasterKorek btMasterKorek;
	public Popup popupKorekPrefab;

	private SkillView[] skillViews;
	private bool[] unlocked;
	private Popup popupKorek;

	public void init()
	{
		transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);

		skillViews = new SkillView[NB_SKILLS];
		unlocked = new bool[NB_SKILLS];
		for (short i = 0; i < NB_SKILLS; i++)
		{
			SkillView skillView = Instantiate(skillViewPrefab);
			// Direct children: buttonBuySkill finds the academy as the parent of the skill view.
			skillView.transform.parent = transform;
			skillView.transform.localPosition = new Vector3(-1.3f + (i % NB_COLUMNS) * 2.6f, 3f - (i / NB_COLUMNS) * 1.8f, 0f);
			skillViews[i] = skillView;
			skillView.init(i, this);
			unlocked[i] = isSkillUnlocked(i);
			displayLock(skillView, unlocked[i]);
		}

		btMasterKorek.gameObject.SetActive(Blacksmith.Instance.getLevel() >= TutorialManager.LEVEL_FOR_UNLOCK_KOREK);
		updateText();
	}

	private bool isSkillUnlocked(short pSkillId)
	{
		return pSkillId < NB_COLUMNS || Blacksmith.Instance.getSkillLevel((short)(pSkillId - NB_COLUMNS)) >= 1;
	}

	// A locked skill shows its closed lock and cannot be opened.
	private void displayLock(SkillView pSkillView, bool pUnlocked)
	{
		pSkillView.lockClosed.gameObject.SetActive(!pUnlocked);
		Collider2D collider = pSkillView.GetComponent<Collider2D>();
		if (collider != null)
		{
			collider.enabled = pUnlocked;
		}
	}

	/// <summary>
	/// Gems left and reset price. Called by each SkillView as its level is set, even while the
	/// academy is still building them, so it reads the levels from Blacksmith.
	/// </summary>
	public void updateText()
	{
		updateSkillGem();

		int nbLevels = 0;
		for (short i = 0; i < NB_SKILLS; i++)
		{
			nbLevels += Blacksmith.Instance.getSkillLevel(i);
		}
		btReinit.priceLabel.text = (nbLevels * REINIT_PRICE_PER_LEVEL).ToString();
		btReinit.gameObject.SetActive(nbLevels > 0);
	}

	public void updateSkillGem()
	{
		gemValue.text = Blacksmith.Instance.getSkillGemNumber().ToString();
	}

	/// <summary>
	/// After a purchase: the skills it opens lose their lock (the open lock pops and goes).
	/// </summary>
	public void unlocksSkills()
	{
		for (short i = 0; i < NB_SKILLS; i++)
		{
			bool nowUnlocked = isSkillUnlocked(i);
			if (nowUnlocked && !unlocked[i])
			{
				SkillView skillView = skillViews[i];
				skillView.lockClosed.sprite = skillView.lockOpenSprite;
				Collider2D collider = skillView.GetComponent<Collider2D>();
				if (collider != null)
				{
					collider.enabled = true;
				}
				iTween.PunchScale(skillView.lockClosed.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.5f));
				iTween.ScaleTo(skillView.lockClosed.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "delay", 0.8f));
				Camera.main.GetComponent<Game>().playSoundDelay(SoundManager.SOUND_ID.SPAWN, 0.3f);
			}
			else if (!nowUnlocked && unlocked[i])
			{
				displayLock(skillViews[i], false);
			}
			unlocked[i] = nowUnlocked;
		}
		updateText();
	}

	/// <summary>
	/// Reset (paid by buttonReinitSkill): every skill back to 0, the gems spent on them come back,
	/// and the skills' effects follow (magic slots, lives). Then saved.
	/// </summary>
	public void reinitAll()
	{
		Game game = Camera.main.GetComponent<Game>();
		bool hadLifeSkill = Blacksmith.Instance.getSkillLevel(5) > 0;
		bool hadMagicSkill = Blacksmith.Instance.getSkillLevel(2) > 0;

		short refund = 0;
		for (short i = 0; i < NB_SKILLS; i++)
		{
			refund += skillViews[i].reinit();
		}
		Blacksmith.Instance.setSkillGemNumber((short)(Blacksmith.Instance.getSkillGemNumber() + refund));

		if (hadMagicSkill)
		{
			game.getGameView().board.reinitMagicSlot();
		}
		if (hadLifeSkill)
		{
			game.updateLife();
		}

		unlocksSkills();
		game.updateGemOnAcademy();
		game.playSound(SoundManager.SOUND_ID.USE_STONE);
		game.saveGame();
	}

	/// <summary>
	/// Opens (true) or closes (false) master Korek's chest offer. Once a chest is bought the
	/// offer waits for the next day: its buy buttons are gone.
	/// </summary>
	public void displayPopupKorek(bool pDisplay)
	{
		Game game = Camera.main.GetComponent<Game>();
		if (pDisplay)
		{
			if (game.currentPopup == null)
			{
				popupKorek = (Popup)Instantiate(popupKorekPrefab, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -5f), Quaternion.identity);
				foreach (buttonKorekBuyChest button in popupKorek.GetComponentsInChildren<buttonKorekBuyChest>())
				{
					button.gameObject.SetActive(!Blacksmith.Instance.HasBoughtKorekChest);
				}
				game.currentPopup = popupKorek.transform;
				iTween.ScaleFrom(popupKorek.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easeType", "easeOutBack"));
				game.displayBlackTransparentBG();
			}
		}
		else if (popupKorek != null && game.currentPopup == popupKorek.transform)
		{
			popupKorek.close();
		}
	}
}
