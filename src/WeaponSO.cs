/*
 * Holds the sprite arrays for the smith shop's weapon parts, grouped by weapon type. Each type has
 * three part slots, named handle, blade or plate. As a ScriptableObject, it is stored as an asset
 * and has no logic of its own.
 */
using UnityEngine;

/**
* Info du blackSmith
* Contient tous les sprites du SmithShop
*/
public class WeaponSO : ScriptableObject {

    /// <summary>
    /// Each array holds the sprite variants for one part slot of one weapon type.
    /// </summary>
    public Sprite[] swords_handle;
    public Sprite[] swords_blade1;
    public Sprite[] swords_blade2;
    public Sprite[] spear_handle1;
    public Sprite[] spear_handle2;
    public Sprite[] spear_blade;

    public Sprite[] armor_blade;
    public Sprite[] armor_plate1;
    public Sprite[] armor_plate2;

    public Sprite[] axe_blade;
    public Sprite[] axe_plate;
    public Sprite[] axe_handle;

    public Sprite[] shield_plate1;
    public Sprite[] shield_plate2;
    public Sprite[] shield_plate3;

    public Sprite[] stick_handle1;
    public Sprite[] stick_handle2;
    public Sprite[] stick_handle3;

    public Sprite[] claw_blade1;
    public Sprite[] claw_blade2;
    public Sprite[] claw_blade3;

    public Sprite[] mace_handle;
    public Sprite[] mace_plate1;
    public Sprite[] mace_plate2;

    public Sprite[] shieldBlade_plate;
    public Sprite[] shieldBlade_blade1;
    public Sprite[] shieldBlade_blade2;

    public Sprite[] shovel_handle1;
    public Sprite[] shovel_handle2;
    public Sprite[] shovel_plate;
}
