using UnityEngine;

public class DeleteIfTooCloseFromStart : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		// Removes objects spawned less than 150 units along z at Start.
		if(transform.position.z < 150.0f)
			Destroy(gameObject);
	}
	
}
