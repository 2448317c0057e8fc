/*
 * Shows the level-up prompt and hands out its reward. Init decides the reward: a random or listed
 * ability is unlocked at once, and anything else becomes a blind bag. Claiming either plays the
 * ability animation and rebinds the button to close, or plays the out animation and opens blind
 * bags through RewardManager. Both routes end in OutAnimDone, which marks the reward as given,
 * saves preferences and closes the view. The button's listeners are cleared before each step, so
 * one tap cannot run a step twice.
 */
namespace IXSARIA {
    using Framework;
    using Framework.Audio;
    using Framework.Core;
    using Framework.Localization;
    using Framework.UI;
    using GridBasedRunner;
    using System.Collections;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Carries the level reward that LevelUpScreen's Init reads.
    /// </summary>
    public class LevelUpViewInfo : IViewInfo
    {
        public LevelReward reward;
        public LevelUpViewInfo(LevelReward reward)
        {
            this.reward = reward;
        }
    }

    public class LevelUpScreen : View
    {
        private const int DEFAULT_SORTING_ORDER = 5;
        [SerializeField] private GameObject blindBag;
        [SerializeField] private GameObject abilityIcon;
        private LevelReward reward;
        private bool isItAnAbility = false;

        [SerializeField]
        private TextMeshProUGUI levelText = null;
        [SerializeField]
        private TextMeshProUGUI rewardText = null;
        [SerializeField]
        private Animator anim = null;
        [SerializeField]
        private UButton claimButton = null;

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            // The sort order is 5 plus the number of levels not yet reached; with 20 levels at
            // level 4, it is 21. A lower level's screen therefore draws above a higher one's.
            int sortingOrder = DEFAULT_SORTING_ORDER + (UserManager.Instance.XpLevels.Count - UserManager.Instance.CurrentLevel);
            GetComponent<Canvas>().sortingOrder = sortingOrder;

            AudioManager.Play(AudioTag.SFX_RESULT_LEVEL_UP);

            reward = (viewInfo as LevelUpViewInfo).reward;

            claimButton.onClick.AddListener(delegate
            {
                ClaimReward();
            });

            // Initialise level text
            levelText.text = UserManager.Instance.CurrentLevel.ToString();

            // Initialise reward text
            if (reward.group == LevelBlindBagGroup.NONE && reward.RandomAbility)
            {
                // A random ability is used only when no blind-bag group is set. If none comes
                // back, the label falls back to a blind bag and isItAnAbility stays false, so
                // claiming opens a bag instead.
                Skill item = RewardManager.Instance.GetRandomAbility();
                if (item != null)
                {
                    isItAnAbility = true;
                    // The ability is unlocked here in Init, before the player taps claim.
                    UserManager.Instance.UnlockAbility(item);
                    var icon = abilityIcon.GetComponentInChildren<RawImage>();
                    icon.texture = item.Icon;
                    rewardText.text = item.SkillName;
                }
                else
                {
                    isItAnAbility = false;
                    rewardText.text = LocalizationManager.GetText("_Common", "BlindBag");
                }
            }
            else if (reward.group == LevelBlindBagGroup.NONE && reward.Abilities.Count > 0)
            {
                isItAnAbility = true;
                // Only the first listed ability is unlocked and shown.
                UserManager.Instance.UnlockAbility(reward.Abilities[0]);
                var icon = abilityIcon.GetComponentInChildren<RawImage>();
                icon.texture = reward.Abilities[0].Icon;
                rewardText.text = reward.Abilities[0].SkillName;
            }
            else
            {
                isItAnAbility = false;
                rewardText.text = LocalizationManager.GetText("_Common", "BlindBag");
            }
        }

        public override void Start()
        {
            base.Start();
            // Playing "IN" at normalized time 1 starts the state at the end of its clip.
            anim.Play("IN", 0, 1f);
        }

        public void ClaimReward()
        {
            // Remove button listener
            claimButton.onClick.RemoveAllListeners();

            // Abilities go through the TapClaim animation and wait for the player to tap again.
            // Anything else plays OUT and hands out blind bags once the "Done" state is reached.
            if (isItAnAbility)
            {
                AudioManager.Play(AudioTag.SFX_REWARD_ABILITY);
                abilityIcon.SetActive(true);
                anim.Play("TapClaim", 0, 0f);
                StartCoroutine(WaitForAnimationDone("IDLE", TapClaimAnimDone));
            }
            else
            {
                anim.Play("OUT", 0, 0f);
                StartCoroutine(WaitForAnimationDone("Done", GiveBlindBag));
            }
        }

