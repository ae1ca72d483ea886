/*
 * Maps three board slots onto the sibling Weapon. After Weapon rates the slots, the first slot
 * with mould type 0 becomes the blade (part 1) and the other two, in slot order, handles 1 and 2
 * (parts 2 and 3). Setters take a 1-based nature and pick the sprite from the matching array.
 */
using UnityEngine;

public class Spear : MonoBehaviour
{
	private Weapon weapon;

	private void Awake()
	{
		weapon = GetComponent<Weapon>();
	}

	public void setParts(Slot pSlot1, Slot pSlot2, Slot pSlot3)
	{
		weapon.setQuality(pSlot1, pSlot2, pSlot3, Constants.WEAPON_ID.Spear);
		// With no type-0 slot, slot 3 becomes the blade.
		if (pSlot1.getMolt().getType() == 0)
		{
			setBlade(pSlot1.getMolt().getNature());
			setHandle1(pSlot2.getMolt().getNature());
			setHandle2(pSlot3.getMolt().getNature());
		}
		else if (pSlot2.getMolt().getType() == 0)
		{
			setBlade(pSlot2.getMolt().getNature());
			setHandle1(pSlot1.getMolt().getNature());
			setHandle2(pSlot3.getMolt().getNature());
		}
		else
		{
			setBlade(pSlot3.getMolt().getNature());
			setHandle1(pSlot1.getMolt().getNature());
			setHandle2(pSlot2.getMolt().getNature());
		}
	}

	public void setNatureForPres(short pNature)
	{
		setHandle1(pNature);
		setHandle2(pNature);
		setBlade(pNature);
	}

	/// <summary>
	/// Arguments follow part numbers: pNature1 is the blade.
	/// </summary>
	public void setNature(short pNature1, short pNature2, short pNature3)
	{
		setHandle1(pNature2);
		setHandle2(pNature3);
		setBlade(pNature1);
	}

	public void setHandle1(short pNature)
	{
		weapon.setNaturePart2(Game.Instance.weaponScriptableObjects.spear_handle1[pNature - 1], pNature);
	}

	public void setHandle2(short pNature)
	{
		weapon.setNaturePart3(Game.Instance.weaponScriptableObjects.spear_handle2[pNature - 1], pNature);
	}

	public void setBlade(short pNature)
	{
		weapon.setNaturePart1(Game.Instance.weaponScriptableObjects.spear_blade[pNature - 1], pNature);
	}
}
