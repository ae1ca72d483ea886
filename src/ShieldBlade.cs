/*
 * Maps three board slots onto the sibling Weapon. After Weapon rates the slots, the first slot
 * with mould type 2 becomes the plate, stored as part 3. The other two, in slot order, become
 * blades 1 and 2 (parts 1 and 2). Setters take a 1-based nature and pick the sprite from the
 * matching array.
 */
using UnityEngine;

public class ShieldBlade : MonoBehaviour
{
	private Weapon weapon;

	private void Awake()
	{
		weapon = GetComponent<Weapon>();
	}

	public void setParts(Slot pSlot1, Slot pSlot2, Slot pSlot3)
	{
		weapon.setQuality(pSlot1, pSlot2, pSlot3, Constants.WEAPON_ID.ShieldBlade);
		// With no type-2 slot, slot 3 becomes the plate.
		if (pSlot1.getMolt().getType() == 2)
		{
			setPlate(pSlot1.getMolt().getNature());
			setBlade1(pSlot2.getMolt().getNature());
			setBlade2(pSlot3.getMolt().getNature());
		}
		else if (pSlot2.getMolt().getType() == 2)
		{
			setPlate(pSlot2.getMolt().getNature());
			setBlade1(pSlot1.getMolt().getNature());
			setBlade2(pSlot3.getMolt().getNature());
		}
		else
		{
			setPlate(pSlot3.getMolt().getNature());
			setBlade1(pSlot1.getMolt().getNature());
			setBlade2(pSlot2.getMolt().getNature());
		}
	}

	public void setNatureForPres(short pNature)
	{
		setPlate(pNature);
		setBlade1(pNature);
		setBlade2(pNature);
	}

	/// <summary>
	/// Arguments follow part numbers, so pNature3 reaches the plate.
	/// </summary>
	public void setNature(short pNature1, short pNature2, short pNature3)
	{
		setPlate(pNature3);
		setBlade1(pNature1);
		setBlade2(pNature2);
	}

	public void setPlate(short pNature)
	{
		weapon.setNaturePart3(Game.Instance.weaponScriptableObjects.shieldBlade_plate[pNature - 1], pNature);
	}

	public void setBlade1(short pNature)
	{
		weapon.setNaturePart1(Game.Instance.weaponScriptableObjects.shieldBlade_blade1[pNature - 1], pNature);
	}

	public void setBlade2(short pNature)
	{
		weapon.setNaturePart2(Game.Instance.weaponScriptableObjects.shieldBlade_blade2[pNature - 1], pNature);
	}
}
