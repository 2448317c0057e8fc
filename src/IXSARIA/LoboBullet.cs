/*
 * A missile that, after each movement step, checks its world distance to the runner. The first
 * time it is within Range, it hits the runner with a Trip; didHit keeps it to one hit.
 */
using Framework.Audio;
using Framework.ProceduralGeneration;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    public class LoboBullet : GridBasedRunner.Missile
    {
        public float Range;

        bool didHit;

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            DetectHitPlayer();
        }

        void DetectHitPlayer()
        {
            if (didHit)
                return;

            float dist = (transform.position - Runner.Instance.transform.position).magnitude;
            if (dist < Range)
            {
                Runner.Instance.Hit(null, BlockingType.Trip);
                didHit = true;
            }
        }

    }
}
