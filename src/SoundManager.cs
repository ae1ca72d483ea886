using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Music and sound effects of the game (one in the scene, found by Game.Awake). There is no audio
/// device here: the manager keeps what it plays, the current music and the last sounds, and plays
/// nothing while music or sound is switched off in the player settings.
/// </summary>
public class SoundManager : MonoBehaviour
{
	// The mineral merge sounds must stay at 18..21: Board plays (SOUND_ID)(18 + nature - 1).
	public enum SOUND_ID
	{
		BUTTON_DOWN = 0,
		BUTTON_STAT_TAB = 1,
		BUY_SELL = 2,
		CLOSE_CHEST = 3,
		COOL_DOWN = 4,
		CREATE_GEM = 5,
		CREATE_PIECE = 6,
		CREATE_WEAPON = 7,
		DRAGON_FIRE = 8,
		DRINK_POTION = 9,
		EAT_SAUSAGE = 10,
		EPIC_QUEST = 11,
		FREEZE = 12,
		GAME_OVER = 13,
		GIVE_BONUS = 14,
		LAUNCH_HEAVY_MINERAL = 15,
		LAUNCH_MINERAL = 16,
		LEGENDARY_MESSAGE = 17,
		MINERAL_COMBO_0 = 18,
		MINERAL_COMBO_1 = 19,
		MINERAL_COMBO_2 = 20,
		MINERAL_COMBO_3 = 21,
		LEVEL_COMPLETE = 22,
		LOAD_HEAVY_MINERAL = 23,
		MERGE_PIECES = 24,
		MOLD_GOBACK = 25,
		NOTIFICATION = 26,
		NPC_LEAVE_BAD = 27,
		OPEN_CHEST = 28,
		OPEN_DOOR = 29,
		OVER_EXPECTATION = 30,
		POPUP_OBJECTS = 31,
		POPUP_REWARD = 32,
		SELL_FAIL = 33,
		SELL_SUCCESS = 34,
		SPAWN = 35,
		SPELL_CAST = 36,
		SUPER_FAST = 37,
		UNFREEZE = 38,
		USE_STONE = 39,
		WATER_DROP = 40,
		WEAPON_LEGENDARY = 41
	}

	public enum MUSIC_ID
	{
		NONE,
		MENU,
		GAME,
		BOSS
	}

	// How many played sounds are remembered, oldest first.
	private const int NB_LAST_SOUNDS = 20;

	private MUSIC_ID currentMusic = MUSIC_ID.NONE;
	private bool musicPaused;
	private List<SOUND_ID> lastSounds = new List<SOUND_ID>();
	private List<float> lastPitches = new List<float>();

	/// <summary>
	/// Music chosen by the game (menu, day or boss), kept even while music is switched off so it
	/// starts again when switched back on.
	/// </summary>
	public MUSIC_ID CurrentMusic
	{
		get { return currentMusic; }
	}

	/// <summary>
	/// True while a music is chosen, not paused, and music is on.
	/// </summary>
	public bool IsMusicPlaying
	{
		get { return currentMusic != MUSIC_ID.NONE && !musicPaused && isMusicActive(); }
	}

	/// <summary>
	/// Sounds played so far (the last NB_LAST_SOUNDS), oldest first; sounds asked for while sound
	/// is off are not played, so they are not listed.
	/// </summary>
	public List<SOUND_ID> LastSounds
	{
		get { return new List<SOUND_ID>(lastSounds); }
	}

	/// <summary>
	/// Pitch of each sound of LastSounds, same order.
	/// </summary>
	public List<float> LastPitches
	{
		get { return new List<float>(lastPitches); }
	}

	public void playMenuMusic()
	{
		playMusic(MUSIC_ID.MENU);
	}

	public void playGameMusic()
	{
		playMusic(MUSIC_ID.GAME);
	}

	public void playBossMusic()
	{
		playMusic(MUSIC_ID.BOSS);
	}

	// Choosing a music also ends a pause, as a new track starts.
	private void playMusic(MUSIC_ID pMusic)
	{
		currentMusic = pMusic;
		musicPaused = false;
	}

	public void pauseMusic()
	{
		musicPaused = true;
	}

	public void resumeMusic()
	{
		musicPaused = false;
	}

	public void playSound(SOUND_ID pSound, float pPitch)
	{
		if (!isSoundActive())
		{
			return;
		}
		lastSounds.Add(pSound);
		lastPitches.Add(pPitch);
		if (lastSounds.Count > NB_LAST_SOUNDS)
		{
			lastSounds.RemoveAt(0);
			lastPitches.RemoveAt(0);
		}
	}

	public void playSoundDelay(SOUND_ID pSound, float pDelay)
	{
		playSoundDelay(pSound, pDelay, 1f);
	}

	/// <summary>
	/// The sound setting is read when the delay is over, so a sound switched off meanwhile is not
	/// played.
	/// </summary>
	public void playSoundDelay(SOUND_ID pSound, float pDelay, float pPitch)
	{
		if (pDelay <= 0f)
		{
			playSound(pSound, pPitch);
		}
		else
		{
			StartCoroutine(waitAndPlaySound(pSound, pDelay, pPitch));
		}
	}

	private IEnumerator waitAndPlaySound(SOUND_ID pSound, float pDelay, float pPitch)
	{
		yield return new WaitForSeconds(pDelay);
		playSound(pSound, pPitch);
	}

	public bool isMusicActive()
	{
		return PlayerInfo.Instance.isMusicOn();
	}

	public bool isSoundActive()
	{
		return PlayerInfo.Instance.isSoundOn();
	}

	public void setMusicActive(bool pActive)
	{
		PlayerInfo.Instance.setMusicOn(pActive);
	}

	public void setSoundActive(bool pActive)
	{
		PlayerInfo.Instance.setSoundOn(pActive);
	}
}
