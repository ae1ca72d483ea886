using UnityEngine;
using System.Text;
using GooglePlayGames;

/// <summary>
/// Cloud copy of the save on Google Play saved games: the whole save (PlayerInfo.getStringSaveData)
/// in one named saved game. Loading hands the cloud bytes to PlayerInfo.setDataFromCloud, which
/// keeps whichever save is further on. The one instance is made on first use if the scene has
/// none.
/// </summary>
public class GoogleSave : MonoBehaviour
{
	// Saved games answer with a slot; the save lives in one.
	private const int SAVE_SLOT = 0;

	private static GoogleSave sInstance;

	public string mAutoSaveName = "blacksmith_autosave";

	public static GoogleSave instance
	{
		get
		{
			if (sInstance == null)
			{
				GameObject saveObject = new GameObject("GoogleSave");
				sInstance = saveObject.AddComponent<GoogleSave>();
			}
			return sInstance;
		}
	}

	void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this;
		}
	}

	/// <summary>
	/// Uploads the save under pName when cloud save is on, there is a game to save and no cloud
	/// copy is being taken in; the cloud icon shows once it is written.
	/// </summary>
	public void SaveToCloud(string pName)
	{
		if (!PlayerInfo.Instance.IsCloudSaveActive() || PlayerInfo.Instance.isDuringCloudSync())
		{
			return;
		}
		string saveData = PlayerInfo.Instance.getStringSaveData();
		if (saveData == null)
		{
			return;
		}
		byte[] bytes = Encoding.ASCII.GetBytes(saveData);
		SavedGames.Open(pName, (bool opened, SavedGame save) => {
			if (opened)
			{
				SavedGames.Commit(save, bytes, (bool committed) => {
					if (committed)
					{
						Game game = Camera.main != null ? Camera.main.GetComponent<Game>() : null;
						if (game != null)
						{
							game.displaySaveInTheCloudIcon();
						}
					}
				});
			}
		});
	}

	/// <summary>
	/// At start (splash): the cloud copy goes to PlayerInfo, which opens the game either way; with
	/// no cloud reached it gets null and keeps the local save.
	/// </summary>
	public void LoadAtStartFromCloud()
	{
		SavedGames.Open(mAutoSaveName, (bool opened, SavedGame save) => {
			if (!opened)
			{
				PlayerInfo.Instance.setDataFromCloud(SAVE_SLOT, (byte[])null);
				return;
			}
			SavedGames.Read(save, (bool read, byte[] data) => {
				PlayerInfo.Instance.setDataFromCloud(SAVE_SLOT, read ? data : null);
			});
		});
	}

	/// <summary>
	/// In game (village button): the cloud copy goes to PlayerInfo. A cloud with nothing in it
	/// yet receives the local save; a cloud out of reach changes nothing.
	/// </summary>
	public void LoadFromCloud()
	{
		SavedGames.Open(mAutoSaveName, (bool opened, SavedGame save) => {
			if (opened)
			{
				SavedGames.Read(save, (bool read, byte[] data) => {
					if (read && data.Length > 0)
					{
						PlayerInfo.Instance.setDataFromCloud(SAVE_SLOT, data);
					}
					else if (read)
					{
						SaveToCloud(mAutoSaveName);
					}
				});
			}
		});
	}
}
