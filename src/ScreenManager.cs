/*
 * Drives one full-screen sprite used as a fade, dimming or flash overlay, and instantiates menu
 * screens from prefabs while remembering the latest one. Each display method stretches the sprite
 * over the camera view, sets its colour and sorting order, fades it with iTween and, for timed
 * effects, schedules a hide by method name through Invoke. Every hide path ends in desactiveBG,
 * which restores the sorting order captured in Awake and disables the sprite. The screen methods
 * overwrite currentScreen, so hideCurrentScreen only destroys the most recent instance.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour {

	public Recap recapPrefab;
	public RecapAdventurer recapAdventurerPrefab;
	public Stats statsPrefab;
	public Academy academyPrefab;
	public FullAdView fullAdView;
	public Bank bankView;
	public GameView tournamentView;
	public Transform optionsPrefab;
	public Transform victoryPrefab;
	public Transform gameoverPrefab;
	public Transform gameoverTournamentPrefab;
	private Transform currentScreen;


	public SpriteRenderer oneXoneSprite;

	/// <summary>
	/// Sorting order set on the sprite in the scene, read in Awake before any display call can
	/// change it, and restored by desactiveBG and the semi-transparent background.
	/// </summary>
	private int defaultBGOrder;

	void Awake(){
		defaultBGOrder = oneXoneSprite.sortingOrder;
	}

	// Use this for initialization
	void Start () {
		// Parenting to the main camera means the local positions set by the display methods are
		// taken relative to the camera; the following hideBG disables the sprite after 0.3
		// seconds.
		oneXoneSprite.transform.parent = Camera.main.transform;

		hideBG();
	}

	public void displayBlackFade(float pDuration, float speed){
		oneXoneSprite.transform.setXYScale(TuesdayCamera.getScreenWidth()*100,TuesdayCamera.getScreenHeight()*100);
		oneXoneSprite.transform.setXYLocalPositions(TuesdayCamera.getXLeftBorder(),TuesdayCamera.getYTopBorder());
		oneXoneSprite.color = new Color(0,0,0,1);
		iTween.FadeTo(oneXoneSprite.gameObject, iTween.Hash ("alpha",1f,"time", speed, "delay", 0.001f));

		// Order 10 stays in place until desactiveBG resets it to defaultBGOrder.
		oneXoneSprite.sortingOrder = 10;
		oneXoneSprite.gameObject.SetActive(true);
		// With pDuration 2, hideBG runs at 2.3 s, fades over 0.3 s and disables the sprite at 2.6
		// s.
		Invoke("hideBG", 0.3f + pDuration);
	}

	/// <summary>
	/// Unlike the black fade, the colour appears at once without a fade-in; with pDuration 1 the
	/// long fade starts at 2.5 s and the sprite is disabled at 6.5 s.
	/// </summary>
	public void displayColorFade(float pDuration,float speed,Color pColor){
		oneXoneSprite.transform.setXYScale(TuesdayCamera.getScreenWidth()*100,TuesdayCamera.getScreenHeight()*100);
		oneXoneSprite.transform.setXYLocalPositions(TuesdayCamera.getXLeftBorder(),TuesdayCamera.getYTopBorder());
		oneXoneSprite.color = pColor;

		oneXoneSprite.sortingOrder = 10;
		oneXoneSprite.gameObject.SetActive(true);
		Invoke("hideBGLongDuration", 1.5f + pDuration);
	}

	public void displayBlackFade(float pDuration){
		displayBlackFade(pDuration, 0.3f);
	}
	public void hideBGLongDuration(){
		iTween.FadeTo(oneXoneSprite.gameObject, iTween.Hash ("alpha",0f,"time", 4f));
		Invoke("desactiveBG", 4);
	}

	public void hideBG(){
		hideBG(0.3f);
	}
	/// <summary>
	/// The deactivation delay equals the fade time, so the sprite is disabled as the fade ends.
	/// </summary>
	public void hideBG(float pDuration){
		iTween.FadeTo(oneXoneSprite.gameObject, iTween.Hash ("alpha",0f,"time", pDuration));
		Invoke("desactiveBG", pDuration);
	}
	/// <summary>
	/// Deactivation waits for delay plus duration, for example 0.5 and 0.3 give 0.8 s.
	/// </summary>
	public void hideBG(float pDuration, float pDelay){
		iTween.FadeTo(oneXoneSprite.gameObject, iTween.Hash ("alpha",0f,"time", pDuration,"delay", pDelay));
		Invoke("desactiveBG", pDuration+pDelay);
	}

	private void desactiveBG(){
		oneXoneSprite.sortingOrder = defaultBGOrder;
		// Stopping iTween ends any fade still running on the sprite before it is disabled.
		iTween.Stop(oneXoneSprite.gameObject);
		oneXoneSprite.gameObject.SetActive(false);
	}

	/**
	 * Pour la vue de jeu
	 */
	public void displayBlackTransparentBG(){
		// No hide is scheduled, so this dimmed background stays until a hideBG call, and it keeps
		// the default sorting order.
		oneXoneSprite.transform.setXYScale(TuesdayCamera.getScreenWidth()*100,TuesdayCamera.getScreenHeight()*100);
		oneXoneSprite.transform.setXYLocalPositions(TuesdayCamera.getXLeftBorder(),TuesdayCamera.getYTopBorder());
		oneXoneSprite.sortingOrder = defaultBGOrder;
		oneXoneSprite.color = new Color(0,0,0,0.7f);
		iTween.FadeTo(oneXoneSprite.gameObject, iTween.Hash ("alpha",1f,"time", 0.3f));
		oneXoneSprite.gameObject.SetActive(true);
	}
	public void displayWhiteFlashTransparentBG(){
		// Order 50 puts the flash above the fade order; hideBG is invoked after 0.5 s, so the
		// flash lasts about 0.8 s.
		oneXoneSprite.sortingOrder = 50;
		oneXoneSprite.transform.setXYScale(TuesdayCamera.getScreenWidth()*100,TuesdayCamera.getScreenHeight()*100);
		oneXoneSprite.transform.setXYLocalPositions(TuesdayCamera.getXLeftBorder(),TuesdayCamera.getYTopBorder());
		oneXoneSprite.color = new Color(1,1,1,0.8f);
		iTween.FadeTo(oneXoneSprite.gameObject, iTween.Hash ("alpha",1f,"time", 0.05f));
		oneXoneSprite.gameObject.SetActive(true);
		Invoke("hideBG", 0.5f);
	}

	public void displayFullAdView(){
		// Each screen method instantiates a new copy and records it; an earlier screen is not
		// destroyed here.
		FullAdView adView = Instantiate(fullAdView);
		currentScreen = adView.transform;
	}
	public void displayBank(){
		Bank bankView = Instantiate(this.bankView);
		currentScreen = bankView.transform;
	}
	public GameView displayTournament(){
		GameView tournamentView = Instantiate(this.tournamentView);
		currentScreen = tournamentView.transform;
		return tournamentView;
	}
	public void displayOptions(){
		Transform optionsPrefab= Instantiate(this.optionsPrefab);
		currentScreen = optionsPrefab.transform;
	}
	public void displayVictory(){
		Transform victoryPrefab= Instantiate(this.victoryPrefab);
		currentScreen = victoryPrefab.transform;
	}
	public void displayGameOver(){
		Transform gameoverPrefab= Instantiate(this.gameoverPrefab);
		currentScreen = gameoverPrefab.transform;
	}
	public void displayGameOverTournament(){
		Transform gameoverTournamentPrefab = Instantiate(this.gameoverTournamentPrefab);
		currentScreen = gameoverTournamentPrefab.transform;
	}
	public void displayRecap(Session pSession){
		// The adventurer recap is chosen when the session's finished-NPC map holds the adventurer
		// id, and it also switches to boss music instead of menu music.
		if(pSession.getListOfFinishNpc().ContainsKey((short)Constants.NPC_ID.ADVENTURER)){ //Dernier adventurer finit !
			displayRecapAdventurer(pSession);
		}else{
			displayRegularRecap(pSession);
		}
	}
	public void displayRegularRecap(Session pSession){
		Recap recapView = Instantiate(recapPrefab);
		recapView.init(pSession);
		currentScreen = recapView.transform;
		Camera.main.GetComponent<Game>().musicManager.playMenuMusic();
	}
	public void displayRecapAdventurer(Session pSession){
		RecapAdventurer recapView = Instantiate(recapAdventurerPrefab);
		recapView.init(pSession);
		currentScreen = recapView.transform;
		Camera.main.GetComponent<Game>().musicManager.playBossMusic();
	}
	public void displayStats(){
		Stats statsView = Instantiate(statsPrefab);
		currentScreen = statsView.transform;
	}
	public void displayAcademy(){
		Academy academyPrefab = Instantiate(this.academyPrefab);
		currentScreen = academyPrefab.transform;
		// init runs after currentScreen is set on the new instance.
		academyPrefab.init();
	}
	public Transform getCurrentScreen(){
		return currentScreen;
	}

	public void hideCurrentScreen(){
		if(currentScreen != null){
			// Destroy is deferred to the end of the frame and currentScreen is not cleared;
			// afterwards Unity's null check reports the destroyed object as null, so
			// isVillageDisplayed returns true.
			Destroy(currentScreen.gameObject);
		}
	}
	public bool isVillageDisplayed(){
		// No recorded screen counts as the village being shown.
		return currentScreen == null || currentScreen.GetComponent<Village>() != null;
	}
}
