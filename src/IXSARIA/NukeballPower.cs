/*
 * Attaches a missile object to the runner, makes the runner invincible and raises its target
 * speed, and while active pulls nearby token coordinates toward the runner. Use stores the speed
 * target so Deactivate can put it back, and subscribes AddAttractors to the runner's OnPassZ_Cell
 * event. Deactivate removes that handler and the missile, then spawns an optional end object on
 * the runner.
 */
namespace IXSARIA
{
	using UnityEngine;
	using GridBasedRunner;
	using Framework;

	[CreateAssetMenu(fileName = "PowerNukeball",
	                     menuName = "Skill/Power/Firestorm/Nukeball",
	                     order = 0)]
	public class NukeballPower : Power
	{
		[HideInInspector][SerializeField] GameObject missileInstance;
		[SerializeField] GameObject MissilePrefab;
		GameObject missileEndInstance;
		[SerializeField] GameObject missileEnd;
		float oriSpeed;
		public float RangeAttract;

		public override void Use ()
		{
			base.Use ();
			missileInstance = Instantiate (MissilePrefab);
			missileInstance.transform.parent = Runner.Instance.transform;
			missileInstance.transform.ResetLocalPosition ();
			Runner.Instance.IsInvincible = true;
			// Captured before the boost: a target of 10 becomes 35, and Deactivate restores 10.
			oriSpeed = Runner.Instance.Speed.Target;
			Runner.Instance.HeightOffset = 0;
			Runner.Instance.Speed.Target = oriSpeed * 3.5f;
			Runner.Instance.OnPassZ_Cell += AddAttractors;
		}

		public override void Update ()
		{
			base.Update ();
		}

		public override void Deactivate ()
		{
			base.Deactivate ();
			Runner.Instance.IsInvincible = false;
			Runner.Instance.Speed.Target = oriSpeed;
			Runner.Instance.OnPassZ_Cell -= AddAttractors;
            Destroy(missileInstance);

            if (missileEnd == null)
				return;

			missileEndInstance = Instantiate (missileEnd);
			missileEndInstance.transform.parent = Runner.Instance.transform;
			missileEndInstance.transform.ResetLocalPosition ();
		}

		void AddAttractors ()
		{
			// Only non-null coordinates that carry a Token and lie within RangeAttract get an
			// Attractor. With RangeAttract 5, one at distance 4 is pulled and one at distance 6 is
			// not.
			for (int i = 0; i < Runner.Instance.SplineCoordinates.Length; i++) {
				SplineCoordinate c = Runner.Instance.SplineCoordinates [i];
				if (c == null)
					continue;

				if (c.GetComponent<Token> () == null)
					continue;

				float dist = (c.transform.position - Runner.Instance.transform.position).magnitude;
				if (dist < RangeAttract) {
					Attractor a = c.gameObject.GetComponent<Attractor> ();
					// An existing Attractor is left unchanged, so repeated cell passes add at most
					// one per object.
					if (a == null) {
						a = c.gameObject.AddComponent<Attractor> ();
						a.Target = Runner.Instance.transform;
						a.Pos.Damping = 0.05f;
					}
				}
			}
		}
	}
}
