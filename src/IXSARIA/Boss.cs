/*
 * Holds a boss's life and QTE tuning values; Init copies them from a BossData, and Hit subtracts
 * damage from Life with no floor.
 */
using UnityEngine;

namespace IXSARIA
{
	public class Boss : MonoBehaviour
	{
		public Animator Animator;
		
		public BossMissile Missile;

		public int Life;
		
		public float TargetMinSize;
		public float TargetMaxSize;
		public int NumTargetPerEvent;
		public int NumToGetPerEvent;
		public Vector2 SpawnButtonRateRange;
		public float BadTargetPercent;
		public float TargetLifeTime;
		/// <summary>
		/// Starting life from Init; each won QTE round takes a third of it off the bar.
		/// </summary>
		[HideInInspector]
		public int OriginalLife;
		public bool BossFightStarted = false;

		public virtual void Hit(int value)
		{
			Life -= value;
		}


		public void Init(BossData data)
		{
			OriginalLife = data.Life;
			Life = data.Life;
			TargetMinSize = data.TargetMinSize;
			TargetMaxSize = data.TargetMaxSize;
			NumTargetPerEvent = data.NumTargetPerEvent;
			NumToGetPerEvent = data.NumToGetPerEvent;
			SpawnButtonRateRange = data.SpawnButtonRateRange;
			BadTargetPercent = data.BadTargetPercent;
			TargetLifeTime = data.TargetLifeTime;
		}
	}
}
