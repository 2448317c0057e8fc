using System;
using Framework;
using Framework.Localization;
using Framework.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    /// <summary>
    /// Asks the player's year of birth. Confirming a year records whether the player is at least
    /// MINIMUM_AGE in UserManager.AgeGatePassed and closes the screen; anything that is not a year
    /// is ignored.
    /// </summary>
    public class AgeGateScreen : View
    {
        private const int MINIMUM_AGE = 13;

        [SerializeField] private TextMeshProUGUI question;
        [SerializeField] private InputField yearOfBirth;
        [SerializeField] private UButton confirmButton;

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            question.text = LocalizationManager.GetText("AgeGate", "YearOfBirth");
            yearOfBirth.text = string.Empty;
            confirmButton.onClick.AddListener(OnConfirm);
        }

        public void OnConfirm()
        {
            int year;
            if (!int.TryParse(yearOfBirth.text, out year) || year < 1900 || year > DateTime.Now.Year)
            {
                return;
            }

            // Born in the year that turns MINIMUM_AGE this year counts as old enough.
            Manager<UserManager>.Instance.AgeGatePassed = DateTime.Now.Year - year >= MINIMUM_AGE;
            UIManager.CloseView(this);
        }
    }
}
