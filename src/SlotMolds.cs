/*
 * Runs the three-place queue of moulds and items the player drags onto the board. molts[0] is the
 * draggable piece and molts[1] and molts[2] are previews; generateNewMold shifts the queue left
 * and fills the last place from listOfWaitingMolds, refilling that list when it is empty. Mouse
 * down, drag and up move molts[0] and track the slot under it through Game. On release the piece
 * is placed, a stone's effect is applied, or the piece is sent back.
 */
using UnityEngine;

public class SlotMolds : MonoBehaviour
{
	/// <summary>
	/// UpdateDisplay and the shift in generateNewMold index places 0 to 2 directly, so this count
	/// must stay three.
	/// </summary>
	private const short NB_MOLDS = 3;

	/// <summary>
	/// Minimum seconds between slot raycasts during a drag.
	/// </summary>
	private const float dragDelay = 0.13f;

	private Element[] molts;

	public Molt moldPrefab;

	/// <summary>
	/// Set only when a press starts while the game is not paused; OnMouseDrag ignores movement
	/// without it.
	/// </summary>
	private bool actionDown;

	private Game game;

	private float nextDragMvt;

    // Made at once: the fill methods add to it even when initForTournament was the first init.
    private System.Collections.Generic.List<short> listOfWaitingMolds = new System.Collections.Generic.List<short>();

	private void Awake()
	{
		// Unity calls Start only once the object is active, so game stays unset until an init
		// activates it.
		gameObject.SetActive(false);
	}

	private void Start()
	{
		game = Camera.main.GetComponent<Game>();
	}

	public void init()
	{
		gameObject.SetActive(true);
		// Three calls fill every place: each shifts left, so A lands at 2, then 1, then 0, giving
		// [A, B, C].
		molts = new Element[NB_MOLDS];
		for (int i = 0; i < NB_MOLDS; i++)
		{
			generateNewMold();
		}
	}

	public void initForTournament()
	{
		// Only allocates empty places and leaves the object inactive; a later init(int[]) then
		// takes its first branch and builds each place directly.
		molts = new Element[NB_MOLDS];
	}

	/// <summary>
	/// With an existing queue, pMoldsTypes must hold at least three entries; values up to 3 are
	/// mould types, higher values are item ids built through getElement.
	/// </summary>
	public void init(int[] pMoldsTypes)
	{
		gameObject.SetActive(true);
		if (molts != null)
		{
			for (int i = 0; i < NB_MOLDS; i++)
			{
				short moldType = (short)pMoldsTypes[i];
                Debug.Log("moldType " + moldType);
				if (molts[i] != null)
				{
					Object.Destroy(molts[i].gameObject);
				}
				if (moldType <= 3)
				{
					molts[i] = CreateNewMold();
                    // CreateNewMold gives the type at the queue front without removing it; this
                    // overrides it with the requested type.
                    molts[i].GetComponent<Molt>().setType(moldType);
				}
				else
				{
					molts[i] = getElement(moldType);
				}
			}
			UpdateDisplay();
		}
		else
		{
			// Every entry becomes a waiting type. Each generateNewMold call then consumes the
			// front entry, except when a tournament item is drawn instead.
			listOfWaitingMolds = new System.Collections.Generic.List<short>();
			molts = new Element[NB_MOLDS];
			for (int j = 0; j < pMoldsTypes.Length; j++)
			{
				listOfWaitingMolds.Add((short)pMoldsTypes[j]);
			}
			for (int k = 0; k < NB_MOLDS; k++)
			{
				generateNewMold();
			}
		}
	}

	public Element[] getElements()
	{
		return molts;
	}

	private void OnMouseDown()
	{
		if (game.gameIsPaused()==false)
		{
			actionDown = true;
		}
	}

	private void OnMouseUp()
	{
		// The slot is the one last found by OnMouseDrag's raycast; it is cleared after either
		// outcome.
		if (game.getCurrentSlot() != null)
		{
			placeMold();
		}
		else
		{
			goBack();
		}
		actionDown = false;
		game.setCurrentSlot(null);
	}

