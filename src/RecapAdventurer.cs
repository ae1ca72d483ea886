using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shown before the day's recap when the adventurer (npc 23) came. It judges his quest: the
/// weapon sold to him must reach, in the stat he asked for, the value of the current adventurer
/// quest level. A success raises that level and lets the recap give the adventurer's chest.
/// </summary>
public class RecapAdventurer : MonoBehaviour
{
	public TextMesh questLevel;
	public TextMesh statName;
	public TextMesh wantedValue;
	public TextMesh weaponValue;
	public SpriteRenderer successIcon;
	public SpriteRenderer failIcon;
	public Transform weaponPosition;
	public buttonRecapNext btRecapNext;

	private Session session;
	private bool isOver;

	void Awake()
	{
		// This next button is the adventurer recap's, not a regular recap's.
		btRecapNext.recapAdventurer = this;
		btRecapNext.recap = null;
		successIcon.gameObject.SetActive(false);
		failIcon.gameObject.SetActive(false);
		btRecapNext.gameObject.SetActive(false);
	}

	public void init(Session pSession)
	{
		session = pSession;
		Game game = Camera.main.GetComponent<Game>();

		short stat = pSession.getLastWeaponCaracAdventurer();
		int level = Blacksmith.Instance.getAdventurerQuestLevel();
		int wanted = AdventurerQuestsPatternDataBase.Instance.getWantedStatValue(level, stat);

		// The finished list holds, for the adventurer, the asked stat of the weapon he got (0 when
		// he left with none). The last weapon sold stays from an older day when none was sold today.
		int value = 0;
		Dictionary<short, short> finishNpc = pSession.getListOfFinishNpc();
		short adventurerId = (short)Constants.NPC_ID.ADVENTURER;
		if (finishNpc.ContainsKey(adventurerId))
		{
			value = finishNpc[adventurerId];
		}
		bool questDone = value > 0 && value >= wanted;

		pSession.AdventurerQuestDone = questDone;
		if (questDone)
		{
			Blacksmith.Instance.incrementeAdventurerQuestLevel();
		}

		questLevel.text = LanguageManager.Instance.getString("level") + " " + level;
		statName.text = Weapon.getWeaponStatName(stat);
		wantedValue.text = wanted.ToString();
		weaponValue.text = value.ToString();

		if (value > 0 && pSession.getLastWeaponSell() != null)
		{
			Weapon weapon = Weapon.createWeapon(pSession.getLastWeaponSell());
			weapon.displayInPopup();
			weapon.transform.parent = weaponPosition;
			weapon.transform.localPosition = Vector3.zero;
		}

		StartCoroutine(displayResult(questDone, game));
	}

	private IEnumerator displayResult(bool pQuestDone, Game pGame)
	{
		yield return new WaitForSeconds(1f);
		if (pQuestDone)
		{
			successIcon.gameObject.SetActive(true);
			iTween.ScaleFrom(successIcon.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easeType", "easeOutBack"));
			pGame.playSound(SoundManager.SOUND_ID.LEVEL_COMPLETE);
		}
		else
		{
			failIcon.gameObject.SetActive(true);
			iTween.ScaleFrom(failIcon.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easeType", "easeOutBack"));
			pGame.playSound(SoundManager.SOUND_ID.SELL_FAIL);
		}
		yield return new WaitForSeconds(1f);
		btRecapNext.gameObject.SetActive(true);
	}

	/// <summary>
	/// Next: the regular recap of the day follows (once).
	/// </summary>
	public void setIsOver()
	{
		if (!isOver)
		{
			isOver = true;
			Camera.main.GetComponent<Game>().hideRecapAdventurer(session);
		}
	}
}
