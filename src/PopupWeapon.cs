/*
 * Shows a weapon's detail popup. init clones the given weapon twice, once for display and once as
 * a shadow offset just below, and parents both to the popup. It then fills the name colour, type,
 * description, legendary recipe, price, stats and magic bonuses. Finally it tweens the popup from
 * the weapon's position to the camera centre. close destroys both clones, tells Game that the
 * popup is closed, tweens back, and removes the popup through destroy when the scale tween ends.
 * Escape triggers close while this is the current popup.
 */
using UnityEngine;

public class PopupWeapon : MonoBehaviour {
	
	public Transform weaponPositionTransform;
	public TextMesh qualityValue;
	public TextMesh attackValue;
	public TextMesh speedValue;
	public TextMesh defenceValue;
	public TextMesh attackMagicValue;
	public TextMesh speedMagicValue;
	public TextMesh defenceMagicValue;
	public TextMesh magicValue;
	public TextMesh gemValue;
	public TextMesh weaponName;
	
	public TextMesh weaponDescription;
	public TextMesh magicType;
	public IncrementalText priceValue;
	public Weapon weapon;
	public Weapon weaponShadow;
	public buttonUseWeapon btUse;
	public SpriteRenderer magicSprite;
	private Vector3 weaponPosition;

	public Color[] weaponColorName;
	public Color[] weaponMagicColor;
	
	public SpriteRenderer weaponTypeIcon;
	public TextMesh weaponTypeName;

	public LegendaryRecipe legendaryRecipe;
	
