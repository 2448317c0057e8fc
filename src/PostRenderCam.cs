/*
 * Renders Cam manually on every OnGUI call, possibly several per frame.
 */
using UnityEngine;

public class PostRenderCam : MonoBehaviour 
{

	public Camera Cam;
	
	private void OnGUI()
	{
		Cam.Render( );
	}

}
