/*
 * Gives its GameObject a public ThrowBatarang method taking no arguments.
 */
using UnityEngine;

namespace IXSARIA
{
	public class BatmanAnimationEvent : MonoBehaviour
	{
		public void ThrowBatarang()
		{
		}
	}
}