	public void init(Weapon pWeapon){
		// After Instantiate, the type, legendary id, gem and magic are set again through their
		// setters before displayInPopup runs.
		weapon = Instantiate(pWeapon, weaponPositionTransform.position, transform.rotation) as Weapon;		
		weapon.setType(pWeapon.getType());
		weapon.setLegendary(pWeapon.getLegendaryId(), false);
		weapon.setGem(pWeapon.getGem());
		weapon.setMagic(pWeapon.getMagic());		
		weapon.displayInPopup();
		
		// The clone is parented to the popup with scale 1 and placed at the anchor's local
		// position, so it follows the popup's tweens.
		weapon.transform.parent = this.transform;
		weapon.transform.localScale = new Vector3(1f, 1f, 1f);
		weapon.transform.localPosition = weaponPositionTransform.localPosition;
		
		weaponShadow = Instantiate(pWeapon, weaponPositionTransform.position, transform.rotation) as Weapon;	
		weaponShadow.displayInPopupAsShadow();
		weaponShadow.transform.parent = this.transform;
		weaponShadow.transform.localScale = new Vector3(1f, 1f, 1f);
		// The shadow sits 0.1 below the weapon at local z 1.
		weaponShadow.transform.localPosition = new Vector3(weapon.transform.localPosition.x, weapon.transform.localPosition.y -0.1f, 1);
			
		// The popup starts at zero scale, flipped and tilted, over the source weapon. The three
		// tweens at the end of init grow it, unflip it and move it to the camera.
		this.transform.localScale = new Vector3(0, 0, 1);
		this.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 10f));
		this.transform.position = new Vector3(pWeapon.transform.position.x, pWeapon.transform.position.y, transform.position.z);
		weaponPosition = pWeapon.transform.position;
		
		
		// Magic
		magicValue.text = pWeapon.getMagic().ToString();
		// The enchantment label is hidden when magic is 0, but its text is still looked up at
		// index getMagicType()-1.
		magicType.gameObject.SetActive(pWeapon.getMagic() > 0);

		magicType.text = LanguageManager.Instance.getStringArray("enchantment_types[]", pWeapon.getMagicType()-1);
		
		// Gem
		gemValue.text = pWeapon.getGem().ToString();

		// Name
		weaponName.text = pWeapon.getName();
		weaponName.color = getNameColor(pWeapon);
		weaponTypeName.text = LanguageManager.Instance.getStringArray("weapon_types[]", pWeapon.getType());
		weaponTypeIcon.sprite = BubbleWeapon.getWeaponTypeIcon(pWeapon.getType(), pWeapon.getNature());

		// A legendary weapon uses its own description. Its recipe is shown only when the weapon is
		// not in the inventory.
		if(weapon.isLegendary()){
            weaponDescription.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("legendary_weapons_desc[]", pWeapon.getLegendaryId()), 150, 3);
			// if is legendary display the recipe
			if(!pWeapon.isInInventory){
				legendaryRecipe.init(weapon.getLegendaryId());	
			}else{
				legendaryRecipe.gameObject.SetActive(false);	
			}
		}else{
			legendaryRecipe.gameObject.SetActive(false);	
			weaponDescription.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("weapons_description[]", pWeapon.getType()), 150, 3);
		}
		
		
        priceValue.setTextDirect(pWeapon.getPrice());

		// Quality is shown divided by 3 with integer division, so 8 displays as 2.
		qualityValue.text = (pWeapon.getQuality()/3).ToString();
		attackValue.text = pWeapon.getDamage().ToString();
		speedValue.text = pWeapon.getSpeed().ToString();
		defenceValue.text = pWeapon.getDefense().ToString();
		
		// Magic values
		attackMagicValue.GetComponent<Renderer>().enabled = false;
		speedMagicValue.GetComponent<Renderer>().enabled = false;
		defenceMagicValue.GetComponent<Renderer>().enabled = false;
		// Bonus labels start hidden. Magic type 1 adds the magic value to all three stats, while
		// types 2, 3 and 4 add three times the value to attack, speed or defence alone. For
		// example, magic 2 of type 3 shows speed "(+6)". Without magic, the magic sprite is
		// hidden.
		if(pWeapon.getMagic() > 0 && pWeapon.getMagicType() >= 1){
			magicSprite.color = weaponMagicColor[pWeapon.getMagicType()-1];
			switch(pWeapon.getMagicType()){
				case 1:
					defenceMagicValue.GetComponent<Renderer>().enabled = true;
					defenceMagicValue.text = "(+"+pWeapon.getMagic()+")";
					attackMagicValue.GetComponent<Renderer>().enabled = true;
					attackMagicValue.text = "(+"+pWeapon.getMagic()+")";
					speedMagicValue.GetComponent<Renderer>().enabled = true;
					speedMagicValue.text = "(+"+pWeapon.getMagic()+")";
					break;
				
				case 2:
					attackMagicValue.GetComponent<Renderer>().enabled = true;
					attackMagicValue.text = "(+"+(pWeapon.getMagic()*3)+")";
					break;
					
				case 3:
					speedMagicValue.GetComponent<Renderer>().enabled = true;
					speedMagicValue.text = "(+"+(pWeapon.getMagic()*3)+")";
					break;
					
				case 4:
					defenceMagicValue.GetComponent<Renderer>().enabled = true;
					defenceMagicValue.text = "(+"+(pWeapon.getMagic()*3)+")";
					break;
				
				default:
					break;
			}
		}else{
			magicSprite.gameObject.SetActive(false);
		}

		// Display buttons if need
		TransformUtils.setDisplay(btUse.transform, pWeapon.isInInventory);
		btUse.setWeapon(pWeapon);
		
		iTween.MoveTo(gameObject, iTween.Hash("x", Camera.main.transform.position.x, "y", Camera.main.transform.position.y, "time", 0.5f));
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 1f));
		iTween.RotateTo(this.gameObject, iTween.Hash("y", 0f, "z", 0f, "time", 0.7f, "easeType", "easeOutBack"));
	}
	
		
	public void close(){
		// Both clones disappear at once, while the popup itself lingers for its closing animation.
		Destroy(weapon.gameObject);
		Destroy(weaponShadow.gameObject);
		
		Camera.main.GetComponent<Game>().closePopup();
		iTween.MoveTo(gameObject, iTween.Hash("x", weaponPosition.x, "y", weaponPosition.y, "time", 0.4f));
		// When the 0.4 s shrink finishes, iTween calls destroy by name to remove the popup.
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "onComplete", "destroy"));
		iTween.RotateTo(this.gameObject, iTween.Hash("y", 180f, "z", 10f, "time", 1f));
	}
	
	private void destroy() { 
		Destroy(gameObject);
	}

	/// <summary>
	/// Legendary weapons use colour 6. Otherwise, the name index for the quality is capped at 5, so
	/// an index of 7 uses colour 5.
	/// </summary>
	public Color getNameColor(Weapon pWeapon){
		if(pWeapon.isLegendary()){
			return weaponColorName[6];
		}
		int index = pWeapon.getNameIndex( pWeapon.getQuality() );
		if(index > 5){
			index = 5;	
		}
		return weaponColorName[index];
	}
	
	void Update() {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Game game = Camera.main.GetComponent<Game>();
			if( game.currentPopup != null && game.currentPopup.GetComponent<PopupWeapon>() == this){
				close();
			}
		}
	}
	
    void Awake()
    {
    }
}
