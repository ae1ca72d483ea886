using UnityEngine;

/// <summary>
/// Big bubble of the customer the player tapped: his name and what he asks for. For a hero's
/// order: the weapon type, the quality (as its ore), the magic and gems wanted, the turns he
/// still waits and the gold he gives on top. The adventurer asks for a weapon strong in one
/// stat; guards and the sausage boss show what their own small bubble shows. Game closes it
/// (hideBubbleWeaponPopup) and hands the screen back itself.
/// </summary>
public class PopupBubble : MonoBehaviour {

	private const float CLOSE_TIME = 0.3f;

	public TextMesh npcName;
	public TextMesh weaponName;
	public SpriteRenderer weaponIcon;
	public SpriteRenderer natureIcon;
	public IncrementalText magicValue;
	public IncrementalText gemValue;
	public TextMesh turnValue;
	public IncrementalText goldValue;

	private Npc npc;

	public void init(Npc pNpc, NpcWantedWeapon pWantedWeapon) {
		npc = pNpc;
		npcName.text = pNpc.getName();

		bool hasOrder = pWantedWeapon != null;
		natureIcon.gameObject.SetActive(hasOrder);
		magicValue.gameObject.SetActive(hasOrder && pWantedWeapon.magic > 0);
		gemValue.gameObject.SetActive(hasOrder && pWantedWeapon.gem > 0);
		goldValue.gameObject.SetActive(hasOrder);

		if (hasOrder) {
			weaponName.text = LanguageManager.Instance.getStringArray("weapon_types[]", pWantedWeapon.id);
			weaponIcon.sprite = BubbleWeapon.getWeaponTypeIcon(pWantedWeapon.id, pWantedWeapon.nature);
			natureIcon.sprite = Camera.main.GetComponent<TileSpriteManager>().minerals[pWantedWeapon.nature - 1];
			magicValue.setTextDirect(pWantedWeapon.magic);
			gemValue.setTextDirect(pWantedWeapon.gem);
			goldValue.setTextDirect(pNpc.getGoldReward());
		} else if (pNpc.isAdventurer) {
			short stat = pNpc.getAdventurerStat();
			weaponName.text = Weapon.getWeaponStatName(stat);
			weaponIcon.sprite = pNpc.GetComponent<Adventurer>().getCaracSprite(stat);
		} else {
			weaponName.text = string.Empty;
			BubbleWeapon bubble = pNpc.getBubbleWeapon();
			weaponIcon.gameObject.SetActive(bubble != null);
			if (bubble != null) {
				weaponIcon.sprite = bubble.spriteWeapon.sprite;
			}
		}

		// Bosses and guards wait without counting turns (-1).
		short nbTurn = pNpc.getNbTurn();
		turnValue.gameObject.SetActive(nbTurn > 0);
		turnValue.text = nbTurn.ToString();

		transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -5f);
		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "easeType", "easeOutBack"));
	}

	public Npc getNpc() {
		return npc;
	}

	/// <summary>
	/// The player turns the customer away: he leaves unhappy.
	/// </summary>
	public void leaveNpc() {
		npc.leave(false);
	}

	public void close() {
		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", CLOSE_TIME, "easeType", "easeInBack"));
		Destroy(gameObject, CLOSE_TIME);
	}
}
