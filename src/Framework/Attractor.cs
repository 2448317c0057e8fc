/*
 * Moves its object after Target plus PosOffset through a damped vector, and destroys itself once
 * Target is gone.
 */
using UnityEngine;
using Framework;

namespace Framework
{
	public class Attractor : MonoBehaviour
	{
		public Transform Target;


		public DampedVector3 Pos;
		public Vector3 PosOffset;


		private void Update ()
		{
			if (Target == null)
			{
				Destroy(gameObject);
				return;
			}

			Pos.ApplyDamping();
			
			Attract();
		}

		private void Attract()
		{
			Pos.Target = Target.position + PosOffset;
			transform.position = Pos.Value;
		}
	}
}
