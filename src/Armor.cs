/*
 * Maps three board slots onto the three parts of the Weapon on the same object. setParts has
 * Weapon compute quality from the slots. It then sends the first slot with mould type 0 to the
 * blade (part 1) and the other two, in slot order, to the plates (parts 2 and 3). Each setter
 * picks a sprite by nature.
 */
using UnityEngine;

public class Armor : MonoBehaviour
{
	private Weapon weapon;

	private void Awake()
	{
		weapon = GetComponent<Weapon>();
	}

	public void setParts(Slot pSlot1, Slot pSlot2, Slot pSlot3)
	{
		weapon.setQuality(pSlot1, pSlot2, pSlot3, Constants.WEAPON_ID.Armor);
		// With no type-0 slot, the else branch takes slot 3 as the blade.
		if (pSlot1.getMolt().getType() == 0)
		{
			setBlade(pSlot1.getMolt().getNature());
			setPlate1(pSlot2.getMolt().getNature());
			setPlate2(pSlot3.getMolt().getNature());
		}
		else if (pSlot2.getMolt().getType() == 0)
		{
			setBlade(pSlot2.getMolt().getNature());
			setPlate1(pSlot1.getMolt().getNature());
			setPlate2(pSlot3.getMolt().getNature());
		}
		else
		{
			setBlade(pSlot3.getMolt().getNature());
			setPlate1(pSlot1.getMolt().getNature());
			setPlate2(pSlot2.getMolt().getNature());
		}
	}

	public void setNatureForPres(short pNature)
	{
		setBlade(pNature);
		setPlate1(pNature);
		setPlate2(pNature);
	}

	public void setNature(short pNature1, short pNature2, short pNature3)
	{
		setBlade(pNature1);
		setPlate1(pNature2);
		setPlate2(pNature3);
	}

	public void setBlade(short pNature)
	{
		// Natures start at 1: nature 3 reads entry 2, so the nature must lie between 1 and the
		// array length.
		weapon.setNaturePart1(Game.Instance.weaponScriptableObjects.armor_blade[pNature - 1], pNature);
	}

	public void setPlate1(short pNature)
	{
		weapon.setNaturePart2(Game.Instance.weaponScriptableObjects.armor_plate1[pNature - 1], pNature);
	}

	public void setPlate2(short pNature)
	{
		weapon.setNaturePart3(Game.Instance.weaponScriptableObjects.armor_plate2[pNature - 1], pNature);
	}
}
