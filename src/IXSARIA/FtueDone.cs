/*
 * Tutorial end trigger. When the runner reaches it before its tutorial is marked done, it records
 * the tutorial as completed and, for the Common tutorial, ends the runner's invincibility.
 */
using Framework;
using Framework.FX;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [RequireComponent(typeof(BoxCollider))]
    public class FtueDone : Collectable
    {
        ERunTutoType runTutoType;

        public void SetInfo(ERunTutoType runTutoType)
        {
            this.runTutoType = runTutoType;
        }

        public override void Collect()
        {
            // Once the tutorial is completed, later FtueDone triggers for it do nothing.
            if (isCollected || Manager<FtueManager>.Instance.GetRunTutoCompleted(runTutoType))
                return;

            base.Collect();

            if (runTutoType == ERunTutoType.Common)
                Runner.Instance.IsInvincible = false;

            Manager<FtueManager>.Instance.SetRunTutoCompleted(runTutoType, true);
        }

        protected override void OnTriggerEnter(Collider other)
        {
            var runner = other.gameObject.GetComponent<Runner>();

            if (runner != null)
            {
                Collect();
            }
        }
    }

}
