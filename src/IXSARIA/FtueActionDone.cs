/*
 * Tutorial trigger that, on the runner's first touch while its tutorial is unfinished, marks
 * itself collected and shows the done message with the text and icon passed to SetInfo.
 */
using Framework;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [RequireComponent(typeof(BoxCollider))]
    public class FtueActionDone : Collectable
    {
        ERunTutoType runTutoType;
        string desc;
        Texture icon;

        public void SetInfo(ERunTutoType runTutoType, string desc, Texture icon)
        {
            this.runTutoType = runTutoType;
            this.desc = desc;
            this.icon = icon;
        }

        public override void Collect()
        {
            if (isCollected || Manager<FtueManager>.Instance.GetRunTutoCompleted(runTutoType))
                return;

            base.Collect();

            var hudScreen = UIManager.GetInstance<FtueHudScreen>();
            hudScreen.ShowActionDone(desc, icon);
        }

        /// <summary>
        /// Only a Runner can collect it; the base missile and flag checks are skipped.
        /// </summary>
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
