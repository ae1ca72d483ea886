/*
 * An inventory cell holding one element Transform, with a quantity counter kept in an
 * IncrementalText. setQte controls what is shown: a quantity of zero or less hides the counter and
 * the element and disables its collider, and a positive quantity shows them with a pop. getQte and
 * haveAnItem read the counter, not the element, so a hidden element can stay parented here.
 */
using UnityEngine;
using System.Collections;

public class SlotInventory : MonoBehaviour {

    private Transform element;
    private short index;
    public IncrementalText quantity;
    
	public void init(short pIndex) {
        index = pIndex;
    }

    public void setQte(int pQte) {
        // Quantities above 9999 are clamped before they reach the counter.
        if (pQte > 9999 ) {
            pQte = 9999;
        }
        quantity.setTextDirect(pQte);
        if (pQte <= 0)
        {
            this.quantity.gameObject.SetActive(false);
            if (element != null)
            {
                element.GetComponent<Collider2D>().enabled = false;
            }
            hideElement();
        }
        else
        {
            this.quantity.gameObject.SetActive(true);
            if (element != null)
            {
                element.GetComponent<Renderer>().enabled = true;
                element.GetComponent<Collider2D>().enabled = true;
                // The element pops back from 80% scale.
                iTween.ScaleFrom(element.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.5f, "easeType", "easeOutElastic"));
            }
        }
    }

    public int getQte() {
        return quantity.getValue();
    }

    public bool haveAnItem() {
        return this.quantity.isSuperiorToZero();
    }

	void OnMouseUpAsButton(){
       iTween.ScaleFrom(this.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.5f, "easeType", "easeOutElastic"));
    }

	void Start () {
	}

    /// <summary>
    /// Unlike the board slot, no game turn is advanced after the wait.
    /// </summary>
    public IEnumerator WaitAndAddElement(Transform pElement)
    {
        yield return new WaitForSeconds(0.3f);
        this.addElement(pElement);
    }
    
    /// <summary>
    /// Only parent, rotation and position are set; scale and collider are left as they are.
    /// </summary>
    public void addElement(Transform pElement) {
        this.element = pElement;
		this.element.parent = transform;
        this.element.rotation = Quaternion.identity;
        this.element.position = new Vector3(transform.position.x, transform.position.y, -1);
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


    public void removeElement() {
        this.element = null;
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
            element.GetComponent<Renderer>().enabled = false;
            element.GetComponent<Collider2D>().enabled = false;
        }
    }
   
    /// <summary>
    /// Destroys the element and resets the quantity to zero; nothing happens when the cell is
    /// already empty.
    /// </summary>
    public void destroyElement() {
        if (element != null)
        {
            Destroy(element.gameObject);
            element = null;
            setQte(0);
        }
	}
}
