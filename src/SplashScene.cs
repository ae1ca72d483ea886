using UnityEngine;

/// <summary>
/// Splash screen (on its camera): reads the local save, then opens the game scene. A player who
/// signed in to Google Play before is signed in again, and with cloud save on the cloud copy is
/// checked first (PlayerInfo.setDataFromCloud shows the ok / bad mark and opens the game).
/// </summary>
public class SplashScene : MonoBehaviour
{
	public SpriteRenderer cloudCheckOk;
	public SpriteRenderer cloudCheckBad;

	void Awake()
	{
		cloudCheckOk.gameObject.SetActive(false);
		cloudCheckBad.gameObject.SetActive(false);
	}

	void Start()
	{
		PlayerInfo.Instance.initData();

		if (PlayerInfo.Instance.canUseSocial() && PlayerInfo.Instance.IsCloudSaveActive())
		{
			if (Social.localUser.authenticated)
			{
				PlayerInfo.Instance.getCloudData();
			}
			else
			{
				Social.localUser.Authenticate((bool success) => {
					if (success)
					{
						PlayerInfo.Instance.getCloudData();
					}
					else
					{
						Application.LoadLevel("GameScene");
					}
				});
			}
		}
		else
		{
			Application.LoadLevel("GameScene");
		}
	}
}
