/*
 * Maps three board slots onto the sibling Weapon. After Weapon rates the slots, the first slot
 * with mould type 1 becomes the handle (part 1) and the other two, in slot order, the plates
 * (parts 2 and 3). Setters take a 1-based nature and pick the sprite from the matching array.
 */
using UnityEngine;

public class Mace : MonoBehaviour
{
	private Weapon weapon;

	private void Awake()
	{
		weapon = GetComponent<Weapon>();
	}

	public void setParts(Slot pSlot1, Slot pSlot2, Slot pSlot3)
	{
		weapon.setQuality(pSlot1, pSlot2, pSlot3, Constants.WEAPON_ID.Mace);
		// If no slot has type 1, slot 3 is used as the handle.
		if (pSlot1.getMolt().getType() == 1)
		{
			setHandle(pSlot1.getMolt().getNature());
			setPlate1(pSlot2.getMolt().getNature());
			setPlate2(pSlot3.getMolt().getNature());
		}
		else if (pSlot2.getMolt().getType() == 1)
		{
			setHandle(pSlot2.getMolt().getNature());
			setPlate1(pSlot1.getMolt().getNature());
			setPlate2(pSlot3.getMolt().getNature());
		}
		else
		{
			setHandle(pSlot3.getMolt().getNature());
			setPlate1(pSlot1.getMolt().getNature());
			setPlate2(pSlot2.getMolt().getNature());
		}
	}

	public void setNatureForPres(short pNature)
	{
		setPlate1(pNature);
		setPlate2(pNature);
		setHandle(pNature);
	}

	public void setNature(short pNature1, short pNature2, short pNature3)
	{
		setHandle(pNature1);
		setPlate1(pNature2);
		setPlate2(pNature3);
	}

	public void setHandle(short pNature)
	{
		weapon.setNaturePart1(Game.Instance.weaponScriptableObjects.mace_handle[pNature - 1], pNature);
	}

	public void setPlate1(short pNature)
	{
		weapon.setNaturePart2(Game.Instance.weaponScriptableObjects.mace_plate1[pNature - 1], pNature);
	}

	public void setPlate2(short pNature)
	{
		weapon.setNaturePart3(Game.Instance.weaponScriptableObjects.mace_plate2[pNature - 1], pNature);
	}
}
