/*
 * Maps three board slots onto the blade, plate and handle of the Weapon on the same object, after
 * Weapon computes quality from them. The blade goes to the first slot with mould type 0. Of the
 * remaining two, the first with type 1 becomes the handle and the other the plate. Each setter
 * takes a 1-based nature and picks the matching sprite from its array.
 */
using UnityEngine;

public class Axe : MonoBehaviour
{
	private Weapon weapon;

	private void Awake()
	{
		weapon = GetComponent<Weapon>();
	}

	public void setParts(Slot pSlot1, Slot pSlot2, Slot pSlot3)
	{
		weapon.setQuality(pSlot1, pSlot2, pSlot3, Constants.WEAPON_ID.Axe);
		// Example: types (1, 0, 2) skip this branch, take slot 2 as blade, then slot 1 as handle
		// and slot 3 as plate.
		if (pSlot1.getMolt().getType() == 0)
		{
			setBlade(pSlot1.getMolt().getNature());
			if (pSlot2.getMolt().getType() == 1)
			{
				setHandle(pSlot2.getMolt().getNature());
				setPlate(pSlot3.getMolt().getNature());
			}
			else
			{
				setHandle(pSlot3.getMolt().getNature());
				setPlate(pSlot2.getMolt().getNature());
			}
		}
		else if (pSlot2.getMolt().getType() == 0)
		{
			setBlade(pSlot2.getMolt().getNature());
			if (pSlot1.getMolt().getType() == 1)
			{
				setHandle(pSlot1.getMolt().getNature());
				setPlate(pSlot3.getMolt().getNature());
			}
			else
			{
				setHandle(pSlot3.getMolt().getNature());
				setPlate(pSlot1.getMolt().getNature());
			}
		}
		else
		{
			setBlade(pSlot3.getMolt().getNature());
			if (pSlot1.getMolt().getType() == 1)
			{
				setHandle(pSlot1.getMolt().getNature());
				setPlate(pSlot2.getMolt().getNature());
			}
			else
			{
				setHandle(pSlot2.getMolt().getNature());
				setPlate(pSlot1.getMolt().getNature());
			}
		}
	}

	/// <summary>
	/// Arguments follow part numbers: pNaturePart1 is the blade, 2 the plate, 3 the handle.
	/// </summary>
	public void setNature(short pNaturePart1, short pNaturePart2, short pNaturePart3)
	{
		setBlade(pNaturePart1);
		setPlate(pNaturePart2);
		setHandle(pNaturePart3);
	}

	public void setNatureForPres(short pNature)
	{
		setBlade(pNature);
		setPlate(pNature);
		setHandle(pNature);
	}

	public void setHandle(short pNature)
	{
		weapon.setNaturePart3(Game.Instance.weaponScriptableObjects.axe_handle[pNature - 1], pNature);
	}

	public void setPlate(short pNature)
	{
		weapon.setNaturePart2(Game.Instance.weaponScriptableObjects.axe_plate[pNature - 1], pNature);
	}

	public void setBlade(short pNature)
	{
		weapon.setNaturePart1(Game.Instance.weaponScriptableObjects.axe_blade[pNature - 1], pNature);
	}
}
