using UnityEngine;

public class Snow : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Removing the body freezes the flake, and parenting makes it ride along with what it hit.
	/// </summary>
	void OnCollisionEnter2D(Collision2D other) 
	{
		Destroy(GetComponent<Rigidbody2D>());
		transform.parent = other.collider.transform;
		Destroy (gameObject, 7);
	}
}
