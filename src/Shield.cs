/*
 * Gives each of the three Weapon parts on this object a plate sprite by nature, slot n to part n,
 * with no role sorting; setNatureForPres uses one nature for all three.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
	private Weapon weapon;

	private void Awake()
	{
		weapon = GetComponent<Weapon>();
	}

	public void setParts(Slot pSlot1, Slot pSlot2, Slot pSlot3)
	{
		weapon.setQuality(pSlot1, pSlot2, pSlot3, Constants.WEAPON_ID.Shield);
		setNature(pSlot1.getMolt().getNature(), pSlot2.getMolt().getNature(), pSlot3.getMolt().getNature());
	}

	public void setNature(short pNature1, short pNature2, short pNature3)
	{
		// Natures are 1-based: nature n reads entry n-1.
		weapon.setNaturePart1(Game.Instance.weaponScriptableObjects.shield_plate1[pNature1 - 1], pNature1);
		weapon.setNaturePart2(Game.Instance.weaponScriptableObjects.shield_plate2[pNature2 - 1], pNature2);
		weapon.setNaturePart3(Game.Instance.weaponScriptableObjects.shield_plate3[pNature3 - 1], pNature3);
	}

	public void setNatureForPres(short pNature)
	{
		setNature(pNature, pNature, pNature);
	}
}
