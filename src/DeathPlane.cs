using UnityEngine;

public class DeathPlane : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The object is deactivated rather than destroyed, so anything holding a reference to it keeps
	/// a valid object; velocity is zeroed first so it won't carry momentum if reactivated.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		//set velocity 
		other.attachedRigidbody.velocity = Vector3.zero;
		//set active false
		other.gameObject.SetActive(false);
	}
}
