using UnityEngine;

/// <summary>
/// Sprites of the board pieces, on the main camera. Indexes: booster id - 24 (boosters and boost
/// icons), collectible id - 42, nature - 1 (gems, minerals and the three filled molds), mold type
/// (empty molds), slot state (0 plain, 1 frozen, 2 magic, 3 magic and frozen), stone id - 10 with
/// 36 at 8 and 37 at 9.
/// </summary>
public class TileSpriteManager : MonoBehaviour
{
	public Sprite[] booster;
	public Sprite[] boostIcon;
	public Sprite[] collectibleItemIcon;
	public Sprite[] gems;
	public Sprite[] minerals;
	public Sprite[] empty_molds;
	public Sprite[] molds_blade;
	public Sprite[] molds_handle;
	public Sprite[] molds_plate;
	public Sprite[] slots;
	public Sprite[] stones;
}
