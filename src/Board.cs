/*
 * Runs the game board as a grid of slots. Awake sizes the grid from the tournament league and lays
 * out the slots in row-major order. Start restores the saved contents or places the starting
 * tournament boxes, and saveBoard writes the board back as JSON through PlayerInfo. A mineral
 * dropped on a slot goes to checkMineralFusion. A molt goes to checkMoltFusion, which pours in
 * same-nature minerals and then calls weaponFusion and createWeapon to turn neighbouring molts
 * into weapons, with bonus minerals and gems. Delayed coroutines finish each step. The
 * duringFusion and duringCreateWeapon flags tell the game-over check and outside callers that work
 * is still pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class Board : MonoBehaviour {
		public Slot SlotPrefab;
		public Gem gemPrefab;
		public Transform sparksPrefab;
		public Sword swordPrefab;
		public Armor armorPrefab;
		public Axe axePrefab;
		public Claw clawPrefab;
		public Mace macePrefab;
		public Shield shieldPrefab;
		public ShieldBlade shieldBladePrefab;
		public Shovel shovelPrefab;
		public Spear spearPrefab;
		public Stick stickPrefab;
		public SpriteRenderer slotBurn;
		public buttonInventory btInventory;
		public buttonBetInfo btBetInfo;

		public MineralGun mineralGun;
		public SlotMolds slotMolds;

		public ParticleSystem magicParticleSystem;

		public Sausage sausagePrefab;
		public WaterDrop waterDrop;

		public ParticleSystem[] legendaryWeaponsParticle;
		public ParticleSystem createWeaponParticle;
		public ParticleSystem[] magicWeaponParticles;
		public ParticleSystem useObjectParticles;
		public ParticleSystem useSpellParticles;
		public ParticleSystem usePotionParticles;

		public CloudGFX cloudGfxPrefab;

		public ParticleSystem slotBurnDisapearPrefab;
		public ParticleSystem slotFrostDisapearPrefab;
		public ParticleSystem feedBackFusionPrefab;
		public ParticleSystem feedBackHit;
		public ParticleSystem slotNotAvailablePrefab;
		/// <summary>
		/// Effects indexed by molt type; checkMoltFusion plays entry getType() for types 0 to 3.
		/// </summary>
		public ParticleSystem[] createMoltParticle;
		/// <summary>
		/// Tint for the molt creation effect, indexed by mineral nature minus one, so nature 1 uses
		/// entry 0.
		/// </summary>
		public Color[] colorByMineralNature;

		public SpriteRenderer cursor;
		/// <summary>
		/// Board backgrounds indexed by skill level minus one; updateBoardBG with level 2 shows
		/// bgLevel[1].
		/// </summary>
		public Sprite[] bgLevel;
		public HoldMessage holdMessage;

		/// <summary>
		/// Default grid of 5 lines by 6 columns, used outside tournaments. Awake may change both
		/// before any slot is built, and every index calculation below reads these two fields.
		/// </summary>
		private short numberOfLine = 5;
		private short numberOfColumn = 6;
		private short numberOfSlots;
		/// <summary>
		/// Slots in row-major order: index = line * numberOfColumn + column. This is the same
		/// number each Slot receives in init and returns from getIndex, so the neighbour lookups,
		/// the save arrays and the sorting orders all rely on it.
		/// </summary>
		private Slot[] slots;
		/// <summary>
		/// Set while a mineral or molt fusion is running. updateTurnAllSlots and checkGameOver skip
		/// the game-over test while it is set, because a fusion in progress can still free slots.
		/// </summary>
		private bool duringFusion = false;
		private bool duringCreateWeapon = false;
		private Game game;
		/// <summary>
		/// Cleared by reinitAllSlotsCollider and reported by isDuringDrag; no method here sets it
		/// to true.
		/// </summary>
		private bool duringDrag;
		/// <summary>
		/// Four reusable fusion feedback effects. The n-th consecutive mineral fusion in a chain
		/// plays entry n-1 at the fusing slot.
		/// </summary>
		private ParticleSystem[] feedbackFusion;

		private void Awake () {
				// Tournament leagues pick their own grid size; a league not listed keeps the 5x6
				// default.
				if (Game.Instance.tournamentActive) {
						switch (Game.Instance.league) {
								case Constants.LEAGUE_ID.IRON:
										numberOfLine = 4;
										numberOfColumn = 5;
										break;
								case Constants.LEAGUE_ID.GOLD:
										numberOfLine = 5;
										numberOfColumn = 5;
										break;
								case Constants.LEAGUE_ID.NETHERIUM:
										numberOfLine = 5;
										numberOfColumn = 6;
										break;
						}
				}

				// Sizes derived here: the default and NETHERIUM give 5x6 = 30 slots, IRON gives
				// 4x5 = 20, GOLD gives 5x5 = 25. The array must exist before slotsInit fills it.
				this.numberOfSlots = (short)(this.numberOfLine * this.numberOfColumn);
				this.slots = new Slot [this.numberOfSlots];
				this.slotsInit ();
				// The feedback effects are created once and parented under the board, then moved
				// to the fusing slot on each fusion instead of being instantiated every time.
				this.feedbackFusion = new ParticleSystem[4];
				for (int i = 0; i < 4; i++) {
						this.feedbackFusion [i] = Instantiate<ParticleSystem> (this.feedBackFusionPrefab);
						this.feedbackFusion [i].transform.parent = this.transform;
				}
		}

		// Use this for initialization
		void Start () {
				// Start runs after every Awake, so the slots already exist when the saved contents
				// are loaded into them.
				this.game = Camera.main.GetComponent<Game> ();
				bool tmpHasSave = false;
				// The board background changes only from skill level 1 upward; at level 0 the
				// board keeps the sprite it already has.
				if (Blacksmith.Instance.getSkillLevel (4) > 0) {
						this.updateBoardBG (Blacksmith.Instance.getSkillLevel (4));
				}
				//Do not fill board with save if tuto isn't done.
				if (this.game.session.hasDoneTuto ()) {
						// When the tutorial is not done nothing is restored, tmpHasSave stays
						// false, and a tournament board then gets its starting boxes.
						tmpHasSave = this.fillElementWithSave ();
				}
				this.holdMessage.gameObject.SetActive (false);
				game.setCurrentSlot (null);
				// Starting boxes go only on a fresh tournament board. A restored tournament save
				// already holds its boxes, and placing them again would stack new boxes over the
				// saved contents.
				if (this.game.tournamentActive && !tmpHasSave) {
						this.placeBoxIceForTournament (this.game.league);
				}
		}

		public void updateBoardBG (short pSkillLevel) {
				this.GetComponent<SpriteRenderer>().sprite = this.bgLevel [pSkillLevel - 1];
		}

		/// <summary>
		/// Positions slots on a 1.05-unit pitch. Narrower or shorter grids are shifted so that they
		/// stay centred on the frame of the full 5x6 board.
		/// </summary>
		private void slotsInit () {
				Slot lSlotTmp;
				float lPosX;
				float lPosY;
				float lRatioBoard = (float)this.numberOfColumn / 6f;
				for (int i = 0; i < this.numberOfLine; i++) {
						for (int j = 0; j < this.numberOfColumn; j++) {
								lSlotTmp = Instantiate (this.SlotPrefab);
								// Centring example: with 6 columns x runs from -2.625 to 2.625.
								// With 5 columns the half-step shift gives -2.1 to 2.1, and with 4
								// columns the full-step shift gives -1.575 to 1.575.
								lPosX = j;

								//Adjust for SP Board
								if (this.numberOfColumn == 4) {
										lPosX++;
								} else if (this.numberOfColumn == 5) {
										lPosX += 0.5f;
								}

								// Five lines run from y = 2 down to -2.2. A 4-line grid shifts
								// down half a step, so its lines run from 1.475 to -1.675.
								lPosY = i;
								if (this.numberOfLine == 4) {
										lPosY += 0.5f;
								}
								lSlotTmp.transform.localPosition = new Vector3 (-2.625f + 1.05f * lPosX, 
										2f - 1.05f * lPosY, 0);

								// Assigning transform.parent keeps the world position, so the
								// coordinates set above act as world coordinates and not as
								// offsets from the board.
								lSlotTmp.transform.parent = this.transform;
								Int16 index = (Int16)(i * this.numberOfColumn + j);
								lSlotTmp.init (index);
								this.slots [index] = lSlotTmp;
						}
				}

		}

		/// <summary>
		/// Reads the JSON written by saveBoard. Under "board" it expects the arrays elements,
		/// slotsBurn, slotsMagic and freeze, indexed by slot, plus the optional inventoryBt node.
		/// It reads the tournament save when a tournament is active and the regular save otherwise.
		/// </summary>
		public bool fillElementWithSave () {
				string lSaveBoard;
				if (!this.game.tournamentActive) {
						lSaveBoard = PlayerInfo.Instance.getBoard ();
				} else {
						lSaveBoard = PlayerInfo.Instance.getTournamentBoard ();
				}

				// A null, empty or single-space string means no save. The method then returns
				// false and leaves every slot untouched.
				if (lSaveBoard != null && lSaveBoard != string.Empty && lSaveBoard != " ") {
						JSONNode lNode = JSON.Parse (lSaveBoard);
						Element lNewElement;
						for (int i = 0; i < this.numberOfSlots; i++) {
								// An entry with a box key becomes a box of the saved BOX_TYPE.
								// Otherwise type 1 is an element and type 2 a weapon, and type 0,
								// which saveBoard writes for empty slots, creates nothing.
								if (lNode ["board"] ["elements"] [i] ["box"] != null) {
										lNewElement = Camera.main.GetComponent<ItemManager> ().getNewItem ((int)Element.Item.BOX_LEVEL_UP);
										this.slots [i].addElement (lNewElement.transform);
										lNewElement.transform.GetComponent<Renderer> ().sortingOrder = this.slots [i].getIndex ();
										lNewElement.GetComponent<Box> ().Init ((Constants.BOX_TYPE)lNode ["board"] ["elements"] [i] ["type"].AsInt);
								} else if (lNode ["board"] ["elements"] [i] ["type"].AsInt == 1) {
										// Elements with ids 14 and 10 are not recreated. Their
										// slot still receives the saved burn, magic and freeze
										// state below.
										if (lNode ["board"] ["elements"] [i] ["id"].AsInt != 14 &&
												lNode ["board"] ["elements"] [i] ["id"].AsInt != 10) {
												lNewElement = Element.createElement (lNode ["board"] ["elements"] [i]);
												this.slots [i].addElementDirect (lNewElement.transform);
												// A saved sausage is put straight into its cooked
												// state instead of cooking again.
												if (lNewElement.GetComponent<Sausage> () != null) {
														lNewElement.GetComponent<Sausage> ().cookDirect ();
												}
										}
								} else if (lNode ["board"] ["elements"] [i] ["type"].AsInt == 2) {
										Weapon lNewWeapon = Weapon.createWeapon (lNode ["board"] ["elements"] [i]);
										this.slots [i].addElementDirect (lNewWeapon.transform);
										// Weapons on the board are drawn at half scale; the same
										// scale is used for a weapon restored onto the inventory
										// button.
										lNewWeapon.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
								}

								// Burn, magic and freeze are restored for every index, whatever
								// the slot holds.
								this.slots [i].setBurn ((Int16)lNode ["board"] ["slotsBurn"] [i].AsInt, false, false);
								this.slots [i].setMagic (lNode ["board"] ["slotsMagic"] [i].AsBool);
								this.slots [i].setFreeze (lNode ["board"] ["freeze"] [i].AsBool);
						}

						// The inventory button item is rebuilt with the same type codes as the
						// board entries and moved onto the button.
						if (lNode ["board"] ["inventoryBt"] ["type"].AsInt == 1) {

								lNewElement = Element.createElement (lNode ["board"] ["inventoryBt"]);
								this.btInventory.setItem (lNewElement.transform);
								lNewElement.transform.position = btInventory.transform.position;
						} else if (lNode ["board"] ["inventoryBt"] ["type"].AsInt == 2) {
								Weapon lNewWeapon = Weapon.createWeapon (lNode ["board"] ["inventoryBt"]);
								this.btInventory.setItem (lNewWeapon.transform);
								lNewWeapon.transform.position = btInventory.transform.position;
								lNewWeapon.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
						}
						// True means a non-blank save was parsed, even one that held only empty
						// slots.
						return true;
				}
				return false;
		}

		/// <summary>
		/// Builds the JSON that fillElementWithSave reads back. For each slot index it writes the
		/// burn turns, the magic and freeze flags and a node for the element.
		/// </summary>
		public void saveBoard () {
				JSONNode lNode = JSON.Parse ("{}");
				Weapon lWeapon;
				Element lElement;
				Slot lSlot;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						lNode ["board"] ["slotsBurn"] [i].AsInt = this.slots [i].getBurnTurn ();
						lNode ["board"] ["slotsMagic"] [i].AsBool = this.slots [i].isMagic ();
						lNode ["board"] ["freeze"] [i].AsBool = this.slots [i].isFrozen ();

						// A weapon is tested first and a box before a generic element, the same
						// order the loader uses. Anything else, including an object without an
						// Element component, is saved as type 0, an empty slot.
						if (lSlot.getWeapon () != null) {
								lWeapon = lSlot.getWeapon ();
								lNode ["board"] ["elements"] [i] = lWeapon.getJSONNode ();

						} else if (lSlot.getElement () != null && lSlot.getElement ().GetComponent<Element> () != null) {
								if (lSlot.getElement ().GetComponent<Box> () != null) {
										lNode ["board"] ["elements"] [i] = lSlot.getElement ().GetComponent<Box> ().getJSONNode ();
								} else {
										lElement = lSlot.getElement ().GetComponent<Element> ();
										lNode ["board"] ["elements"] [i] = lElement.getJSONNode ();
								}
						} else {
								lNode ["board"] ["elements"] [i] ["type"].AsInt = 0;
						}
				}
				// Outside tournaments, with no tournament view open, the inventory button item is
				// added and the result replaces the regular save. Otherwise the grid alone goes to
				// the tournament save, and no inventoryBt node is written.
				if (!Game.Instance.tournamentActive && Game.Instance.TournamentView == null) {
						// When the button holds nothing, no inventoryBt node is written, so
						// loading restores nothing onto the button.
						if (this.btInventory != null && this.btInventory.getItem () != null) {
								if (this.btInventory.getItem ().GetComponent<Weapon> () != null) {
										lNode ["board"] ["inventoryBt"] = this.btInventory.getItem ().GetComponent<Weapon> ().getJSONNode ();
								} else if (this.btInventory.getItem ().GetComponent<Element> () != null) {
										lNode ["board"] ["inventoryBt"] = this.btInventory.getItem ().GetComponent<Element> ().getJSONNode ();
								} else {
										lNode ["board"] ["inventoryBt"] ["type"].AsInt = 0;
								}
						}
						PlayerInfo.Instance.setBoard (lNode.ToString ());
				} else {
						PlayerInfo.Instance.setTournamentBoard (lNode.ToString ());
				}
		}

		/// <summary>
		/// The index is used as is, so it must lie in 0..numberOfSlots-1.
		/// </summary>
		public Slot getSlot (Int16 pIndex) {
				return this.slots [pIndex];
		}

		/// <summary>
		/// Row-major lookup; on a 5x6 board getSlot(2, 3) returns slots[15]. Both arguments must
		/// lie inside the grid.
		/// </summary>
		public Slot getSlot (Int16 pLine, Int16 pColumn) {
				return this.slots [pLine * this.numberOfColumn + pColumn];
		}

    /// <summary>
    /// Returns the same value as getNbSlots.
    /// </summary>
    public int getNumberOfSlots () {
			return this.numberOfSlots;
		}

		/// <summary>
		/// Chooses one slot among those not yet frozen: the candidates are collected and shuffled,
		/// and the first one is frozen.
		/// </summary>
		public void freezeRandomSlot () {
				List<Slot> lSlots = new List<Slot> ();

				for (int i = 0; i < this.numberOfSlots; i++) {
						if (!this.slots [i].isFrozen ()) {
								lSlots.Add (this.slots [i]);
						}
				}
				lSlots.Shuffle ();
				lSlots [0].setFreeze (true);
		}

		/// <summary>
		/// Adds up field 3 of each board element's ItemsDataBase entry, looked up with the element
		/// id as text. Slots holding a molt are skipped, and so are ids with no entry.
		/// </summary>
		public int getValueOfAllElements () {
				int lValue = 0;
				Element lElement;
				Slot lSlot;
				string[] lItemInfo;

				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						if (lSlot.getElement () != null) {
								lElement = lSlot.getElement ().GetComponent<Element> ();
								if (lElement != null && lSlot.getMolt () == null) {
										ItemsDataBase.Instance.itemsCarac.TryGetValue (lElement.getId ().ToString (), out lItemInfo);
										if (lItemInfo != null) {
												lValue += int.Parse (lItemInfo [3]);
										}
								}
						}
				}
				return lValue;
		}

		public int nbMineralOnBoard () {
				int nb = 0;
				for (int i = 0; i < this.numberOfSlots; i++) {
						if (this.slots [i].getMineral () != null) {
								nb++;
						}
				}
				return nb;
		}

		public int nbWeaponOnBoard () {
				int nb = 0;
				for (int i = 0; i < this.numberOfSlots; i++) {
						if (this.slots [i].getWeapon () != null) {
								nb++;
						}
				}
				return nb;
		}

		/// <summary>
		/// A slot counts only when its element carries a Box component.
		/// </summary>
		public int nbBoxOnBoard () {
				int total = 0;
				Slot lSlot;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = slots [i];
						if (lSlot.getElement () != null && lSlot.getElement ().GetComponent<Box> () != null) {
								total++;
						}
				}
				return total;
		}

		/// <summary>
		/// Sums the price of every weapon on the board. Each weapon slides 10 units to the left
		/// over 1.5 s and is destroyed when the slide ends. Some of the emptied slots are then
		/// refilled with boxes.
		/// </summary>
		public int deleteAllWeaponOnBoardAndGetPrice (int pComboLevel) {
				int lTotal = 0;
				int lNewRand = 0;
				Slot lSlot;
				Int16 lNatureMax;
				int lComboLevel = pComboLevel;
                // The number of boxes is the combo level capped at the league value plus one. For
                // example, combo 4 with a league value of 1 gives 2 boxes, and combo 1 gives 1 box
                // in any league.
                if (lComboLevel > (int)this.game.league+1) {
					lComboLevel = (int)this.game.league + 1;
				}
				List<Slot> lListOfSlot = new List<Slot>();
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = slots [i];
						if (lSlot.getWeapon() != null) {
								lTotal += lSlot.getWeapon().getPrice();
								lNatureMax = lSlot.getWeapon().getMaxNature();
								iTween.MoveAdd(lSlot.getWeapon().gameObject, iTween.Hash("x", -10f, "time", 1.5f));
								lSlot.destroyElement (1.5f);
								lListOfSlot.Add(lSlot);
						}
				}
				// Shuffling spreads the boxes over random emptied slots, since createBoxes takes
				// slots from the front of the list. The 5.3 s wait lets the slides and the
				// destruction finish first.
				lListOfSlot.Shuffle();
				StartCoroutine(createBoxes(lListOfSlot, lComboLevel, 5.3f));
				return lTotal;
		}

		/// <summary>
		/// Reads listOfSlot by index from 0 to pMaxBox-1, so the list must hold at least pMaxBox
		/// slots.
		/// </summary>
		IEnumerator createBoxes (List< Slot> listOfSlot, int pMaxBox, float pDelay) {
				yield return new WaitForSeconds(pDelay);
				ItemManager lItemManager = Camera.main.GetComponent<ItemManager> ();
				Element lElement;
				for (int i = 0 ; i < pMaxBox; i++) {
					Slot lSlotTmp = listOfSlot[i];
					lElement = lItemManager.getNewItem ((int)Element.Item.BOX_LEVEL_UP);
					lSlotTmp.addElement (lElement.transform);
					lElement.transform.GetComponent<Renderer> ().sortingOrder = lSlotTmp.getIndex();
					lElement.GetComponent<Box> ().Init ();
					this.game.playSound (SoundManager.SOUND_ID.CREATE_GEM);
					// Each box falls from 8 units above with a bounce. About 0.4 s later
					// boxTouchBoard clears the slot's burn and plays the landing sound.
					iTween.MoveFrom (lElement.gameObject, iTween.Hash ("y", 8f, "time", 0.9f, "easeType", "easeOutBounce"));
					StartCoroutine (this.boxTouchBoard (lSlotTmp, 0.4f));
				}
		}

		IEnumerator boxTouchBoard (Slot pSlotTmp, float pDelay) {
				yield return new WaitForSeconds (pDelay);
				pSlotTmp.deburn ();
				this.game.playSound (SoundManager.SOUND_ID.FREEZE);
		}


		/// <summary>
		/// Stops at the first mineral of the given nature and returns false when none is found;
		/// oneMoltOnBoard does the same for molts.
		/// </summary>
		public bool oneMineralOnBoard (Int16 pNature) {
				for (int i = 0; i < this.numberOfSlots; i++) {
						if (this.slots [i].getMineral () != null && this.slots [i].getMineral ().getNature () == pNature) {
								return true;
						}
				}
				return false;
		}

		public bool oneMoltOnBoard (Int16 pNature) {
				for (int i = 0; i < this.numberOfSlots; i++) {
						if (this.slots [i].getMolt () != null && this.slots [i].getMolt ().getNature () == pNature) {
								return true;
						}
				}
				return false;
		}

		public int nbMoltOnBoard () {
				int nb = 0;
				for (int i = 0; i < this.numberOfSlots; i++) {
						if (this.slots [i].getMolt () != null) {
								nb++;
						}
				}
				return nb;
	  }

    public int nbElementOnBoard () {
      int nb = 0;
      for (int i = 0; i < this.numberOfSlots; i++) {
        if (this.slots [i].getElement () != null) {
          nb++;
        }
      }
      return nb;
    }

		/// <summary>
		/// The parameterless form rerolls every magic slot from scratch.
		/// </summary>
		public void reinitMagicSlot () {
			reinitMagicSlot (true);
		}

		/// <summary>
		/// Clears or counts the existing magic slots and removes stones with id 37 on every call.
		/// It then marks random free slots as magic until Blacksmith's count is reached, giving one
		/// magic to the element or weapon a new magic slot already holds. For example, with pReinit
		/// false, 2 existing magic slots and a quota of 3, only one slot is added.
		/// </summary>
		public void reinitMagicSlot (bool pReinit) {
				int lAlreayMagic = 0;
				if (this.slots != null) {
						Slot lSlot;
						for (int i = 0; i < this.numberOfSlots; i++) {
								lSlot = this.slots [i];
								if (lSlot.isMagic ()) {
										if (pReinit) {
												lSlot.setMagic (false);
										} else {
												lAlreayMagic++;
										}
								}
								if (lSlot.getElement () != null && lSlot.getElement ().GetComponent<Stone> () != null 
										&& lSlot.getElement ().GetComponent<Stone> ().getId () == 37) {
										Destroy (lSlot.getElement ().gameObject);
								}

						}
						int lNewRand;
						Transform lTransform;
						// When pReinit is false, the slots that are already magic count toward the
						// quota and only the shortfall is added. It stops early when no free, non
						// magic slot is left.
						for (int i = lAlreayMagic; i < Blacksmith.Instance.getNumberOfMagicSlots () && Array.Exists (this.slots, lFreeSlot => !lFreeSlot.isMagic () && lFreeSlot.isFree ()); i++) {
								// Random slots are tried until enough free, non magic ones are
								// found. A failed try undoes the i++ with i--.
								lNewRand = UnityEngine.Random.Range (0, this.numberOfSlots);
								lSlot = this.slots [lNewRand];
								if (!lSlot.isMagic () && lSlot.isFree ()) {
										lSlot.setMagic (true);
										lTransform = lSlot.getElement ();
										if (lTransform != null && lTransform.GetComponent<Element> () != null) {
												lTransform.GetComponent<Element> ().addMagic (1);
										} else if (lTransform != null && lTransform.GetComponent<Weapon> () != null) {
												lTransform.GetComponent<Weapon> ().addMagic (1);
										}
								} else {
										i--;
								}
						}
				}
		}

		/// <summary>
		/// Nothing happens before Awake has built the slots; the same guard protects
		/// defreezeAllSlots and hasNoBurnSlot.
		/// </summary>
		public void deburnAllSlots () {
				if (this.slots != null) {
						for (int i = 0; i < this.numberOfSlots; i++) {
								this.slots [i].deburn ();
						}
				}
		}

		public void defreezeAllSlots () {
				if (this.slots != null) {
						for (int i = 0; i < this.numberOfSlots; i++) {
								this.slots [i].setFreeze (false);
						}
				}
		}

		/// <summary>
		/// Also returns true while the slots array does not exist yet.
		/// </summary>
		public bool hasNoBurnSlot () {
				if (this.slots != null) {
						for (int i = 0; i < this.numberOfSlots; i++) {
								if (this.slots [i].isBurnt ()) {
										return false;
								}
						}
				}
				return true;
		}

		/// <summary>
		/// Only occupied slots that are not already burning are burned; empty slots and burning
		/// slots are left as they are.
		/// </summary>
		public void burnAllSlotsWithSomething () {
				{
						Slot lSlot;
						for (int i = 0; i < this.numberOfSlots; i++) {
								lSlot = this.slots [i];
								if (!lSlot.isEmpty () && !lSlot.isBurnt ()) {
										lSlot.burn ();
								}
						}
				}
		}

		public void burnOneColumn (short pColumn) {
				Slot lSlot;
				for (short i = 0; i < this.numberOfLine; i++) {
						lSlot = this.getSlot (i, pColumn);
						lSlot.setBurn ((short)(lSlot.getBurnTurn () + 30 - i * 5), true);
				}
		}

		/// <summary>
		/// Same fading burn along a line, by column: on a 6-column board column 0 gains 30 turns
		/// and column 5 only 5.
		/// </summary>
		public void burnOneLine (short pLine) {
				Slot lSlot;
				for (short j = 0; j < this.numberOfColumn; j++) {
						lSlot = this.getSlot (pLine, j);
						lSlot.setBurn ((short)(lSlot.getBurnTurn () + 30 - j * 5), true);
				}
		}

		/// <summary>
		/// Freezes the outer ring of slots; on a 5x6 board that is 18 of the 30 slots, which leaves
		/// the central 3x4 block open.
		/// </summary>
		public void freezeForTournament () {
				Slot lSlot;
				for (short i = 0; i < this.numberOfLine; i++) {
						for (short j = 0; j < this.numberOfColumn; j++) {
								lSlot = this.getSlot (i, j);

								if (i == 0 || i == (this.numberOfLine - 1) || j == 0 || j == (this.numberOfColumn - 1)) {
										lSlot.setFreeze (true);
								}
						}
				}
		}

		/// <summary>
		/// Four corners plus (2,2) and (2,3), which are indexes 14 and 15 on a 5x6 board.
		/// </summary>
		public void freezeInCornerForTournament () {
				List<Slot> lListOfSlot = new List<Slot> ();
				lListOfSlot.Add (this.getSlot (0, 0));
				lListOfSlot.Add (this.getSlot (0, (short)(this.numberOfColumn - 1)));
				lListOfSlot.Add (this.getSlot ((short)(this.numberOfLine - 1), (short)(this.numberOfColumn - 1)));
				lListOfSlot.Add (this.getSlot ((short)(this.numberOfLine - 1), 0));
				lListOfSlot.Add (this.getSlot (2, 2));
				lListOfSlot.Add (this.getSlot (2, 3));
				foreach (Slot lSlot in lListOfSlot) {
						lSlot.setFreeze (true);
				}
		}

		/// <summary>
		/// Each slot has a 1 in 4 chance, since Range(0, 4) returns 0 to 3, to get a pooled
		/// mineral. Its nature is 1 to 4, because the integer upper bound of Range is exclusive.
		/// </summary>
		public void placeMineralRandomForTournament () {
				Slot lSlot;
				Mineral lMineral;
				for (Int16 i = 0; i < this.numberOfSlots; i++) {
						if (UnityEngine.Random.Range (0, 4) == 0) {
								lMineral = GameObjectPoolManager.getObject (this.mineralGun.mineralPrefab.gameObject).GetComponent <Mineral> ();
								lMineral.setNature ((Int16)UnityEngine.Random.Range (1, 5));
								this.slots [i].addElement (lMineral.transform);
						}
				}
		}

		/// <summary>
		/// IRON gets no boxes. GOLD gets the four corners and the centre of its 5x5 grid. NETHERIUM
		/// gets the two orthogonal neighbours of each corner of its 5x6 grid. The sorting order
		/// equals the slot index, so boxes further down or further right draw over earlier ones.
		/// </summary>
		public void placeBoxIceForTournament (Constants.LEAGUE_ID pLeague) {
				List<Slot> lListOfSlot = new List<Slot> ();

				switch (pLeague) {
						case Constants.LEAGUE_ID.IRON:
								break;
						case Constants.LEAGUE_ID.GOLD:
								lListOfSlot.Add (this.getSlot (4, 4));
								lListOfSlot.Add (this.getSlot (0, 4));
								lListOfSlot.Add (this.getSlot (4, 0));
								lListOfSlot.Add (this.getSlot (0, 0));
								lListOfSlot.Add (this.getSlot (2, 2));
								break;
						case Constants.LEAGUE_ID.NETHERIUM:
								lListOfSlot.Add (this.getSlot (0, 1));
								lListOfSlot.Add (this.getSlot (1, 0));
								lListOfSlot.Add (this.getSlot (3, 5));
								lListOfSlot.Add (this.getSlot (4, 4));
								lListOfSlot.Add (this.getSlot (1, 5));
								lListOfSlot.Add (this.getSlot (0, 4));
								lListOfSlot.Add (this.getSlot (3, 0));
								lListOfSlot.Add (this.getSlot (4, 1));
								break;
				}
				Element lElement;
				ItemManager lItemManager = Camera.main.GetComponent<ItemManager> ();
				foreach (Slot lSlot in lListOfSlot) {
						lElement = lItemManager.getNewItem ((int)Element.Item.BOX_LEVEL_UP);
						lElement.GetComponent<Box> ().Init ();
						lSlot.addElement (lElement.transform);
						lElement.transform.GetComponent<Renderer> ().sortingOrder = lSlot.getIndex();
				}

		}

		/// <summary>
		/// Corners and centre of a 5x5 area, each with a random nature from 1 to 4. The coordinates
		/// need at least 5 lines and 5 columns.
		/// </summary>
		public void placeMineralForTournamentOre () {
				Mineral lMineral;
				List<Slot> lListOfSlot = new List<Slot> ();
				lListOfSlot.Add (this.getSlot (0, 0));
				lListOfSlot.Add (this.getSlot (4, 4));
				lListOfSlot.Add (this.getSlot (0, 4));
				lListOfSlot.Add (this.getSlot (4, 0));
				lListOfSlot.Add (this.getSlot (2, 2));
				foreach (Slot lSlot in lListOfSlot) {
						lMineral = GameObjectPoolManager.getObject (this.mineralGun.mineralPrefab.gameObject).GetComponent <Mineral> ();
						lMineral.setNature ((Int16)UnityEngine.Random.Range (1, 5));
						lSlot.addElement (lMineral.transform);
				}
		}

		/// <summary>
		/// Same five slots as the ore layout, but the four corner minerals are also frozen while
		/// the centre one is left free.
		/// </summary>
		public void placeMineralForTournamentGold () {
				Mineral lMineral;
				List<Slot> lListOfSlot = new List<Slot> ();
				lListOfSlot.Add (this.getSlot (0, 0));
				lListOfSlot.Add (this.getSlot (4, 4));
				lListOfSlot.Add (this.getSlot (0, 4));
				lListOfSlot.Add (this.getSlot (4, 0));
				foreach (Slot lSlot in lListOfSlot) {
						lMineral = GameObjectPoolManager.getObject (this.mineralGun.mineralPrefab.gameObject).GetComponent <Mineral> ();
						lMineral.setNature ((Int16)UnityEngine.Random.Range (1, 5));
						lSlot.addElement (lMineral.transform);
						lSlot.setFreeze (true);
				}

				lListOfSlot = new List<Slot> ();
				lListOfSlot.Add (this.getSlot (2, 2));
				foreach (Slot lSlot in lListOfSlot) {
						lMineral = GameObjectPoolManager.getObject (this.mineralGun.mineralPrefab.gameObject).GetComponent <Mineral> ();
						lMineral.setNature ((Int16)UnityEngine.Random.Range (1, 5));
						lSlot.addElement (lMineral.transform);
				}
		}

		/// <summary>
		/// Twelve frozen minerals: each corner of the 5x5 area with its two orthogonal neighbours.
		/// On a 6-column board, column 4 is one column short of the right edge.
		/// </summary>
		public void placeMineralForTournamentNetherium () {
				Mineral lMineral;
				foreach (Slot lSlot in new List<Slot>() {
						this.getSlot (0, 0),
								this.getSlot (0, 1),
								this.getSlot (1, 0),
								this.getSlot (4, 4),
								this.getSlot (3, 4),
								this.getSlot (4, 3),
								this.getSlot (0, 4),
								this.getSlot (1, 4),
								this.getSlot (0, 3),
								this.getSlot (4, 0),
								this.getSlot (3, 0),
								this.getSlot (4, 1)
				}) {
						lMineral = GameObjectPoolManager.getObject (this.mineralGun.mineralPrefab.gameObject).GetComponent <Mineral> ();
						lMineral.setNature ((Int16)UnityEngine.Random.Range (1, 5));
						lSlot.addElement (lMineral.transform);
						lSlot.setFreeze (true);
				}
		}

		/// <summary>
		/// Same outer ring as freezeForTournament, with every ring slot set to 30 burn turns.
		/// </summary>
		public void burnForTournament () {
				Slot lSlot;
				for (short i = 0; i < this.numberOfLine; i++) {
						for (short j = 0; j < this.numberOfColumn; j++) {
								lSlot = this.getSlot (i, j);

								if (i == 0 || i == (this.numberOfLine - 1) || j == 0 || j == (this.numberOfColumn - 1)) {
										lSlot.setBurn (30, true);
								}
						}
				}
		}

		/// <summary>
		/// Takes a cloud effect from the pool, puts it on the slot and passes the slot index to
		/// displayClouds.
		/// </summary>
		public void displayBurnGFX (Slot pSlot) {
				CloudGFX lCloudGfx = GameObjectPoolManager.getCloud (this.cloudGfxPrefab);
				lCloudGfx.transform.position = pSlot.transform.position;
				Int16 lIndex = pSlot.getIndex ();
				lCloudGfx.displayClouds (lIndex);
		}

		public bool slotIsBurnt (Slot pSlot) {
			return pSlot != null && pSlot.isBurnt ();
		}

		/// <summary>
		/// Each sausage or water drop is destroyed and then detached with removeElement, so the
		/// slot no longer refers to the destroyed object.
		/// </summary>
		public void destroyAllSausagesAndDrops () {
				if (this.slots != null) {
						Slot lSlot;
						for (int i = 0; i < this.numberOfSlots; i++) {
								lSlot = this.slots [i];
								if (!lSlot.isEmpty ()) {
										if (lSlot.getElement ().GetComponent<Sausage> () != null || lSlot.getElement ().GetComponent<WaterDrop> () != null) {
												Destroy (lSlot.getElement ().gameObject);
												lSlot.removeElement ();
										}
								}
						}
				}
		}

		/// <summary>
		/// Raises every gem by one nature step; gems already at MINERAL_NATURE_MAX stay as they
		/// are. levelupAllMinerals does the same for minerals.
		/// </summary>
		public void levelupAllGems () {
				Slot lSlot;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						if (!lSlot.isEmpty () && lSlot.getElement ().GetComponent<Gem> () != null) {
								Gem lGem = lSlot.getElement ().GetComponent<Gem> ();
								if (lGem.getNature () < Constants.MINERAL_NATURE_MAX) {
										lGem.setNature ((Int16)(lGem.getNature () + 1));
								}
						}
				}
		}

		/// <summary>
		/// Each gem adds one to the inventory and then flies to the inventory button, which opens
		/// and closes once per collected gem.
		/// </summary>
		public void collectGems () {
				Slot lSlot;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						if (!lSlot.isEmpty () && lSlot.getElement ().GetComponent<Gem> () != null) {
								Gem lGem = lSlot.getElement ().GetComponent<Gem> ();
								this.game.getInventory ().addQte (lGem.transform, 1);
								lSlot.destroyElementWithAnimation (this.btInventory.transform.position);
								this.btInventory.openWaitAndClose ();
						}
				}
		}

		public void levelupAllMinerals () {
				Slot lSlot;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						if (!lSlot.isEmpty () && lSlot.getElement ().GetComponent<Mineral> () != null) {
								Mineral lMineral = lSlot.getElement ().GetComponent<Mineral> ();
								if (lMineral.getNature () < Constants.MINERAL_NATURE_MAX) {
										lMineral.setNature ((Int16)(lMineral.getNature () + 1));
								}
						}
				}
		}

		public void destroyAllElement () {
				destroyAllElement (false);
		}

		/// <summary>
		/// The flag is passed straight to each occupied slot's destroyElement; the parameterless
		/// form passes false.
		/// </summary>
		public void destroyAllElement (bool pForUndo) {
				Slot lSlot;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						if (!lSlot.isEmpty ()) {
								lSlot.destroyElement (pForUndo);
						}
				}
		}

		/// <summary>
		/// Minerals and gems are added to the inventory and animated toward the inventory button.
		/// Any other item is animated away without being stored.
		/// </summary>
		public void saveAllObjectsInInventory () {
				Slot lSlot;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						if (!lSlot.isEmpty ()) {
								if (lSlot.getMineral () != null || lSlot.getGem () != null) {
										game.getInventory ().addQte (lSlot.getElement (), 1);
										lSlot.destroyElementWithAnimation (this.btInventory.transform.position);
								} else {
										lSlot.destroyElementWithAnimation ();
								}
						}
				}
		}

		/// <summary>
		/// Returns false as soon as one free slot is found.
		/// </summary>
		public bool boardIsFull () {
				for (int i = 0; i < this.numberOfSlots; i++) {
						if (this.slots [i].isFree ()) {
								return false;
						}
				}
				return true;
		}

		/// <summary>
		/// Advances every slot by one turn and notes whether any slot is free. It then applies the
		/// season effects, and when no slot is free and no fusion is running it starts the delayed
		/// game-over check.
		/// </summary>
		public void updateTurnAllSlots () {
				bool free = false;
				Slot lSlot;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						lSlot.updateTurn ();
						if (lSlot.isFree ()) {
								free = true;
						}
				}
				if (this.game.session.isWeatherEffect ()) {//S'il y a un effet météo
						if (this.game.session.getSeasonId () == 3) { //Et que la saison est la pluie 
								// During rain a drop falls on turns 1, 4, 7 and so on, whenever
								// the turn count leaves a remainder of 1 modulo 3.
								if (Mathf.Abs (this.game.session.getNbTurn () % 3) == 1) {
										this.game.board.addWaterDrop ();
								}

						} else if (this.game.session.getSeasonId () == 4) {//Et que la saison est la fraîcheur 
								// Turns 1, 21, 41 and so on freeze one random unfrozen slot.
								if (Mathf.Abs (this.game.session.getNbTurn () % 20) == 1) {//Tous les 20 tours
										this.game.board.freezeRandomSlot ();
								}
						}
				}
				if (!free && !this.duringFusion) {
						StartCoroutine (checkGameOver ());
				}
		}

		/// <summary>
		/// The drop targets a random slot, occupied or not, and clears its burn at once. The drop
		/// sprite falls 10 units in 0.2 s, turns transparent right after, and is destroyed after
		/// 1.6 s.
		/// </summary>
		public void addWaterDrop () {
				Slot lSlot = this.slots [UnityEngine.Random.Range (0, this.numberOfSlots)];
				WaterDrop lWaterDrop = Instantiate (this.waterDrop, lSlot.transform.position, Quaternion.identity) as WaterDrop;
				lWaterDrop.init ();
				lSlot.deburn ();
				iTween.MoveFrom (lWaterDrop.gameObject, iTween.Hash ("y", 10f, "time", 0.2f));
				iTween.FadeTo (lWaterDrop.gameObject, iTween.Hash ("a", 0f, "time", 0.01f, "delay", 0.2f));
				this.game.playSoundDelay (SoundManager.SOUND_ID.WATER_DROP, 0.2f);
				Destroy (lWaterDrop.gameObject, 1.6f);
		}

		/// <summary>
		/// Waits 1 s so that running fusions and delayed placements can settle, then checks again.
		/// It declares game over only when no fusion runs, the game is not already over, and no
		/// slot is free.
		/// </summary>
		public IEnumerator checkGameOver () {
				yield return new WaitForSeconds (1f);
				Boolean oneSlotFree = false;
				if (!this.duringFusion && !this.game.gameIsOver ()) {
						int i = 0;
						while (i < this.numberOfSlots && !oneSlotFree) {
								if (this.slots [i].isFree ()) {
										oneSlotFree = true;
								}
								i++;
						}

						if (!oneSlotFree) {
								this.game.makeGameOver ();
						}
				}

		}

		/// <summary>
		/// Ends any drag and clears the game's current slot.
		/// </summary>
		public void reinitAllSlotsCollider () {
				this.duringDrag = false;
				this.game.setCurrentSlot (null);
		}

		/// <summary>
		/// Clears every burn and gives each element a light Rigidbody2D with a random push, x
		/// between -5 and 5 and y between 10 and 20. Under 2D gravity the pieces jump up and then
		/// fall off the board.
		/// </summary>
		public void displayBoardGameOver () {
				Slot lSlot;
				Transform lTransformGem;
				Rigidbody2D lRigidbody2D;
				for (int i = 0; i < this.numberOfSlots; i++) {
						lSlot = this.slots [i];
						lTransformGem = lSlot.getElement ();
						lSlot.deburn ();
						if (lTransformGem != null) {
								lTransformGem.gameObject.AddComponent<Rigidbody2D> ();
								lRigidbody2D = lTransformGem.transform.gameObject.GetComponent<Rigidbody2D> ();
								lRigidbody2D.mass = 0.1f;
								lRigidbody2D.drag = 0;

								lRigidbody2D.AddForce (new Vector2 (UnityEngine.Random.Range (-5f, 5f), UnityEngine.Random.Range (10f, 20f)));
						}
				}
		}

		//Permettra de récupérer les slots autour du slot en cours de drag
		public Slot getSlotAbove (Int16 pIndex) {
				// The top line has no slot above: on a 6-column board index 3 gives null, while
				// index 9 gives slots[3].
				if (pIndex - this.numberOfColumn >= 0) {
						return this.slots [pIndex - this.numberOfColumn];

				}
				return null;
		}

		public Slot getSlotBelow (Int16 pIndex) {
				// The bottom line has no slot below; on a 5x6 board index 24 plus 6 reaches 30,
				// which is out of range, so the method returns null.
				if (pIndex + this.numberOfColumn < this.numberOfSlots) {
						return this.slots [pIndex + this.numberOfColumn];

				}
				return null;
		}

		public Slot getSlotRight (Int16 pIndex) {
				// The last column has no right neighbour: with 6 columns, index 5 gives (5+1) % 6
				// = 0 and returns null instead of wrapping round to slot 6.
				if ((pIndex + 1) % this.numberOfColumn != 0) {
						return this.slots [pIndex + 1];

				}
				return null;
		}

		public Slot getSlotLeft (Int16 pIndex) {
				// The first column has no left neighbour: index 6 gives 6 % 6 = 0, so slot 5 at
				// the end of the line above is not returned.
				if (pIndex % this.numberOfColumn != 0) {
						return this.slots [pIndex - 1];

				}
				return null;
		}

		/// <summary>
		/// Returns up to four orthogonal neighbours in the order above, below, left, right; edge
		/// slots give three and corner slots give two.
		/// </summary>
		public List<Slot> getDirectAjacentSlots (Slot pSlot) {
				List<Slot> lListSlots = new List<Slot> ();
				Int16 lIndex = pSlot.getIndex ();
				Slot lAdjSlot = this.getSlotAbove (lIndex);

				if (lAdjSlot != null) {
						lListSlots.Add (lAdjSlot);
				}

				lAdjSlot = this.getSlotBelow (lIndex);
				if (lAdjSlot != null) {
						lListSlots.Add (lAdjSlot);
				}

				lAdjSlot = this.getSlotLeft (lIndex);
				if (lAdjSlot != null) {
						lListSlots.Add (lAdjSlot);
				}

				lAdjSlot = this.getSlotRight (lIndex);
				if (lAdjSlot != null) {
						lListSlots.Add (lAdjSlot);
				}

				return lListSlots;
		}

    //Slots around this slot (including diagonals and two steps away)
    //        0
    //     1  2  3
    //  4  5  x  6  7
    //     8  9 10
    //       11
		private Slot[] getAllAdjacentSlots (Slot pSlot) {
				// Example on a 6-column board for index 14: entries 0 to 11 are 2, 7, 8, 9, 12,
				// 13, 15, 16, 19, 20, 21 and 26. Entries that fall off the board stay null.
				Int16 lIndex = pSlot.getIndex ();
				Int16 lIndexAdj;
				Slot[] lSlots = new Slot[12];
				lSlots [2] = this.getSlotAbove (lIndex);
				if (lSlots [2] != null) {
						lIndexAdj = lSlots [2].getIndex ();
						lSlots [0] = this.getSlotAbove (lIndexAdj);
						lSlots [1] = this.getSlotLeft (lIndexAdj);
						lSlots [3] = this.getSlotRight (lIndexAdj);
				}
				// Diagonals 1, 3, 8 and 10 are written by two branches. Both paths reach the same
				// slot, or null at an edge, so the later write never changes the result.
				lSlots [5] = this.getSlotLeft (lIndex);
				if (lSlots [5] != null) {
						lIndexAdj = lSlots [5].getIndex ();
						lSlots [4] = this.getSlotLeft (lIndexAdj);
						lSlots [1] = this.getSlotAbove (lIndexAdj);
						lSlots [8] = this.getSlotBelow (lIndexAdj);
				}
				lSlots [6] = this.getSlotRight (lIndex);
				if (lSlots [6] != null) {
						lIndexAdj = lSlots [6].getIndex ();
						lSlots [7] = this.getSlotRight (lIndexAdj);
						lSlots [3] = this.getSlotAbove (lIndexAdj);
						lSlots [10] = this.getSlotBelow (lIndexAdj);
				}
				lSlots [9] = this.getSlotBelow (lIndex);
				if (lSlots [9] != null) {
						lIndexAdj = lSlots [9].getIndex ();
						lSlots [11] = this.getSlotBelow (lIndexAdj);
						lSlots [8] = this.getSlotLeft (lIndexAdj);
						lSlots [10] = this.getSlotRight (lIndexAdj);
				}


				return lSlots;
		}

		/// <summary>
		/// Fuses same-nature minerals into the mineral in pSlot and raises its nature by one.
		/// pNbConsecutiveFusion counts the steps already done in this chain and starts at 0 for a
		/// fresh drop.
		/// </summary>
		public void checkMineralFusion (Slot pSlot, int pNbConsecutiveFusion) {
				// Without the skill at index 0 no mineral fusion happens, and duringFusion is left
				// unchanged.
				if (Blacksmith.Instance.getSkillLevel (0) > 0) {
						this.duringFusion = true;
						Slot[] adjacentSlots = getAllAdjacentSlots (pSlot);
						Int16 lNature = pSlot.getMineralNature ();
						int lNbConsecutiveFusion = pNbConsecutiveFusion;
						// Each orthogonal neighbour that matches opens its three outer slots, so a
						// diagonal slot or one two steps away counts only when it joins through a
						// matching neighbour. The Contains test stops a diagonal reached from two
						// sides from counting twice.
						ArrayList lAdjMineralSlot = new ArrayList ();

						//[2]
						if (checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [2], lNature)) {
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [0], lNature);
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [1], lNature);
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [3], lNature);
						}
						//[9]
						if (checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [9], lNature)) {
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [11], lNature);
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [8], lNature);
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [10], lNature);
						}
						//[5]
						if (checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [5], lNature)) {
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [4], lNature);
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [1], lNature);
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [8], lNature);
						}
						//[6]
						if (checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [6], lNature)) {
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [7], lNature);
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [3], lNature);
								checkAndAddMineral (ref lAdjMineralSlot, ref adjacentSlots [10], lNature);
						}
						Int16 lNbMineralSlot = (Int16)lAdjMineralSlot.Count;
						// Two matching minerals around the placed one are enough to fuse; a
						// mineral at MINERAL_NATURE_MAX never fuses and ends the chain.
						if (lNbMineralSlot >= 2 && lNature < Constants.MINERAL_NATURE_MAX) {
								lNbConsecutiveFusion++;

								// Only the placed mineral is upgraded. The neighbours give it
								// their magic, slide into it for 0.2 s and are then destroyed.
								pSlot.getMineral ().setNature ((Int16)(lNature + 1));
								iTween.Stop (pSlot.getElement ().gameObject);
								pSlot.getElement ().transform.localScale = new Vector3 (1f, 1f, 1f);
								iTween.PunchScale (pSlot.getElement ().gameObject, iTween.Hash ("amount", new Vector3 (lNature / 2f, lNature / 2f, 0f), "time", 0.3f));
								Blacksmith.Instance.createMineral (pSlot.getMineral ());


								foreach (Slot lCurSlot in lAdjMineralSlot) {
										pSlot.getMineral ().addMagic (lCurSlot.getMineral ().getMagic ());
										iTween.MoveTo (lCurSlot.getElement ().gameObject, pSlot.transform.position, 0.2f);
										iTween.ScaleTo (lCurSlot.getElement ().gameObject, new Vector3 (0.3f, 0.3f, 0.3f), 0.2f);
										lCurSlot.destroyElement (0.2f);
								}
								// The merge sound id is 18 plus nature minus 1, capped at 21:
								// nature 1 plays 18, and nature 4 or higher plays 21.
								int lMergeSoundId = lNature - 1;
								if (lMergeSoundId > 3) {
										lMergeSoundId = 3;
								}
								this.game.playSound ((SoundManager.SOUND_ID)(18 + lMergeSoundId));


								ParticleSystem lFeedBackParticle = this.feedbackFusion [lNbConsecutiveFusion - 1];
								lFeedBackParticle.transform.position = pSlot.transform.position;
								lFeedBackParticle.Play ();
								// The chain continues through waitForNextFusion, which tests the
								// same slot again with the raised nature. duringFusion stays true
								// until a test fails.
								StartCoroutine (this.waitForNextFusion (pSlot, lNbConsecutiveFusion));
								// Score is minerals absorbed times old nature times chain step.
								// Three nature-2 minerals in a first fusion give 3 * 2 * 1 = 6; if
								// the new nature-3 mineral then absorbs two more, that step gives
								// 2 * 3 * 2 = 12.
								this.game.addToScore (lNbMineralSlot * lNature * lNbConsecutiveFusion, pSlot.transform.position);
						} else {
								this.duringFusion = false;
						}
				}
		}

		/// <summary>
		/// Returns true only when the slot was newly added, so a neighbour that was already
		/// collected does not open its outer slots a second time.
		/// </summary>
		private bool checkAndAddMineral (ref ArrayList pAdjMineralSlot, ref Slot pSlot, Int16 pNature) {
				if (pSlot != null && pSlot.getMineralNature () == pNature && !pAdjMineralSlot.Contains (pSlot)) {
						pAdjMineralSlot.Add (pSlot);
						return true;
				}
				return false;
		}

		/// <summary>
		/// Waits 0.1 s, then tests whatever now sits in the slot: a mineral continues the chain
		/// with its step count, and a molt gets a molt fusion. The tournament view update and the
		/// delayed game-over check run in every case.
		/// </summary>
		public IEnumerator waitForNextFusion (Slot pSlot, int pNbConsecutiveFusion) {
				yield return new WaitForSeconds (0.1f);
				Transform lElementTransform = pSlot.getElement ();
				if (lElementTransform != null) {
						if (lElementTransform.GetComponent<Mineral> ()) {
								this.checkMineralFusion (pSlot, pNbConsecutiveFusion);
						}
						if (lElementTransform.GetComponent<Molt> ()) {
								this.checkMoltFusion (pSlot);
						}
				}
				this.game.updateTournamentView ();
				StartCoroutine (this.checkGameOver ());
		}


		/// <summary>
		/// Replaces the slot content with a new gem of pNature. The molt's magic is read before
		/// destroyElement removes the molt, so the gem keeps that magic.
		/// </summary>
		private void createGem (Slot pSlot, Int16 pNature) {
				Gem lGem = Instantiate (this.gemPrefab);
				lGem.setNature (pNature);
				if (pSlot.getMolt () != null) {
						lGem.addMagic (pSlot.getMolt ().getMagic ());
				}
				lGem.transform.GetComponent<Renderer> ().sortingLayerName = "Elements";
				Blacksmith.Instance.createGem (lGem);
				pSlot.destroyElement ();
				pSlot.addElement (lGem.transform);
				this.game.playSound (SoundManager.SOUND_ID.CREATE_GEM);
		}

		/// <summary>
		/// Pours minerals into the molt dropped in pSlot. For each orthogonal neighbour, matching
		/// partners among the listed slots form a group, and only the groups of the highest nature
		/// are poured in. The molt then becomes a gem or takes that nature and quality and tries to
		/// form weapons; with no group it goes back to where it came from.
		/// </summary>
		public void checkMoltFusion (Slot pSlot) {
				this.duringFusion = true;
				var adjacentSlots = getAllAdjacentSlots (pSlot);
				Int16 lMaxMinNature = -1;
				Int16 lTmpMinNature;
				Int16 lNbMolt = 0;
				ArrayList lAdjMineralSlot = new ArrayList ();

				//[2]
				lMaxMinNature = checkAndAddMineralForMolt (ref lAdjMineralSlot,
						adjacentSlots [2],
						new Slot[] {
								adjacentSlots [0], //Top
								adjacentSlots [1], //Left
								adjacentSlots [3], //Right
								adjacentSlots [5],
								adjacentSlots [9],
								adjacentSlots [6]
						});
				//[5]
				lTmpMinNature = checkAndAddMineralForMolt (ref lAdjMineralSlot,
						adjacentSlots [5],
						new Slot[] {
								adjacentSlots [1], //Top
								adjacentSlots [4], //Left
								adjacentSlots [8], //Bot
								adjacentSlots [9],
								adjacentSlots [6] //Right of right
						}
				);
				// Keeps the highest group nature, where -1 means no group. Example: a nature-2
				// pair above and a nature-3 pair below give 3.
				lMaxMinNature = ((lTmpMinNature > lMaxMinNature) ? lTmpMinNature : lMaxMinNature);

				//[9]
				lTmpMinNature = checkAndAddMineralForMolt (ref lAdjMineralSlot,
						adjacentSlots [9],
						new Slot[] {
								adjacentSlots [8], //Left
								adjacentSlots [11], //Bot
								adjacentSlots [10], //Right
								adjacentSlots [6]
						}
				);
				lMaxMinNature = ((lTmpMinNature > lMaxMinNature) ? lTmpMinNature : lMaxMinNature);

				//[6]
				lTmpMinNature = checkAndAddMineralForMolt (ref lAdjMineralSlot,
						adjacentSlots [6],
						new Slot[] {
								adjacentSlots [3], //Top
								adjacentSlots [7], //Right
								adjacentSlots [10] //Bot
						}
				);
				lMaxMinNature = ((lTmpMinNature > lMaxMinNature) ? lTmpMinNature : lMaxMinNature);

				// Iterates over a clone because minerals below the highest nature are removed from
				// the list during the loop; in the example above the nature-2 pair stays on the
				// board.
				ArrayList lAdjMineralSlotClone = (ArrayList)lAdjMineralSlot.Clone ();
				foreach (Slot lSlotTMp in lAdjMineralSlotClone) {
						if (lSlotTMp.getMineralNature () < lMaxMinNature) {
								lAdjMineralSlot.Remove (lSlotTMp);
						}
				}
				// lNbMolt counts only the minerals still present, and the molt takes the magic of
				// each one it absorbs.
				if (lAdjMineralSlot.Count > 0) {
						foreach (Slot lCurSlot in lAdjMineralSlot) {
								if (lCurSlot.getElement () != null) {
										pSlot.getMolt ().addMagic (lCurSlot.getMineral ().getMagic ());
										iTween.MoveTo (lCurSlot.getElement ().gameObject, pSlot.transform.position, 0.15f);
										lCurSlot.destroyElement (0.2f);
										lNbMolt++;
								}
						}
				}

				if (lNbMolt > 0) {
						//Move it if it the current mold or to an inventory
						if (pSlot.getMolt () == this.slotMolds.getCurrentMold () || this.btInventory == null) {
								this.slotMolds.moltPlaceInBoard ();
						} else {
								this.btInventory.elementPlaceInBoard ();
						}

						// Score is minerals poured times nature; for example, 4 minerals of nature
						// 3 give 12.
						this.game.addToScore (lNbMolt * lMaxMinNature, pSlot.transform.position);

						// Molt types 0 to 3 have a creation effect, tinted with
						// colorByMineralNature[nature - 1].
						if (pSlot.getMolt ().getType () <= 3) {
								ParticleSystem lCreateMoltParticle = this.createMoltParticle [pSlot.getMolt ().getType ()];
								lCreateMoltParticle.startColor = this.colorByMineralNature [lMaxMinNature - 1];
								lCreateMoltParticle.transform.setXYPositions (pSlot.transform.position.x, pSlot.transform.position.y + 0.15f);
								lCreateMoltParticle.Play ();
						}


						//Convert to Gem
						if (pSlot.getMolt ().getType () == 3) {
								// A type 3 molt becomes a gem of the poured nature at once and
								// never starts a weapon fusion. Other types take the nature and a
								// quality from the nature and the mineral count, then try to form
								// weapons with nearby molts.
								this.createGem (pSlot, lMaxMinNature);
						} else {
								pSlot.getMolt ().setNature (lMaxMinNature);
								this.game.playSound (SoundManager.SOUND_ID.CREATE_PIECE);
								pSlot.getMolt ().setQuality (lMaxMinNature, lNbMolt);

								//Creation d'arme en fonction de l'emplacement
								this.weaponFusion (pSlot, adjacentSlots);
						}


						//Check Bet
						if (BetManager.Instance.isOfType (Constants.BET_TYPE_ID.HEIGHT_MINERAL_IN_MOLTS) && lNbMolt >= 8) {
								// The bet is won when eight or more minerals go into a single
								// molt.
								BetManager.Instance.setBetValid (true);
						}

				} else {
						// No group was found: the molt's magic is reset, it plays its failure
						// animation, goes back to its source after 0.5 s, and is detached from the
						// slot.
						this.game.playSound (SoundManager.SOUND_ID.MOLD_GOBACK);

						pSlot.getMolt ().setMagic (0);
						pSlot.getMolt ().playBadPlacementAnim ();
						//Move it if it the current mold or to an inventory
						if (pSlot.getMolt () == this.slotMolds.getCurrentMold ()) {
								this.slotMolds.goBack (0.5f);
						} else {
								this.btInventory.goBack (0.5f);
						}
						pSlot.removeElement ();
				}
				// Cleared as soon as the fusion ends, even when weaponFusion has scheduled delayed
				// work; duringCreateWeapon covers that delayed part.
				this.duringFusion = false;
		}

		/// <summary>
		/// Adds a slot whose molt has exactly pNature, at most once; returns true only when the
		/// slot was added.
		/// </summary>
		private bool checkAndAddEmptyMolt (ref ArrayList pAdjMolt, Slot pSlot, Int16 pNature) {
				if (pSlot != null && pSlot.getMolt () != null && pSlot.getMolt ().getNature () == pNature
						&& !pAdjMolt.Contains (pSlot)) {
						pAdjMolt.Add (pSlot);
						return true;
				}
				return false;
		}

		/// <summary>
		/// Returns pSlotToTest's mineral nature when at least one listed slot holds a mineral of
		/// the same nature, and adds both slots. Otherwise it returns -1 and adds nothing, so a
		/// lone mineral is never poured.
		/// </summary>
		private Int16 checkAndAddMineralForMolt (ref ArrayList pAdjMineralSlot, Slot pSlotToTest, Slot[] slotsAdj) {
				Int16 lReturnNature = -1;
				Int16 lAwaitedNature = -1;
				if (pSlotToTest != null && pSlotToTest.isMineral ()) {
						lReturnNature = pSlotToTest.getMineralNature ();
						for (int i = 0; i < slotsAdj.Length; i++) {
								if (slotsAdj [i] != null && slotsAdj [i].isMineral () && slotsAdj [i].getMineralNature () == lReturnNature) {
										if (!pAdjMineralSlot.Contains (slotsAdj [i])) {
												pAdjMineralSlot.Add (slotsAdj [i]);
										}
										if (!pAdjMineralSlot.Contains (pSlotToTest)) {
												pAdjMineralSlot.Add (pSlotToTest);
										}
										lAwaitedNature = lReturnNature;
								}
						}
				}
				return lAwaitedNature;
		}

		/**
		 *Method to create the weapon if a molt is put.
		 */
		private bool weaponFusion (Slot pSlot, Slot[] pSlotTmps) {
				// Pairs each orthogonal neighbour holding a filled molt with the filled molts
				// around it, and every pair plus the centre molt in pSlot becomes one weapon. Each
				// unordered pair of positions appears in only one block; for example, the pair 2-5
				// is tested only in the first block. The parts, gems and bonus are then settled
				// once for all the weapons.
				ArrayList lListOfWeapons = new ArrayList ();
				HashSet<Slot> lListOfSlotsFree = new HashSet<Slot> ();
				// Starting at -1.5 gives the first weapon delay 0, the second 1.5 and the third
				// 3.0. After the blocks, lDelay holds the last weapon's delay and times the
				// cleanup, the bonus and the combo.
				float lDelay = -1.5f;
				float lDelayTmp = 1.5f;

				//We are Slot_2
				if (this.isAPartOfWeapon (ref pSlotTmps [2])) {
						//1 2
						if (this.isAPartOfWeapon (ref pSlotTmps [1])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [1], pSlotTmps [2], ref lListOfSlotsFree, lDelay));
						}
						//2 3
						if (this.isAPartOfWeapon (ref pSlotTmps [3])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [3], pSlotTmps [2], ref lListOfSlotsFree, lDelay));
						}
						//0 2
						if (this.isAPartOfWeapon (ref pSlotTmps [0])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [0], pSlotTmps [2], ref lListOfSlotsFree, lDelay));
						}
						//2 5
						if (this.isAPartOfWeapon (ref pSlotTmps [5])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [5], pSlotTmps [2], ref lListOfSlotsFree, lDelay));
						}
						//2 6
						if (this.isAPartOfWeapon (ref pSlotTmps [6])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [6], pSlotTmps [2], ref lListOfSlotsFree, lDelay));
						}
						//2 9
						if (this.isAPartOfWeapon (ref pSlotTmps [9])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [9], pSlotTmps [2], ref lListOfSlotsFree, lDelay));
						}
				}

				//We are Slot_5
				if (this.isAPartOfWeapon (ref pSlotTmps [5])) {
						//1 5
						if (this.isAPartOfWeapon (ref pSlotTmps [1])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [1], pSlotTmps [5], ref lListOfSlotsFree, lDelay));
						}
						//4 5 
						if (this.isAPartOfWeapon (ref pSlotTmps [4])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [4], pSlotTmps [5], ref lListOfSlotsFree, lDelay));
						}
						//5 8
						if (this.isAPartOfWeapon (ref pSlotTmps [8])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [8], pSlotTmps [5], ref lListOfSlotsFree, lDelay));
						}
						//5 6
						if (this.isAPartOfWeapon (ref pSlotTmps [6])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [6], pSlotTmps [5], ref lListOfSlotsFree, lDelay));
						}
						//5 9
						if (this.isAPartOfWeapon (ref pSlotTmps [9])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [9], pSlotTmps [5], ref lListOfSlotsFree, lDelay));
						}
				}
				//We are Slot_6
				if (this.isAPartOfWeapon (ref pSlotTmps [6])) {
						//6 10
						if (this.isAPartOfWeapon (ref pSlotTmps [10])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [10], pSlotTmps [6], ref lListOfSlotsFree, lDelay));
						}
						//3 6
						if (this.isAPartOfWeapon (ref pSlotTmps [3])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [3], pSlotTmps [6], ref lListOfSlotsFree, lDelay));
						}
						//6 7
						if (this.isAPartOfWeapon (ref pSlotTmps [7])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [7], pSlotTmps [6], ref lListOfSlotsFree, lDelay));
						}
						//6 9
						if (this.isAPartOfWeapon (ref pSlotTmps [9])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [9], pSlotTmps [6], ref lListOfSlotsFree, lDelay));
						}
				}
				//We are Slot_9
				if (this.isAPartOfWeapon (ref pSlotTmps [9])) {
						//9 11
						if (this.isAPartOfWeapon (ref pSlotTmps [11])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [11], pSlotTmps [9], ref lListOfSlotsFree, lDelay));
						}
						//8 9 
						if (this.isAPartOfWeapon (ref pSlotTmps [8])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [8], pSlotTmps [9], ref lListOfSlotsFree, lDelay));
						}
						//9 10
						if (this.isAPartOfWeapon (ref pSlotTmps [10])) {
								lDelay += lDelayTmp;
								lListOfWeapons.Add (this.createWeapon (pSlot, pSlotTmps [10], pSlotTmps [9], ref lListOfSlotsFree, lDelay));
						}
				}
				// Slots are kept in a HashSet, so a slot shared by several weapons is cleared only
				// once. lArraySlots keeps the order the set gives, then room for every weapon and
				// the bonus mineral.
				Slot[] lArraySlots = new Slot[Math.Max (lListOfSlotsFree.Count, lListOfWeapons.Count + 1)];
				int lIndex = 0;
				HashSet<Slot> lListOfGemsTmp;
				Int16 lNatureMax = 0;
				Slot lSlotMax = null;
				SpriteRenderer lSpriteRenderer;
				// For each part slot, the gems orthogonally next to it are destroyed, keeping the
				// slot of the highest-nature gem. createWeapon has already read these gems, so
				// they are removed only after every weapon exists. The molt fades to half alpha
				// behind other sprites and is destroyed with the last weapon's delay.
				foreach (Slot lSlotTmp in lListOfSlotsFree) {

						lListOfGemsTmp = new HashSet<Slot> ();
						this.getSlotGemAdjToSlot (lSlotTmp, ref lListOfGemsTmp);
						foreach (Slot lGemSlot in lListOfGemsTmp) {
								if (lGemSlot != null) {
										if (lGemSlot.getGem ().getNature () > lNatureMax) {
												lNatureMax = lGemSlot.getGem ().getNature ();
												lSlotMax = lGemSlot;
										}
										lGemSlot.destroyElement ();
								}
						}

						lSpriteRenderer = lSlotTmp.getElement ().GetComponent<SpriteRenderer> ();
						lSpriteRenderer.color = new Color (1f, 1f, 1f, 0.5f);
						lSpriteRenderer.sortingOrder = -2;
						lSlotTmp.destroyElement (lDelay);
						lArraySlots [lIndex] = lSlotTmp;
						lIndex++;
				}
				// Parts shared by several weapons can free fewer slots than the weapons and the
				// bonus mineral need. The rest go to the board's other empty slots, such as those
				// of the minerals poured into the molt.
				foreach (Slot lEmptySlot in this.slots) {
						if (lIndex < lArraySlots.Length && lEmptySlot.isEmpty () && !lEmptySlot.isWaitingForElement && !lListOfSlotsFree.Contains (lEmptySlot)) {
								lArraySlots [lIndex++] = lEmptySlot;
						}
				}
				lIndex = 0;
				// Tracks the lowest weapon nature and the highest weapon max nature for the bonus
				// mineral; the maximum starts at 1.
				Int16 lMaxWNature = 1;
				Int16 lMinWNature = Int16.MaxValue;
				foreach (Weapon lWeapon in lListOfWeapons) {
						// Each weapon scores its quality times 10.
						this.game.addToScore (lWeapon.getQuality () * 10, pSlot.transform.position);
						// The n-th weapon goes into the n-th slot of lArraySlots.
						Slot lCurSlot = lArraySlots [lIndex];
						this.createSparks (lCurSlot.transform.position.x, lCurSlot.transform.position.y);
						lCurSlot.addElement (lWeapon.transform);
						if (lWeapon.getNature () < lMinWNature) {
								lMinWNature = lWeapon.getNature ();
						}
						if (lWeapon.getMaxNature () > lMaxWNature) {
								lMaxWNature = lWeapon.getMaxNature ();
						}
						lIndex++;
				}
				//Add bonus if available
				if (BetManager.Instance.isOfType (Constants.BET_TYPE_ID.SIX_WEAPONS) && lListOfWeapons.Count == 6) {
						BetManager.Instance.setBetValid (true);
				}
				// After the loop, lIndex equals the number of weapons, so lArraySlots[lIndex] is
				// the first slot with no weapon in it. The bonus mineral drops there.
				if (lIndex > 0) {
						//Sound Weapon Creation
						this.duringCreateWeapon = true;
						this.game.playSoundDelay (SoundManager.SOUND_ID.GIVE_BONUS, lDelay + 0.8f);
						Mineral lMineral = GameObjectPoolManager.getObject (this.mineralGun.mineralPrefab.gameObject).GetComponent <Mineral> ();
						// The bonus nature depends on the level of skill 0. Above 2 it is the
						// highest max nature; at 2 it is random from lowest to highest, inclusive
						// because of the +1; otherwise it is the lowest. Example with lowest 2 and
						// highest 4: level 3 gives 4, level 2 gives 2, 3 or 4, and level 1 gives
						// 2.
						if (Blacksmith.Instance.getSkillLevel (0) > 2) {
								lMineral.setNature (lMaxWNature);
								this.game.playSoundDelay (SoundManager.SOUND_ID.GIVE_BONUS, lDelay + 0.8f);
						} else if (Blacksmith.Instance.getSkillLevel (0) > 1) {
								lMineral.setNature ((Int16)UnityEngine.Random.Range (lMinWNature, lMaxWNature + 1));
								if (lMinWNature > 1) {
										this.game.playSoundDelay (SoundManager.SOUND_ID.GIVE_BONUS, lDelay + 0.8f);
								}
						} else {
								lMineral.setNature (lMinWNature);
						}
						lMineral.transform.GetComponent<Renderer> ().sortingLayerName = "Elements";
						lMineral.transform.position = lArraySlots [lIndex].transform.position;
						iTween.Stop (lMineral.gameObject);
						iTween.MoveFrom (lMineral.gameObject, iTween.Hash ("y", 8f, "delay", lDelay + 0.5f, "time", 0.8f, "easeType", "EaseOutBounce"));
						lMineral.transform.localScale = new Vector3 (1f, 1f, 1f);
						// The flag reserves the slot until waidAndAddElement assigns the mineral
						// after lDelay + 1.3 s, so later searches for empty slots skip it in the
						// meantime.
						lArraySlots [lIndex].isWaitingForElement = true;
						StartCoroutine (waidAndAddElement (lDelay + 1.3f, lArraySlots [lIndex], lMineral.transform));

						//Add new Gem if available in Onyxite
						if (Blacksmith.Instance.getSkillLevel (1) > 1 && lSlotMax != null && UnityEngine.Random.Range (0, 4) == 0) {
								Gem lGem = Instantiate (this.gemPrefab);
								if (Blacksmith.Instance.getSkillLevel (1) > 2) {
										lGem.setNature (lNatureMax);
								} else {
										lGem.setNature (1);
								}
								this.game.playSoundDelay (SoundManager.SOUND_ID.GIVE_BONUS, lDelay + 0.8f);
								lGem.transform.GetComponent<Renderer> ().sortingLayerName = "Elements";
								lSlotMax.addElement (lGem.transform);
								iTween.MoveFrom (lGem.gameObject, iTween.Hash ("y", 8f, "delay", lDelay + 0.5f, "time", 0.8f, "easeType", "EaseOutBounce"));
						}
						// Every part slot is burned, which also thaws its neighbours and opens any
						// box among them.
						foreach (Slot lWSlot in lListOfSlotsFree) {
								this.burnSlot (lWSlot);
						}
						// lIndex equals the number of weapons and is used as the combo size.
						StartCoroutine (this.waitAndDisplayCombo (lIndex, lDelay));
				}
				return true;
		}

		IEnumerator waidAndAddElement (float pDelay, Slot pSlot, Transform pTransform) {
				yield return new WaitForSeconds (pDelay);
				// The slot's reservation is released only once the mineral is in place.
				pSlot.addElement (pTransform);
				pSlot.isWaitingForElement = false;
		}

		/// <summary>
		/// Shows the combo after the last weapon appears. Combo scores: 2 weapons give 100, 3 give
		/// 500, 4 give 1000, 5 give 5000, and 6 or more give 10000. Text size is 30 + 10n, so a
		/// combo of 3 uses 60. A single weapon skips the bonus but still reports to the tournament
		/// and clears the flag.
		/// </summary>
		IEnumerator waitAndDisplayCombo (int pNbCombo, float pDelay) {
				yield return new WaitForSeconds (pDelay);

				if (pNbCombo > 1) {
						int lScoreCombo = 100;
						switch (pNbCombo) {
								case 2:
										lScoreCombo = 100;
										break;
								case 3:
										lScoreCombo = 500;
										break;
								case 4:
										lScoreCombo = 1000;
										break;
								case 5:
										lScoreCombo = 5000;
										break;
								default:
										lScoreCombo = 10000;
										break;
						}
						this.game.addToScore (lScoreCombo, new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, 0));
						this.game.displayTextMessage ("Combo x" + pNbCombo + "!", 30 + pNbCombo * 10);
				}
				this.game.comboForTournament (pNbCombo);
				this.duringCreateWeapon = false;
				// Invoke finds the method by its name, so checkTournamentGaugeFilled must keep
				// that exact name.
				Invoke ("checkTournamentGaugeFilled", 0.8f);
		}

		void checkTournamentGaugeFilled () {
				this.game.checkTournamentGaugeFilled ();
		}

		public bool isDuringCreateWeapon () {
				return this.duringCreateWeapon;
		}

		/// <summary>
		/// Burning also thaws the slot and its four orthogonal neighbours, opening any boxes there
		/// through defroze.
		/// </summary>
		public void burnSlot (Slot pSlot) {
				pSlot.burn ();
				this.defrozAfterBurn (pSlot);
		}

		/// <summary>
		/// Magic goes only to the four orthogonal neighbours; the pillar's own slot and the
		/// diagonals are left unchanged.
		/// </summary>
		public void placeMagicPillar (Slot pSlot) {
				Slot[] lAdjacentSlots = this.getAllAdjacentSlots (pSlot);
				this.setMagicFromPillar (lAdjacentSlots [2]);
				this.setMagicFromPillar (lAdjacentSlots [5]);
				this.setMagicFromPillar (lAdjacentSlots [6]);
				this.setMagicFromPillar (lAdjacentSlots [9]);
		}

		private void setMagicFromPillar (Slot pSlot) {
				if (pSlot != null) {
						pSlot.setMagic (true);
				}
		}

		public void placePyroBomb (Slot pSlot) {
				// The centre always gets 5 burn turns. Orthogonal neighbours get 4 and diagonals
				// 3, but neighbours already burning keep their current burn. Unlike burnSlot,
				// nothing is thawed here.
				pSlot.setBurn (5, false);
				Slot[] lAdjacentSlots = this.getAllAdjacentSlots (pSlot);
				//Normal fire
				this.burnForPyro (lAdjacentSlots [2], 4);
				this.burnForPyro (lAdjacentSlots [5], 4);
				this.burnForPyro (lAdjacentSlots [6], 4);
				this.burnForPyro (lAdjacentSlots [9], 4);
				//Light fire
				this.burnForPyro (lAdjacentSlots [1], 3);
				this.burnForPyro (lAdjacentSlots [3], 3);
				this.burnForPyro (lAdjacentSlots [8], 3);
				this.burnForPyro (lAdjacentSlots [10], 3);
		}

		private void burnForPyro (Slot pSlot, short pValue) {
				if (pSlot != null && !pSlot.isBurnt ()) {
						pSlot.setBurn (pValue, false);
				}
		}

		public void defrozAfterBurn (Slot pSlot) {
				this.defroze (pSlot);
				this.defroze (this.getSlotAbove (pSlot.getIndex ()));
				this.defroze (this.getSlotBelow (pSlot.getIndex ()));
				this.defroze (this.getSlotRight (pSlot.getIndex ()));
				this.defroze (this.getSlotLeft (pSlot.getIndex ()));
		}

		/// <summary>
		/// The slot is always unfrozen. A box there bursts, hides its sprite and is destroyed after
		/// 1 s. A non-empty regular box gives, on a coin flip, a gem of nature 3 to 6 or a mineral
		/// of nature 1 to 4, which starts a new fusion chain at step 0. Other non-empty boxes give
		/// a tournament booster.
		/// </summary>
		private void defroze (Slot pSlot) {
				if (pSlot != null) {
						pSlot.setFreeze (false);
						if (pSlot.getElement () != null) {
								Box lBox = pSlot.getElement ().GetComponent<Box> ();
								if (lBox != null) {
										lBox.explode ();
										lBox.GetComponent<SpriteRenderer> ().enabled = false;
										pSlot.destroyElement (1f);
										if (!lBox.isEmpty ()) {
												if (lBox.isRegular ()) {
														if (UnityEngine.Random.Range (0, 2) == 0) {
																this.createGem (pSlot, (Int16)UnityEngine.Random.Range (3, 7));
														} else {
																Mineral lMineral = GameObjectPoolManager.getObject (this.mineralGun.mineralPrefab.gameObject).GetComponent <Mineral> ();
																lMineral.setNature ((Int16)UnityEngine.Random.Range (1, 5));
																pSlot.addElementDirect (lMineral.transform);
																lMineral.transform.localScale = new Vector3 (1, 1, 1);
																lMineral.transform.position = new Vector3 (pSlot.transform.position.x, pSlot.transform.position.y, -1f);
																StartCoroutine (this.game.board.waitForNextFusion (pSlot, 0));
														}
												} else {
														this.game.createTournamentBooster (pSlot);
												}

										}
								}
						}
				}
		}


		/// <summary>
		/// Adds up to four slots. Neighbours that are missing or hold no gem add null, which the
		/// set stores once, so callers must skip null entries.
		/// </summary>
		private void getSlotGemAdjToSlot (Slot pSlot, ref HashSet<Slot> pListOfGems) {
				//Not != null by default !
				pListOfGems.Add (this.getSlotGem (this.getSlotAbove (pSlot.getIndex ())));
				pListOfGems.Add (this.getSlotGem (this.getSlotBelow (pSlot.getIndex ())));
				pListOfGems.Add (this.getSlotGem (this.getSlotRight (pSlot.getIndex ())));
				pListOfGems.Add (this.getSlotGem (this.getSlotLeft (pSlot.getIndex ())));

		}

		private Slot getSlotGem (Slot pSlot) {
				if (pSlot != null && pSlot.getGem () != null) {
						return pSlot;
				}
				return null;
		}

		/**
		 * Create the weapon made of the molts of the 3 slots
		 */
		Weapon createWeapon (Slot pSlot1, Slot pSlot2, Slot pSlot3, ref HashSet<Slot> pListOfSlotsFree, float pDelay) {
				// Builds the weapon from pSlot1, the centre molt, and two neighbouring molts, and
				// records all three in pListOfSlotsFree for weaponFusion. Magic from each molt,
				// and later from each adjacent gem, is doubled with the magic booster.
				Weapon lWeapon = this.getWeaponFromSlots (pSlot1, pSlot2, pSlot3);
				pListOfSlotsFree.Add (pSlot1);
				pListOfSlotsFree.Add (pSlot2);
				pListOfSlotsFree.Add (pSlot3);
				int lBonus = 1;
				if (Blacksmith.Instance.isBoosterMagic ()) {
						lBonus = 2;
				}

				lWeapon.addMagic ((Int16)(pSlot1.getMolt ().getMagic () * lBonus));
				lWeapon.addMagic ((Int16)(pSlot2.getMolt ().getMagic () * lBonus));
				lWeapon.addMagic ((Int16)(pSlot3.getMolt ().getMagic () * lBonus));
				// Gems next to any of the three parts count once each because of the set. Each
				// adds its nature, doubled with the gem booster so a nature-3 gem gives 6, and its
				// magic.
				HashSet<Slot> lListSlot = new HashSet<Slot> ();
				this.getSlotGemAdjToSlot (pSlot1, ref lListSlot);
				this.getSlotGemAdjToSlot (pSlot2, ref lListSlot);
				this.getSlotGemAdjToSlot (pSlot3, ref lListSlot);

				int lBonusGem = 1;
				if (Blacksmith.Instance.isBoosterGem ()) {
						lBonusGem = 2;
				}
				foreach (Slot lSlot in lListSlot) {
						if (lSlot != null) {
								lWeapon.addGem ((Int16)(lSlot.getGem ().getNature () * lBonusGem));
								lWeapon.addMagic ((Int16)(lSlot.getGem ().getMagic () * lBonus));
						}
				}

				lWeapon.setLegendary ();

				//Qualité uniquement si c'est une arme legendaire
				if (lWeapon.isLegendary ()) {
						// Quality and characteristics are set only for legendary weapons, from
						// each molt's maximum quality for its nature.
						Int16 lMoltQuality1 = Molt.getQualityMaxByNature (pSlot1.getMolt ().getNature ());
						Int16 lMoltQuality2 = Molt.getQualityMaxByNature (pSlot2.getMolt ().getNature ());
						Int16 lMoltQuality3 = Molt.getQualityMaxByNature (pSlot3.getMolt ().getNature ());
						lWeapon.setQuality (lMoltQuality1, lMoltQuality2, lMoltQuality3);
						lWeapon.setCarac (lWeapon.getQuality (), pSlot1.getMolt ().getType (), lMoltQuality1, pSlot2.getMolt ().getType (), lMoltQuality2, pSlot3.getMolt ().getType (), lMoltQuality3, lWeapon.getType ());
				}

				// The weapon appears after pDelay; the creation sounds follow 0.6 s later.
				lWeapon.createAndAppear (pDelay);
				Blacksmith.Instance.createWeapon (lWeapon);

				//Play Sound for weapon with delay +0.6f for molt creation sound
				this.game.playSoundDelay (SoundManager.SOUND_ID.CREATE_WEAPON, pDelay + 0.6f);

				if (lWeapon.isLegendary ()) {
						this.game.playSoundDelay (SoundManager.SOUND_ID.WEAPON_LEGENDARY, pDelay + 0.6f);
				}
				//Display bubble
				game.bubbleManager.newWeaponCreated (lWeapon);

				return lWeapon;
		}

		/**
		 * retourn le type d'arme en fonction des 3 slots
		 */
		private Weapon getWeaponFromSlots (Slot pSlot1, Slot pSlot2, Slot pSlot3) {
				// Encodes the three molt types as the sum of 10^type, which ignores their order.
				// Three type-0 molts give 3, a claw; types 1, 0, 0 give 12, a sword; types 2, 2, 0
				// give 201, an armor. Any sum not listed, such as one molt each of types 0, 1 and
				// 2 (111), gives an axe.
				Int16 lType1 = pSlot1.getMolt ().getType ();
				Int16 lType2 = pSlot2.getMolt ().getType ();
				Int16 lType3 = pSlot3.getMolt ().getType ();
				int lTotTmp = (int)(Mathf.Pow (10f, lType1) + Mathf.Pow (10f, lType2) + Mathf.Pow (10f, lType3));
				switch (lTotTmp) {
						case 3:
								Claw lClaw = Instantiate (this.clawPrefab);
								lClaw.setParts (pSlot1, pSlot2, pSlot3);
								return lClaw.GetComponent<Weapon> ();

						case 300:
								Shield lShield = Instantiate (this.shieldPrefab);
								lShield.setParts (pSlot1, pSlot2, pSlot3);
								return lShield.GetComponent<Weapon> ();

						case 30:
								Stick lStick = Instantiate (this.stickPrefab);
								lStick.setParts (pSlot1, pSlot2, pSlot3);
								return lStick.GetComponent<Weapon> ();

						case 102:
								ShieldBlade lShieldBlade = Instantiate (this.shieldBladePrefab);
								lShieldBlade.setParts (pSlot1, pSlot2, pSlot3);
								return lShieldBlade.GetComponent<Weapon> ();

						case 12:
								Sword lSword = Instantiate (this.swordPrefab);
								lSword.setParts (pSlot1, pSlot2, pSlot3);
								return lSword.GetComponent<Weapon> ();

						case 21:
								Spear lSpear = Instantiate (this.spearPrefab);
								lSpear.setParts (pSlot1, pSlot2, pSlot3);
								return lSpear.GetComponent<Weapon> ();

						case 120:
								Shovel lShovel = Instantiate (this.shovelPrefab);
								lShovel.setParts (pSlot1, pSlot2, pSlot3);
								return lShovel.GetComponent<Weapon> ();

						case 210:
								Mace lMace = Instantiate (this.macePrefab);
								lMace.setParts (pSlot1, pSlot2, pSlot3);
								return lMace.GetComponent<Weapon> ();

						case 201:
								Armor lArmor = Instantiate (this.armorPrefab);
								lArmor.setParts (pSlot1, pSlot2, pSlot3);
								return lArmor.GetComponent<Weapon> ();

						default:
								Axe lAxe = Instantiate (this.axePrefab);
								lAxe.setParts (pSlot1, pSlot2, pSlot3);
								return lAxe.GetComponent<Weapon> ();
				}
		}

		private bool isAPartOfWeapon (ref Slot pSlot) {
				// A molt counts as a part only once its nature is above 0.
				if (pSlot != null && pSlot.getMolt () != null && pSlot.getMolt ().getNature () > 0) {
						return true;
				} else {
						return false;
				}
		}

		public bool isDuringFusion () {
				return this.duringFusion;
		}

		private void createSparks (float pXpos, float pYPos) {
				Instantiate (this.sparksPrefab, new Vector3 (pXpos, pYPos, 0f), Quaternion.identity);
		}

		public Int16 getColumnNumber () {
				return this.numberOfColumn;
		}

		public void displayUseObjectAnim (Vector3 pPosition) {
				ParticleSystem lUseParticleSys = Instantiate<ParticleSystem> (this.useObjectParticles);
				lUseParticleSys.transform.setXYPositions (pPosition.x, pPosition.y);
				lUseParticleSys.Play ();
				// The effect is destroyed once its duration has passed; displayUseSpell does the
				// same.
				Destroy (lUseParticleSys.gameObject, lUseParticleSys.duration);
		}

		public void displayUseSpell (Vector3 pPosition) {
				ParticleSystem lUseParticleSys = Instantiate<ParticleSystem> (this.useSpellParticles);
				lUseParticleSys.transform.setXYPositions (pPosition.x, pPosition.y);
				lUseParticleSys.Play ();
				Destroy (lUseParticleSys.gameObject, lUseParticleSys.duration);
		}

		public void displayUsePotion (Vector3 pPosition) {
				ParticleSystem lUseParticleSys = Instantiate<ParticleSystem> (this.usePotionParticles);
				lUseParticleSys.transform.setXYPositions (pPosition.x, pPosition.y);
				lUseParticleSys.Play ();
				// Start lifetime and start delay are added so that the last particles finish
				// before the effect is removed.
				Destroy (lUseParticleSys.gameObject, lUseParticleSys.duration + lUseParticleSys.startLifetime + lUseParticleSys.startDelay);
		}

		public void displaySlotNotAvailable (Slot pSlot) {
				ParticleSystem lSlotNotAvailableDisapear = Instantiate (this.slotNotAvailablePrefab, pSlot.transform.position, Quaternion.identity) as ParticleSystem;
				// Each of these one-shot effects is removed after one particle lifetime.
				Destroy (lSlotNotAvailableDisapear.gameObject, lSlotNotAvailableDisapear.startLifetime);
		}

		public void displaySlotBurntDisapear (Slot pSlot) {
				ParticleSystem lBurnDisapear = Instantiate (this.slotBurnDisapearPrefab, pSlot.transform.position, Quaternion.identity) as ParticleSystem;
				Destroy (lBurnDisapear.gameObject, lBurnDisapear.startLifetime);
		}

		public void displaySlotFrostDisapear (Slot pSlot) {
				ParticleSystem lFrostDisapear = Instantiate (this.slotFrostDisapearPrefab, pSlot.transform.position, Quaternion.identity) as ParticleSystem;
				Destroy (lFrostDisapear.gameObject, lFrostDisapear.startLifetime);
		}

		public void displayHoldMessage (Vector3 pPosition, Mineral pMineral) {
				this.holdMessage.displayMessage (pPosition, pMineral);
		}

		/// <summary>
		/// Returns the same value as getNumberOfSlots.
		/// </summary>
		public Int16 getNbSlots () {
				return this.numberOfSlots;
		}

		public bool isDuringDrag () {
				return this.duringDrag;
		}
}
