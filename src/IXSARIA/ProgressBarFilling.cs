using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    /// <summary>
    /// A bar whose filler image is filled to the fraction it is given (0 empty, 1 full).
    /// </summary>
    public class ProgressBarFilling : MonoBehaviour
    {
        public Image FillerImage;

        public void SetPercent(float percent)
        {
            FillerImage.fillAmount = percent;
        }
    }
}