        public delegate void AnimDone();
        /// <summary>
        /// Polls once per frame until the current state on layer 0 has the given name, then runs
        /// the callback. If that state is never reached, the callback never runs.
        /// </summary>
        private IEnumerator WaitForAnimationDone(string animState, AnimDone callback)
        {
            AnimatorStateInfo asi = anim.GetCurrentAnimatorStateInfo(0);
            while (!anim.GetCurrentAnimatorStateInfo(0).IsName(animState))
            {
                yield return null;
            }
            callback();
        }

        /// <summary>
        /// After TapClaim reaches IDLE, the button is re-armed so the next tap closes the panel.
        /// </summary>
        private void TapClaimAnimDone()
        {
            // Add action back on the button
            claimButton.onClick.AddListener(delegate
            {
                ClosePanel();
            });
        }

        private void ClosePanel()
        {
            // Remove button listener
            claimButton.onClick.RemoveAllListeners();

            anim.Play("OUT", 0, 0f);
            StartCoroutine(WaitForAnimationDone("Done", OutAnimDone));

            // Refreshes the level text of the chapter selection screen if it is open.
            if (UIManager.GetInstance<ChapterSelectionScreen>() != null)
            {
                UIManager.GetInstance<ChapterSelectionScreen>().LevelTxt.text = UserManager.Instance.CurrentLevel.ToString();
            }
        }

        /// <summary>
        /// Chooses the bags in order of precedence. A configured group gives one bag from that
        /// group. Otherwise the reward's own list is used if it is non-empty. Otherwise one bag
        /// comes from GROUP_H.
        /// </summary>
        private void GiveBlindBag()
        {
            RewardManager.Instance.ListenForRewardEnd(typeof(BlindBag));

            // Determine reward blind bag group
            List<BlindBagReward> blindBags = new List<BlindBagReward>();
            if (reward.group != LevelBlindBagGroup.NONE)
            {
                // Use SO config variable for reward group
                blindBags.Add(RewardManager.Instance.GetBlindBagFromGroup(reward.group, true));
            }
            else if (reward.BlindBags != null && reward.BlindBags.Count > 0)
            {
                // Use list as provided
                blindBags = reward.BlindBags;
            }
            else
            {
                // Default use group H
                blindBags.Add(RewardManager.Instance.GetBlindBagFromGroup(LevelBlindBagGroup.GROUP_H, true));
            }

            // Wait for event raised by sequencer UI to get on blind bag when player tap (or skip) opening blind bag
            RewardManager.Instance.OnRewardGiven += OnRewardGiven;

            // Show blind bag
            RewardManager.Instance.GiveBlindBags(blindBags);

            // When the BlindBag view is shown, this screen's canvas is moved one sort order below
            // it, and the handler then unsubscribes.
            UIManager.OnShowedView += OnBlindBagViewDisplayed;
        }

        private void OnBlindBagViewDisplayed(IView view, IViewInfo viewInfo)
        {
            if (view is BlindBag)
            {
                UIManager.OnShowedView -= OnBlindBagViewDisplayed;

                // Set sorting order according to Blindbag's canvas
                UpdateSortingOrderForBlindBag();
            }
        }

        private void UpdateSortingOrderForBlindBag()
        {
            BlindBag blindbag = UIManager.GetInstance<BlindBag>();
            if (blindbag != null)
            {
                Canvas canvas = blindbag.GetComponent<Canvas>();
                if (canvas != null)
                {
                    // Sitting one order lower keeps this screen just behind the blind bag's
                    // canvas.
                    GetComponent<Canvas>().sortingOrder = canvas.sortingOrder - 1;
                }
            }
        }

        private void OnRewardGiven()
        {
            // The handler unsubscribes before finishing, so a later reward event does not close
            // this screen again.
            RewardManager.Instance.OnRewardGiven -= OnRewardGiven;
            OutAnimDone();
        }

        private void OutAnimDone()
        {
            if (isItAnAbility)
            {
                // Only the ability route registers this screen type here. The blind-bag route
                // registered BlindBag in GiveBlindBag.
                RewardManager.Instance.ListenForRewardEnd(typeof(LevelUpScreen));
            }

            reward.RewardGiven();
            Preference.Save();
            UIManager.CloseView(this);
        }
    }
}
