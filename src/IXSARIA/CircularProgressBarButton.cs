/*
 * Button that draws its progress through the Material's Percent float: the ProgressBarValue setter
 * and Awake push the value at once, and Update pushes it again each frame while UpdateEveryFrame
 * is true. IsFull reads true from 1 upward.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.UI;

namespace IXSARIA
{
    public class CircularProgressBarButton : UButton
    {
        public Material Material;

        private float progressBarValue;
        private static string Percent = "Percent";

        public bool UpdateEveryFrame = true;

        public bool IsFull
        {
            get
            {
                // The value is not clamped, so 1.5 also counts as full and is passed to the shader
                // as is.
                return progressBarValue >= 1.0f;
            }
        }

        public Texture SetIconTexture
        {
            set 
            {
                Material.mainTexture = value;
            }
        }

        public float ProgressBarValue
        {
            get
            {
                return progressBarValue;
            }
            set
            {
                progressBarValue = value;
                UpdateProgressBar();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            UpdateProgressBar();
        }

        public virtual void Update()
        {
            if(UpdateEveryFrame)
            {
                UpdateProgressBar();
            }
        }

        public void UpdateProgressBar()
        {
            Material.SetFloat(Percent, progressBarValue);
        }
    }
}
