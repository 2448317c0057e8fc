using UnityEngine;
using IXSARIA;

//this class is for the module transition event to hide the objects in the module
public class ModuleTransitionObject : MonoBehaviour
{
	public Animator myAnimator;
	public string animationOnActivate;
	public string animationOnDeactivate;
	
	/// <summary>
	/// The animation strings must name states on myAnimator.
	/// </summary>
	public void Activate(){

		myAnimator.Play(animationOnActivate);

	}

	public void Deactivate(){
		myAnimator.Play(animationOnDeactivate);
		
	}
}
