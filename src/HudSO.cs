using UnityEngine;

/**
* HUD sprites
* Tournament pennants of each league, one per rank
*/
public class HudSO : ScriptableObject {

    public Sprite[] pennantIronSprites;
    public Sprite[] pennantGoldSprites;
    public Sprite[] pennantNetheriumSprites;
}