	public void placeMold()
	{
		// A mould needs a free slot; stones go to the branch below.
		if (game.getCurrentSlot().isFree() && getCurrentMold() != null && molts[0].GetComponent<Stone>() == null)
		{
			game.saveForUndo();
			game.getCurrentSlot().addElement(getCurrentMold().transform);
			iTween.MoveTo(molts[0].gameObject, iTween.Hash("x", game.getCurrentSlot().transform.position.x, "y", game.getCurrentSlot().transform.position.y, "time", 0.3f));
			iTween.ScaleFrom(molts[0].gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.5f, "easeType", "easeOutElastic"));
			molts[0].transform.GetComponent<Renderer>().sortingLayerName = "Elements";
			// This branch does not call moltPlaceInBoard, unlike the stone branch.
			game.board.reinitAllSlotsCollider();
		}
		else if (molts[0].GetComponent<Stone>() != null)
		{
			Element element = molts[0];
			bool refused = false;
			// Effects by id: 10 calls deburn on the slot; 11 destroys the slot's element only when
			// the slot is not free; 14 raises a Mineral's nature by one while it is below
			// MINERAL_NATURE_MAX. Any other id is refused.
			if (element.getId() == 10)
			{
				game.getCurrentSlot().deburn();
			}
			else if (element.getId() == 11)
			{
				if (!game.getCurrentSlot().isFree())
				{
					game.getCurrentSlot().destroyElement();
				}
				else
				{
					refused = true;
				}
			}
			else if (element.getId() == 14)
			{
				if (!game.getCurrentSlot().isEmpty())
				{
					Mineral mineral = game.getCurrentSlot().getElement().GetComponent<Mineral>();
					if (mineral != null && mineral.getNature() < Constants.MINERAL_NATURE_MAX)
					{
						mineral.setNature((short)(mineral.getNature() + 1));
						game.board.checkMineralFusion(game.getCurrentSlot(), 0);
					}
					else
					{
						refused = true;
					}
				}
				else
				{
					refused = true;
				}
			}
			else
			{
				refused = true;
			}
			// An accepted stone is animated to the slot and destroyed, then the queue and the turn
			// advance; a refused one returns to the holder.
			if (!refused)
			{
				useStone(element.GetComponent<Stone>(), game.getCurrentSlot().transform.position);
				game.board.reinitAllSlotsCollider();
				moltPlaceInBoard();
			}
			else
			{
				goBack();
			}
		}
		else
		{
			goBack();
		}
	}

	private void useStone(Stone pStone, Vector3 pDestination)
	{
		pStone.useOnBoard(pDestination);
		// Destroyed after 1 s, once useOnBoard's 0.5 s delay and 0.3 s shrink have finished.
		Object.Destroy(pStone.gameObject, 1f);
	}

	public void moltPlaceInBoard()
	{
		generateNewMold();
		game.updateTurn();
	}

	public void goBack()
	{
		goBack(0f);
	}

	public void goBack(float pDelay)
	{
		// The piece goes back to the holder with its collider off. If the hovered slot still holds
		// it, the slot lets go of it.
		Element element = molts[0];
		game.playSoundDelay(SoundManager.SOUND_ID.POPUP_OBJECTS, pDelay, 1.5f);
		element.transform.GetComponent<Renderer>().sortingLayerName = "FX";
		iTween.MoveTo(element.gameObject, iTween.Hash("x", transform.position.x, "y", transform.position.y, "time", 0.5f, "delay", pDelay));
		element.GetComponent<BoxCollider2D>().enabled = false;
		element.transform.parent = transform;
		if (game.getCurrentSlot() != null && game.getCurrentSlot().getMolt() == element)
		{
			game.getCurrentSlot().removeElement();
		}
		game.board.reinitAllSlotsCollider();
	}

	private void OnMouseDrag()
	{
		if (!actionDown)
		{
			return;
		}
		// The piece follows the mouse every frame, 0.7 units above the cursor at z -1.
		Transform moldTransform = molts[0].transform;
		Vector3 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		moldTransform.position = new Vector3(mouseWorldPosition.x, mouseWorldPosition.y + 0.7f, -1f);
		// Raycasts run at most once per dragDelay. A hit on a Slot, or on a child of a Slot, sets
		// the current slot; anything else clears it.
		if (Time.time > nextDragMvt)
		{
			nextDragMvt = Time.time + dragDelay;
			RaycastHit2D hit = Physics2D.Raycast(moldTransform.position, Vector2.zero, 0f);
			if (hit.collider != null)
			{
				Slot slot = hit.transform.GetComponent<Slot>();
				if (slot != null)
				{
					game.setCurrentSlot(slot);
				}
				else if (hit.transform.parent.GetComponent<Slot>() != null)
				{
					game.setCurrentSlot(hit.transform.parent.GetComponent<Slot>());
				}
				else
				{
					game.setCurrentSlot(null);
				}
			}
			else
			{
				game.setCurrentSlot(null);
			}
		}
	}

	public bool isDuringADrag()
	{
		return actionDown;
	}

	public Molt getCurrentMold()
	{
		// Null when molts[0] is a stone or other item rather than a Molt.
		return molts[0].GetComponent<Molt>();
	}

    private void fillListOfMolds()
    {
        // Normal queue: types 0 and 1, plus 2 after the tutorial, plus 3 with a 1-in-3 chance once
        // skill 1 is above 0. It holds 2, 3 or 4 entries before shuffling.
        listOfWaitingMolds.Add(0);
        listOfWaitingMolds.Add(1);
        if (Blacksmith.Instance.HasDoneTuto)
        {
            listOfWaitingMolds.Add(2);
            if (Blacksmith.Instance.getSkillLevel(1) > 0 && Random.Range(0, 3) == 0)
            {
                listOfWaitingMolds.Add(3);
            }
        }
        ListExtension.Shuffle(listOfWaitingMolds);
    }

    private void fillListOfMoldsForTournament()
    {
        // Tournament queue: three independent draws from 0 to 2 (upper bound exclusive), so
        // repeats are possible, plus an optional 3 as above.
        listOfWaitingMolds.Add((short)Random.Range(0, 3));
        listOfWaitingMolds.Add((short)Random.Range(0, 3));
        listOfWaitingMolds.Add((short)Random.Range(0, 3));
        if (Blacksmith.Instance.getSkillLevel(1) > 0 && Random.Range(0, 3) == 0)
        {
            listOfWaitingMolds.Add(3);
        }
        ListExtension.Shuffle(listOfWaitingMolds);
    }

    private void UpdateDisplay()
    {
        // The current piece sits on the holder at full size; the two previews sit 0.8 and 1.3
        // units right and 0.2 down at half size.
        if (molts[0] != null)
        {
            iTween.MoveTo(molts[0].gameObject, iTween.Hash("x", transform.position.x, "y", transform.position.y, "time", 0.5f));
            iTween.ScaleTo(molts[0].gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f));
        }
        if (molts[1] != null)
        {
            iTween.MoveTo(molts[1].gameObject, iTween.Hash("x", transform.position.x + 0.8f, "y", transform.position.y - 0.2f, "time", 0.5f));
            iTween.ScaleTo(molts[1].gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.5f));
        }
        if (molts[2] != null)
        {
            iTween.MoveTo(molts[2].gameObject, iTween.Hash("x", transform.position.x + 1.3f, "y", transform.position.y - 0.2f, "time", 0.5f));
            iTween.ScaleTo(molts[2].gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.5f));
        }
    }

    private void generateNewMold()
    {
        // Copies only from non-null places, so place 1 overwrites place 0; if place 1 is empty,
        // the old entry in place 0 stays.
        for (int i = 0; i + 1 < NB_MOLDS; i++)
        {
            if (molts[i + 1] != null)
            {
                molts[i] = molts[i + 1];
            }
        }
        molts[2] = null;
        if (listOfWaitingMolds == null)
        {
            listOfWaitingMolds = new System.Collections.Generic.List<short>();
        }
        if (listOfWaitingMolds.Count <= 0)
        {
            if (Game.Instance.tournamentActive)
            {
                fillListOfMoldsForTournament();
            }
            else
            {
                fillListOfMolds();
            }
        }
        if (listOfWaitingMolds.Count > 0 && molts[2] == null)
        {
            // In a tournament, one draw in ten yields an item instead, id 14 or 10 with equal
            // odds, and the queue is left untouched.
            if (Game.Instance.tournamentActive && Random.Range(0, 10) == 0)
            {
                if (Random.Range(1, 3) == 1)
                {
                    molts[2] = getElement(14);
                }
                else
                {
                    molts[2] = getElement(10);
                }
            }
            else
            {
                molts[2] = CreateNewMold();
                // CreateNewMold only read this type, so it is removed here.
                listOfWaitingMolds.RemoveAt(0);
            }
        }
        UpdateDisplay();
    }

    private Element getElement(int pId)
    {
        Element element = Camera.main.GetComponent<ItemManager>().getNewItem(pId);
        element.transform.parent = transform;
        element.transform.position = new Vector3(transform.position.x + 2f, transform.position.y, 0f);
        // New pieces start two units right of the holder at zero scale and are grown into place by
        // UpdateDisplay's tweens.
        element.transform.localScale = new Vector3(0f, 0f, 0f);
        element.transform.GetComponent<Renderer>().sortingLayerName = "FX";
        element.GetComponent<BoxCollider2D>().enabled = false;
        return element;
    }

    private Molt CreateNewMold()
    {
        Molt molt = Instantiate(moldPrefab);
        molt.transform.parent = transform;
        molt.transform.position = new Vector3(transform.position.x + 2f, transform.position.y, 0f);
        molt.transform.localScale = new Vector3(0f, 0f, 0f);
        molt.transform.GetComponent<Renderer>().sortingLayerName = "FX";
        // Refills an empty queue itself; either fill adds at least two entries, so the front entry
        // read below exists.
        if (listOfWaitingMolds == null || listOfWaitingMolds.Count <= 0)
        {
            if (Game.Instance.tournamentActive)
            {
                fillListOfMoldsForTournament();
            }
            else
            {
                fillListOfMolds();
            }
        }
        molt.setType(listOfWaitingMolds[0]);
        return molt;
    }
}
