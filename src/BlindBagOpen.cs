/*
 * Declares a StateMachineBehaviour subclass that overrides none of its callbacks.
 */
using UnityEngine;

public class BlindBagOpen : StateMachineBehaviour
{
}
