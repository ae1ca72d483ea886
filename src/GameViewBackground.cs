using UnityEngine;

/// <summary>
/// Sky above the board (GameView.bgTop): the season's background, its weather, the sun by day and
/// the moon by night. The customers walk in it (Session parents them here). The colour tables are
/// indexed by season - 1 (1 spring .. 4 winter).
/// </summary>
public class GameViewBackground : MonoBehaviour
{
	public SpriteRenderer sun;
	public SpriteRenderer moon;

	// Background picture of each season (index season - 1).
	public Sprite[] seasonSprites;
	// Weather of the rain season (3) and of the cold season (4), shown on weather days.
	public ParticleSystem rain;
	public ParticleSystem snow;

	// Camera background by day and by night.
	public Color[] colorSeasons = new Color[] {
		new Color(0.55f, 0.82f, 0.95f),
		new Color(0.40f, 0.75f, 1.00f),
		new Color(0.85f, 0.70f, 0.50f),
		new Color(0.80f, 0.88f, 0.95f)
	};
	public Color[] colorSeasonsNight = new Color[] {
		new Color(0.10f, 0.12f, 0.30f),
		new Color(0.08f, 0.10f, 0.28f),
		new Color(0.15f, 0.10f, 0.25f),
		new Color(0.12f, 0.14f, 0.30f)
	};
	// Tint of the customers and of the village background at night.
	public Color[] colorHeroNight = new Color[] {
		new Color(0.55f, 0.60f, 0.85f),
		new Color(0.60f, 0.62f, 0.88f),
		new Color(0.60f, 0.55f, 0.80f),
		new Color(0.65f, 0.70f, 0.90f)
	};
	public Color[] colorBGNight = new Color[] {
		new Color(0.35f, 0.38f, 0.65f),
		new Color(0.38f, 0.40f, 0.68f),
		new Color(0.40f, 0.35f, 0.60f),
		new Color(0.45f, 0.48f, 0.70f)
	};

	private bool isDay = true;
	private bool sunAndMoonShown = true;
	private short seasonId = 1;
	private bool weatherEffect;

	public bool getIsDay()
	{
		return isDay;
	}

	/// <summary>
	/// Day or night. pId is the season (Session) or the coming day (Game.hideRecap); the sky only
	/// needs to know whether it is day. The background darkens at night with the season's colour.
	/// </summary>
	public void setDay(bool pIsDay, short pId)
	{
		bool changed = (isDay != pIsDay);
		isDay = pIsDay;

		SpriteRenderer background = GetComponent<SpriteRenderer>();
		if (background != null)
		{
			background.color = isDay ? Color.white : colorBGNight[seasonId - 1];
		}

		if (sunAndMoonShown)
		{
			displaySunAndMoon(changed);
		}
	}

	/// <summary>
	/// Shows the season's background and, on a weather day, the rain (season 3) or the snow
	/// (season 4).
	/// </summary>
	public void setSeason(short pSeasonId, bool pWeatherEffect)
	{
		seasonId = (short)Mathf.Clamp(pSeasonId, 1, 4);
		weatherEffect = pWeatherEffect;

		SpriteRenderer background = GetComponent<SpriteRenderer>();
		if (background != null && seasonSprites != null && seasonSprites.Length >= seasonId)
		{
			background.sprite = seasonSprites[seasonId - 1];
		}

		if (rain != null)
		{
			rain.gameObject.SetActive(weatherEffect && seasonId == 3);
			if (weatherEffect && seasonId == 3)
			{
				rain.Play();
			}
		}
		if (snow != null)
		{
			snow.gameObject.SetActive(weatherEffect && seasonId == 4);
			if (weatherEffect && seasonId == 4)
			{
				snow.Play();
			}
		}
	}

	/// <summary>
	/// Shows the sun by day (hidden behind the clouds on a rainy day of season 3) or the moon by
	/// night.
	/// </summary>
	public void mustShowSunAndMoon(short pSeasonId)
	{
		seasonId = (short)Mathf.Clamp(pSeasonId, 1, 4);
		sunAndMoonShown = true;
		displaySunAndMoon(true);
	}

	public void hideSunAndMoon()
	{
		sunAndMoonShown = false;
		iTween.Stop(sun.gameObject);
		iTween.Stop(moon.gameObject);
		sun.gameObject.SetActive(false);
		moon.gameObject.SetActive(false);
	}

	// The star that appears rises from 1 unit lower.
	private void displaySunAndMoon(bool pAnimate)
	{
		bool showSun = isDay && !(weatherEffect && seasonId == 3);
		bool showMoon = !isDay;

		if (showSun && pAnimate && !sun.gameObject.activeSelf)
		{
			sun.gameObject.SetActive(true);
			iTween.MoveFrom(sun.gameObject, iTween.Hash("y", sun.transform.position.y - 1f, "time", 1f, "easeType", "easeOutQuad"));
		}
		if (showMoon && pAnimate && !moon.gameObject.activeSelf)
		{
			moon.gameObject.SetActive(true);
			iTween.MoveFrom(moon.gameObject, iTween.Hash("y", moon.transform.position.y - 1f, "time", 1f, "easeType", "easeOutQuad"));
		}
		sun.gameObject.SetActive(showSun);
		moon.gameObject.SetActive(showMoon);
	}
}
