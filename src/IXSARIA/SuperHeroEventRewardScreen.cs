/*
 * Shows progress toward a costume that is unlocked by collecting event emblems, along with a 3D
 * model of the costume. Init reads the emblem count and the requirement, picks the locked,
 * unlocked or equipped panel, fills the texts and bar, and spawns the model. The static
 * isEmblemCollected flag switches to a new-token variant, which always uses the locked panel and
 * shows the background button instead of the close button. OnQuit clears that flag, and
 * EquipCostume puts the costume on its hero and re-evaluates the panels.
 */
namespace IXSARIA
{
    using Framework;
    using Framework.Audio;
    using Framework.Localization;
    using Framework.UI;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class SuperHeroEventRewardScreen : View
    {
        private enum EState
        {
            Locked,
            Unlocked,
            Equipped
        }

        /// <summary>
        /// Because it is static, the flag survives from one opening to the next until OnQuit clears
        /// it.
        /// </summary>
        public static bool isEmblemCollected = false;

        public TextID titleId;
        public TextID newTokenTitleId;
        public TextID descIncompleteId;
        public TextID descCompleteId;
        public TextID statusIncompleteId;
        public TextID statusCompletedId;

        public TextMeshProUGUI title;
        public TextMeshProUGUI description;
        public TextMeshProUGUI costumeName;
        public TextMeshProUGUI status;
        public Image progressBar;
        public TextMeshProUGUI tokenCount;

        public Transform anchor3DObject;

        public GameObject closeBtn;
        public GameObject bgButton;

        public GameObject progressionPanel;
        public GameObject unlockedPanel;
        public GameObject equippedPanel;

        public Animator tokenAnimator;

        private EState currentState;
        private int currentEmblemAmount;
        private int totalRequiredEmblemAmount;
        private bool isUnlocked;

        public override void Init(IViewInfo viewInfo)
        {
            SetValue(isEmblemCollected);
            SetState();
            SetText();
            ShowCostume();
        }

        private void SetValue(bool removeNewlyToken = false)
        {
            currentEmblemAmount = UserManager.Instance.SuperHeroEmblemCount;
            totalRequiredEmblemAmount = DataManager.Instance.superHeroEvent.superHeroEmblemRequired;

            // The costume counts as unlocked once the count reaches the requirement: 7 of 10 gives
            // false, and 10 of 10 gives true.
            isUnlocked = currentEmblemAmount >= totalRequiredEmblemAmount;
        }

        private void SetState()
        {
            // Set state
            if (isEmblemCollected)
            {
                currentState = EState.Locked;
            }
            else
            {
                if (isUnlocked)
                {
                    // Equipped means the costume's hero is currently wearing exactly this costume.
                    if (DataManager.Instance.superHeroEvent.costumeToUnlock.Hero.CurrentCostume == DataManager.Instance.superHeroEvent.costumeToUnlock)
                    {
                        currentState = EState.Equipped;
                    }
                    else
                    {
                        currentState = EState.Unlocked;
                    }
                }
                else
                {
                    currentState = EState.Locked;
                }
            }
            
            progressionPanel.SetActive(currentState == EState.Locked);
            equippedPanel.SetActive(currentState == EState.Equipped);
            unlockedPanel.SetActive(currentState == EState.Unlocked);
            
            // Exactly one of the close button and the background button is active, chosen by the
            // new-token flag.
            closeBtn.SetActive(!isEmblemCollected);
            bgButton.SetActive(isEmblemCollected);
        }

        private void SetText()
        {
            title.text = isEmblemCollected ? newTokenTitleId.ToString() : titleId.ToString();
            description.text = isUnlocked ? descCompleteId.ToString() : descIncompleteId.ToString();
            costumeName.text = DataManager.Instance.superHeroEvent.costumeToUnlock.Hero.HeroNameTextID.ToString() + " " + DataManager.Instance.superHeroEvent.costumeToUnlock.CostumeNameTextID.ToString();

            status.text = isUnlocked ? statusCompletedId.ToString() : statusIncompleteId.ToString();
            if (!isUnlocked)
            {
                // The [color] placeholder becomes a hex colour, and [emblems] becomes the number
                // still missing; 7 of 10 gives "3".
                status.text = status.text.Replace("[color]", "#ece654").Replace("[emblems]", (totalRequiredEmblemAmount - currentEmblemAmount).ToString());
            }
            // For example, 7 of 10 gives 0.7. A count above the requirement is clamped by the
            // image's fill to a full bar.
            progressBar.fillAmount = (float)currentEmblemAmount / (float)totalRequiredEmblemAmount;
            tokenCount.text = currentEmblemAmount + "/" + totalRequiredEmblemAmount;
        }

        private void ShowCostume()
        {
            GameObject costume = Instantiate(DataManager.Instance.superHeroEvent.costumeToUnlock.BlindBagPrefab) as GameObject;
            costume.transform.SetParent(anchor3DObject);
            costume.transform.localPosition = Vector3.zero;
            // The model sits at the anchor's origin, rotated by 90, 180 and 0 degrees and scaled
            // to a quarter.
            costume.transform.localEulerAngles = new Vector3(90, 180, 0);
            costume.transform.localScale = new Vector3(.25f, .25f, .25f);
        }

        public void OnQuit()
        {
            // The 3D anchor is hidden first, so the model disappears together with the view.
            anchor3DObject.gameObject.SetActive(false);
            isEmblemCollected = false;
            AudioManager.Stop(AudioTag.SFX_BLINDBAG_LOOP_BG);
            UIManager.CloseView(this);
        }

        public void EquipCostume()
        {
            DataManager.Instance.superHeroEvent.costumeToUnlock.Hero.CurrentCostume = DataManager.Instance.superHeroEvent.costumeToUnlock;
            // SetState reads the hero's costume again, so when the costume is unlocked and the
            // new-token variant is off, the equipped panel replaces the unlocked one.
            SetState();
        }
    }
}
