/*
 * Maps three board slots onto the sibling Weapon. After Weapon rates the slots, the first slot
 * with mould type 2 becomes the plate (part 1) and the other two, in slot order, handles 1 and 2
 * (parts 2 and 3). Setters take a 1-based nature and pick the sprite from the matching array.
 */
using UnityEngine;

public class Shovel : MonoBehaviour
{
	private Weapon weapon;

	private void Awake()
	{
		weapon = GetComponent<Weapon>();
	}

	public void setParts(Slot pSlot1, Slot pSlot2, Slot pSlot3)
	{
		weapon.setQuality(pSlot1, pSlot2, pSlot3, Constants.WEAPON_ID.Shovel);
		// With no type-2 slot, slot 3 becomes the plate.
		if (pSlot1.getMolt().getType() == 2)
		{
			setPlate(pSlot1.getMolt().getNature());
			setHandle1(pSlot2.getMolt().getNature());
			setHandle2(pSlot3.getMolt().getNature());
		}
		else if (pSlot2.getMolt().getType() == 2)
		{
			setPlate(pSlot2.getMolt().getNature());
			setHandle1(pSlot1.getMolt().getNature());
			setHandle2(pSlot3.getMolt().getNature());
		}
		else
		{
			setPlate(pSlot3.getMolt().getNature());
			setHandle1(pSlot1.getMolt().getNature());
			setHandle2(pSlot2.getMolt().getNature());
		}
	}

	public void setNatureForPres(short pNature)
	{
		setHandle1(pNature);
		setHandle2(pNature);
		setPlate(pNature);
	}

	/// <summary>
	/// Arguments follow part numbers: pNature1 is the plate.
	/// </summary>
	public void setNature(short pNature1, short pNature2, short pNature3)
	{
		setHandle1(pNature2);
		setHandle2(pNature3);
		setPlate(pNature1);
	}

	public void setHandle1(short pNature)
	{
		weapon.setNaturePart2(Game.Instance.weaponScriptableObjects.shovel_handle1[pNature - 1], pNature);
	}

	public void setHandle2(short pNature)
	{
		weapon.setNaturePart3(Game.Instance.weaponScriptableObjects.shovel_handle2[pNature - 1], pNature);
	}

	public void setPlate(short pNature)
	{
		weapon.setNaturePart1(Game.Instance.weaponScriptableObjects.shovel_plate[pNature - 1], pNature);
	}
}
