using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sprites kept in Resources rather than in the scene: the weapon icons of the order bubbles (one
/// per weapon type and nature), the gems shown on weapons and the legendary weapons. Each sprite is
/// loaded once.
/// </summary>
public class SpriteInResourcesManager
{
	private Dictionary<string, Sprite> sprites;

	private static SpriteInResourcesManager instance;

	private SpriteInResourcesManager()
	{
		sprites = new Dictionary<string, Sprite>();
	}

	public static SpriteInResourcesManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SpriteInResourcesManager();
			}
			return instance;
		}
	}

	private Sprite getSprite(string pPath)
	{
		Sprite sprite;
		if (!sprites.TryGetValue(pPath, out sprite) || sprite == null)
		{
			sprite = Resources.Load<Sprite>(pPath);
			sprites[pPath] = sprite;
		}
		return sprite;
	}

	private Sprite getWeaponIcon(string pWeaponName, short pNature)
	{
		return getSprite("WeaponIcons/" + pWeaponName + "_" + pNature);
	}

	public Sprite getArmorIcon(short pNature)
	{
		return getWeaponIcon("armor", pNature);
	}

	public Sprite getAxeIcon(short pNature)
	{
		return getWeaponIcon("axe", pNature);
	}

	public Sprite getClawIcon(short pNature)
	{
		return getWeaponIcon("claw", pNature);
	}

	public Sprite getMaceIcon(short pNature)
	{
		return getWeaponIcon("mace", pNature);
	}

	public Sprite getShieldBladeIcon(short pNature)
	{
		return getWeaponIcon("shieldblade", pNature);
	}

	public Sprite getShieldIcon(short pNature)
	{
		return getWeaponIcon("shield", pNature);
	}

	public Sprite getShovelIcon(short pNature)
	{
		return getWeaponIcon("shovel", pNature);
	}

	public Sprite getSpearIcon(short pNature)
	{
		return getWeaponIcon("spear", pNature);
	}

	public Sprite getStickIcon(short pNature)
	{
		return getWeaponIcon("stick", pNature);
	}

	public Sprite getSwordIcon(short pNature)
	{
		return getWeaponIcon("sword", pNature);
	}

	/// <summary>
	/// The gem grows with the gem count, in the steps of the weapon gem names: 1-4, 5-9, 10-14 and
	/// 15 or more.
	/// </summary>
	private int getGemStep(short pGem)
	{
		int step = pGem / 5;
		if (step > 3)
		{
			step = 3;
		}
		return step;
	}

	public Sprite getGemArmor(short pGem)
	{
		return getSprite("Gems/armor_gem_" + getGemStep(pGem));
	}

	public Sprite getGemWeapon(short pGem)
	{
		return getSprite("Gems/weapon_gem_" + getGemStep(pGem));
	}

	public Sprite getLegendaryWeapon(short pLegendaryId)
	{
		return getSprite("LegendaryWeapons/legendary_" + pLegendaryId);
	}
}
