using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    /// <summary>
    /// The HUD gauge of the hero power. Setting Percentage (0..1) makes the fill ease toward it;
    /// ForcePercentage shows it at once.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class PowerProgressBar : MonoBehaviour
    {
        [SerializeField] private Image fill;
        [SerializeField] private float fillSpeed = 2f;

        private float percentage;
        private float shown;

        public float Percentage
        {
            get { return percentage; }
            set { percentage = Mathf.Clamp01(value); }
        }

        public void ForcePercentage(float value)
        {
            Percentage = value;
            shown = percentage;
            Refresh();
        }

        private void Update()
        {
            shown = Mathf.MoveTowards(shown, percentage, fillSpeed * Time.deltaTime);
            Refresh();
        }

        private void Refresh()
        {
            fill.fillAmount = shown;
        }
    }
}
