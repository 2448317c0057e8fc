/*
 * Logo screen that, once told to finish, opens the splash screen on the Modal layer and gives it a
 * loading info that targets chapter selection. IntroFinish waits 0.1 s and then calls
 * ShowHomeScreen. ShowHomeScreen clears the static instance and runs a coroutine that waits one
 * more second before showing the splash screen, unless skip is set.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Framework.UI;
using Framework;

namespace IXSARIA
{
    public class LogoTorrotorScreen : View
    {
        [SerializeField, FormerlySerializedAs("Skip")]
        private bool skip;

        /// <summary>
        /// Yield instructions are held in fields so both coroutines reuse the same objects instead
        /// of allocating new ones on each run.
        /// </summary>
        WaitForSeconds waitSec = new WaitForSeconds(1);
        WaitForSeconds smallWait = new WaitForSeconds(0.1f);

        public static LogoTorrotorScreen instance;

        public void Awake()
        {
            instance = this;
        }

        public void Start()
        {
            base.Start();
        }
        public void ShowHomeScreen()
        {
            // Cleared before the splash opens, so any code that reads instance sees null from here
            // on.
            instance = null;
            StartCoroutine(WaitSplashScreen());

        }
        IEnumerator WaitSplashScreen()
        {
            LoadingViewInfo viewInfo = new LoadingViewInfo(typeof(ChapterSelectionScreen));
            if (skip)
            {
                UIManager.ShowView<SplashScreen>(ViewLayers.Modal, viewInfo);
            }
            else
            {
                yield return waitSec;
                UIManager.ShowView<SplashScreen>(ViewLayers.Modal, viewInfo);
            }
        }

        public void IntroFinish()
        {
            StartCoroutine(WaitForIt());
        }

        IEnumerator WaitForIt()
        {
            yield return smallWait;
            ShowHomeScreen();
        }
    }
}
