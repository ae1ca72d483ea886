using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Speech bubbles of the customers (and of the shop's merchant): a short text above one npc, or
/// above one of the three queue places (0 right, 1 centre, 2 left of the screen). Each npc or
/// place has one bubble at a time; a bubble goes after BUBBLE_DURATION. The "little bubbles" are
/// the customers' order bubbles (BubbleWeapon), hidden while a customer's popup is open and shown
/// again when no popup is left.
/// </summary>
public class BubbleManager : MonoBehaviour
{
	private const float BUBBLE_DURATION = 2.5f;
	// Queue places, as Session lines the customers up: x = 2.4 - index * 2 from the screen centre.
	private const float FIRST_PLACE_X = 2.4f;
	private const float PLACE_SPACING = 2f;

	// A speech bubble: its text, on a background sprite when it has one.
	public TextMesh bubblePrefab;
	// Height of the bubbles above an npc, and of the place bubbles above the screen centre.
	public float heightAboveNpc = 2.2f;
	public float heightOfPlaces = 4.5f;

	private Dictionary<Npc, TextMesh> npcBubbles = new Dictionary<Npc, TextMesh>();
	private Dictionary<int, TextMesh> placeBubbles = new Dictionary<int, TextMesh>();
	// Times each bubble was shown, so only the last text's timer hides it.
	private Dictionary<TextMesh, int> bubbleShownCount = new Dictionary<TextMesh, int>();
	private bool littleBubblesHiddenByPopup;

	/// <summary>
	/// Bubble above queue place pIndex of the current screen, after pDelay seconds.
	/// </summary>
	public void displayBubbleText(string pText, float pDelay, int pIndex)
	{
		StartCoroutine(waitAndDisplayPlaceBubble(pText, pDelay, pIndex));
	}

	/// <summary>
	/// Bubble above pNpc, following it, after pDelay seconds.
	/// </summary>
	public void displayBubbleText(string pText, float pDelay, Npc pNpc)
	{
		StartCoroutine(waitAndDisplayNpcBubble(pText, pDelay, pNpc));
	}

	private IEnumerator waitAndDisplayPlaceBubble(string pText, float pDelay, int pIndex)
	{
		if (pDelay > 0f)
		{
			yield return new WaitForSeconds(pDelay);
		}
		TextMesh bubble;
		placeBubbles.TryGetValue(pIndex, out bubble);
		if (bubble == null)
		{
			bubble = createBubble(null);
			placeBubbles[pIndex] = bubble;
		}
		Transform cameraTransform = Camera.main.transform;
		bubble.transform.position = new Vector3(cameraTransform.position.x + FIRST_PLACE_X - pIndex * PLACE_SPACING,
			cameraTransform.position.y + heightOfPlaces, bubble.transform.position.z);
		showBubble(bubble, pText);
	}

	private IEnumerator waitAndDisplayNpcBubble(string pText, float pDelay, Npc pNpc)
	{
		if (pDelay > 0f)
		{
			yield return new WaitForSeconds(pDelay);
		}
		// The npc may have left meanwhile.
		if (pNpc != null)
		{
			TextMesh bubble;
			npcBubbles.TryGetValue(pNpc, out bubble);
			if (bubble == null)
			{
				forgetGoneNpcs();
				bubble = createBubble(pNpc.transform);
				npcBubbles[pNpc] = bubble;
			}
			showBubble(bubble, pText);
		}
	}

	// Customers that left were destroyed with their bubble.
	private void forgetGoneNpcs()
	{
		List<Npc> goneNpcs = new List<Npc>();
		foreach (KeyValuePair<Npc, TextMesh> npcBubble in npcBubbles)
		{
			if (npcBubble.Key == null)
			{
				goneNpcs.Add(npcBubble.Key);
				bubbleShownCount.Remove(npcBubble.Value);
			}
		}
		foreach (Npc goneNpc in goneNpcs)
		{
			npcBubbles.Remove(goneNpc);
		}
	}

	private TextMesh createBubble(Transform pNpc)
	{
		TextMesh bubble = Instantiate(bubblePrefab);
		if (pNpc != null)
		{
			bubble.transform.parent = pNpc;
			bubble.transform.localPosition = new Vector3(0f, heightAboveNpc, -1f);
		}
		else
		{
			bubble.transform.parent = transform;
		}
		return bubble;
	}

	private void showBubble(TextMesh pBubble, string pText)
	{
		pBubble.text = TextUtilsTQ.formatString(pText, 120, 3);
		pBubble.gameObject.SetActive(true);
		iTween.Stop(pBubble.gameObject);
		pBubble.transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.ScaleFrom(pBubble.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "easeType", "easeOutBack"));
		int shownCount = 1;
		if (bubbleShownCount.ContainsKey(pBubble))
		{
			shownCount = bubbleShownCount[pBubble] + 1;
		}
		bubbleShownCount[pBubble] = shownCount;
		StartCoroutine(waitAndHideBubble(pBubble, shownCount));
	}

	// A newer text in the same bubble keeps it up for its own time.
	private IEnumerator waitAndHideBubble(TextMesh pBubble, int pShownCount)
	{
		yield return new WaitForSeconds(BUBBLE_DURATION);
		if (pBubble != null && bubbleShownCount[pBubble] == pShownCount)
		{
			pBubble.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A new customer comes into the queue: he says his name.
	/// </summary>
	public void aNewHeroArrive(Npc pNpc)
	{
		if (pNpc != null && pNpc.getName() != null)
		{
			displayBubbleText(pNpc.getName(), 1f, pNpc);
		}
	}

	/// <summary>
	/// A customer moves up in the queue: his order bubble pops again once he is there, unless a
	/// customer's popup hides the bubbles.
	/// </summary>
	public void aNewMoveInList(Npc pNpc)
	{
		StartCoroutine(waitAndRedisplayOrder(pNpc));
	}

	private IEnumerator waitAndRedisplayOrder(Npc pNpc)
	{
		// Customers walk one place in a second.
		yield return new WaitForSeconds(1f);
		Game game = Camera.main.GetComponent<Game>();
		if (pNpc != null && !pNpc.hasLeftFromSession() && !game.isDiplayingWeaponPopup())
		{
			pNpc.displayBubbleWeapon(true);
		}
	}

	/// <summary>
	/// Night falls: one of the waiting customers yawns.
	/// </summary>
	public void nightFall()
	{
		int place = Camera.main.GetComponent<Game>().session.getRandomNpcPosition();
		if (place >= 0)
		{
			displayBubbleText("Zzz...", 0f, place);
		}
	}

	/// <summary>
	/// A weapon comes out of the board: every customer it satisfies calls for it with a "!".
	/// </summary>
	public void newWeaponCreated(Weapon pWeapon)
	{
		Game game = Camera.main.GetComponent<Game>();
		if (game.tournamentActive || game.getGameView() == null)
		{
			return;
		}
		NpcWantedWeapon offer = pWeapon.getNpcWantedWeapon();
		foreach (Npc npc in game.getGameView().bgTop.GetComponentsInChildren<Npc>())
		{
			NpcWantedWeapon wanted = npc.getFirstNpcWantedWeapon();
			if (npc.isHero && !npc.hasLeftFromSession() && wanted != null && offer.compare(wanted))
			{
				displayBubbleText("!", 0.5f, npc);
			}
		}
	}

	/// <summary>
	/// Shows or hides the order bubbles; they stay hidden while a customer's popup is open.
	/// </summary>
	public void displayAllLittleBubbles(bool pDisplay)
	{
		Game game = Camera.main.GetComponent<Game>();
		if (pDisplay && game.isDiplayingWeaponPopup())
		{
			return;
		}
		littleBubblesHiddenByPopup = false;
		game.session.displayAllBubble(pDisplay);
	}

	/// <summary>
	/// Shows the order bubbles at once, whatever is open (back from the inventory).
	/// </summary>
	public void displayAllLittleBubblesDirect()
	{
		littleBubblesHiddenByPopup = false;
		Camera.main.GetComponent<Game>().session.displayAllBubble(true);
	}

	// The order bubbles hidden for a popup come back once no popup is open.
	void Update()
	{
		if (littleBubblesHiddenByPopup && !Camera.main.GetComponent<Game>().isDiplayingPopup())
		{
			displayAllLittleBubbles(true);
		}
	}

	/// <summary>
	/// Hides every speech bubble and every order bubble while a customer's popup is open.
	/// </summary>
	public void hideAllBubbles()
	{
		foreach (TextMesh bubble in npcBubbles.Values)
		{
			if (bubble != null)
			{
				bubble.gameObject.SetActive(false);
			}
		}
		foreach (TextMesh bubble in placeBubbles.Values)
		{
			if (bubble != null)
			{
				bubble.gameObject.SetActive(false);
			}
		}
		Camera.main.GetComponent<Game>().session.displayAllBubble(false);
		littleBubblesHiddenByPopup = true;
	}
}
