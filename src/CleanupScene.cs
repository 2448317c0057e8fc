/*
 * State machine behaviour with an empty body, so it adds no behaviour of its own.
 */
using UnityEngine;
using GridBasedRunner;

public class CleanupScene : StateMachineBehaviour 
{
	 
}
