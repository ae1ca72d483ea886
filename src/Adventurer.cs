using UnityEngine;

/// <summary>
/// The adventurer (npc 23) does not order a weapon: he asks for one stat (0 attack, 1 speed,
/// 2 defense) and takes any weapon; the recap then judges the sold weapon's value in that stat.
/// </summary>
public class Adventurer : MonoBehaviour
{
	// Icons of the stats, in stat order, shown in his bubble.
	public Sprite[] caracSprites;

	private short wantedWeaponStat;
	private short weaponStatValue;

	public void setWantedWeaponStat(short pStat)
	{
		wantedWeaponStat = pStat;
	}

	public short getWantedWeaponStat()
	{
		return wantedWeaponStat;
	}

	public Sprite getCaracSprite(short pStat)
	{
		return caracSprites[pStat];
	}

	/// <summary>
	/// Keeps the sold weapon's value in the asked stat.
	/// </summary>
	public void setWeaponStatValue(Weapon pWeapon)
	{
		switch (wantedWeaponStat)
		{
		case 0:
			weaponStatValue = pWeapon.getDamage();
			break;
		case 1:
			weaponStatValue = pWeapon.getSpeed();
			break;
		default:
			weaponStatValue = pWeapon.getDefense();
			break;
		}
	}

	/// <summary>
	/// 0 while no weapon was sold to him.
	/// </summary>
	public short getWeaponStatValue()
	{
		return weaponStatValue;
	}
}
