/*
 * A shop cell that shows one element with a price, an optional promo marker and a quantity.
 * addElement replaces any previous element and resets the quantity. addQte then shows or hides the
 * whole slot as the count crosses zero, and destroyElement clears it. The price exists only as
 * displayed text, which getPrice parses back.
 */
using UnityEngine;

public class SlotMerchant : MonoBehaviour {

    private Transform element;
    private short index;
    private short qte;
    private bool promo;
    public TextMesh price;
    public TextMesh qteText;
    public Transform promoSprite;
    /// <summary>
    /// Captured in Awake or addElement; an alpha of 0, the default Color, marks it as not yet
    /// captured.
    /// </summary>
    private Color defaultPriceColor;


    public void init(short pIndex)
    {
        index = pIndex;
    }

    void OnMouseUpAsButton()
    {
        iTween.ScaleFrom(this.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.5f, "easeType", "easeOutElastic"));
    }

    // Use this for initialization
    void Awake () {
        // Slot 0 is part of the Inventory, which may fill it from the save before it wakes.
        if (element == null) { this.transform.setDisplay(false); defaultPriceColor = price.color; }
    }

    public void addElement(Transform pElement, int pPrice, int pQte, bool pPromo)
    {
        // Filled before Awake (slot 0 from the save): the price keeps its own colour.
        if (defaultPriceColor.a == 0f) { defaultPriceColor = price.color; }
        // Any previous element is destroyed before the new one takes its place.
        if (element != null)
        {
            destroyElement();
        }
        this.element = pElement;
        this.element.parent = transform;
        this.element.rotation = Quaternion.identity;
        this.element.position = new Vector3(transform.position.x, transform.position.y, -1);
        this.setPrice(pPrice);
        this.promo = pPromo;
        this.transform.setDisplay(true);
        if (pPromo) { this.price.color = Color.green; }
        else { this.price.color = defaultPriceColor; }
        this.promoSprite.gameObject.SetActive(pPromo);
        // The quantity is reset and then added, so the display rules in addQte apply. Example:
        // pQte 1 hides the label, 3 shows "x3", and 0 hides the slot right after it was shown.
        qte = 0;
        addQte((short) pQte);
    }

    public void setPrice(int pPrice) {
        this.price.GetComponent<IncrementalText>().setTextDirect(pPrice);
    }

    public void addQte(short pQteToAdd) {
        // The amount may be negative, which takes items away.
        qte += pQteToAdd;
        if (qte <= 0)
        {
            hideElement();
            if (qteText != null)
            {
                this.qteText.gameObject.SetActive(false);
            }
        }
        else
        { 
            showElement();
            if (qteText != null)
            {
                // A single item shows no quantity label.
                if (qte == 1)
                {
                    this.qteText.gameObject.SetActive(false);
                }
                else
                {
                    this.qteText.gameObject.SetActive(true);
                    this.qteText.text = "x" + qte.ToString();
                }
            }
        }
    }

    public short getQte()
    {
        return qte;
    }

    public bool isPromo()
    {
        return this.promo;
    }

    public int getPrice() {
        // Parses the displayed text, so it returns whatever setPrice last wrote through
        // IncrementalText.
        return int.Parse(price.text);
    }

    public Mineral getMineral(){
		if (element != null) {
			return element.GetComponent<Mineral>();
		}
		return null;
	}

    public Molt getMolt(){
		if (element != null) {
			return element.GetComponent<Molt>();
		}
		return null;
	}

	public Gem getGem(){
		if (element != null) {
			return element.GetComponent<Gem>();
		}
		return null;
	}

	public bool isEmpty ()
	{
        return element == null;
	}

	public Transform getElement ()
	{
		return element;
	}

	public short getIndex () {
		return index;
	}

    public void hideElement()
    {
        if (element != null)
        {
            // The whole slot is hidden, but the element reference stays so showElement can bring
            // it back.
            this.transform.setDisplay(false);
            element.GetComponent<Collider2D>().enabled = false;	
		}
	}

    public void showElement()
    {
        if (element != null)
        {
            this.transform.setDisplay(true);
            element.GetComponent<Collider2D>().enabled = true;
        }
    }

    public void destroyElement() {
        if (element != null)
        {
            Destroy(element.gameObject);
            // Forgotten at once: Destroy waits for the end of the frame, and a save in the same frame
            // (a new day's stock) would keep yesterday's item.
            element = null;
            this.transform.setDisplay(false);
        }
	}
}
