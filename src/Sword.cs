/*
 * Maps three board slots onto the sibling Weapon. After Weapon rates the slots, the first slot
 * with mould type 1 becomes the handle, stored as part 3. The other two, in slot order, become
 * blades 1 and 2 (parts 1 and 2). Setters take a 1-based nature.
 */
using UnityEngine;

public class Sword : MonoBehaviour
{
	private Weapon weapon;

	private void Awake()
	{
		weapon = GetComponent<Weapon>();
	}

	public void setParts(Slot pSlot1, Slot pSlot2, Slot pSlot3)
	{
		weapon.setQuality(pSlot1, pSlot2, pSlot3, Constants.WEAPON_ID.Sword);
		// With no type-1 slot, slot 3 becomes the handle.
		if (pSlot1.getMolt().getType() == 1)
		{
			setHandle(pSlot1.getMolt().getNature());
			setBlade1(pSlot2.getMolt().getNature());
			setBlade2(pSlot3.getMolt().getNature());
		}
		else if (pSlot2.getMolt().getType() == 1)
		{
			setHandle(pSlot2.getMolt().getNature());
			setBlade1(pSlot1.getMolt().getNature());
			setBlade2(pSlot3.getMolt().getNature());
		}
		else
		{
			setHandle(pSlot3.getMolt().getNature());
			setBlade1(pSlot1.getMolt().getNature());
			setBlade2(pSlot2.getMolt().getNature());
		}
	}

	public void setNatureForPres(short pNature)
	{
		setHandle(pNature);
		setBlade1(pNature);
		setBlade2(pNature);
	}

	/// <summary>
	/// Arguments follow part numbers, so pNature3 reaches the handle.
	/// </summary>
	public void setNature(short pNature1, short pNature2, short pNature3)
	{
		setHandle(pNature3);
		setBlade1(pNature1);
		setBlade2(pNature2);
	}

	public void setHandle(short pNature)
	{
		weapon.setNaturePart3(Game.Instance.weaponScriptableObjects.swords_handle[pNature - 1], pNature);
	}

	public void setBlade1(short pNature)
	{
		weapon.setNaturePart1(Game.Instance.weaponScriptableObjects.swords_blade1[pNature - 1], pNature);
	}

	public void setBlade2(short pNature)
	{
		weapon.setNaturePart2(Game.Instance.weaponScriptableObjects.swords_blade2[pNature - 1], pNature);
	}
}
