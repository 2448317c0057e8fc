/*
 * Drives one ability entry in the hero customization list. SetAbilityData binds the Ability, fills
 * the level-requirement texts and icon, and wires the tryout button to
 * HeroCustomizationScreen.OnAbilityEquipped. When the ability is the current free tryout, it also
 * shows the tryout panel with a ticking countdown. RefreshItemState then picks EQUIPPED, LOCKED or
 * UNLOCKED against the hero's current ability and redraws the containers through RefreshVisual.
 * Both paths test the same tryout condition from FtueManager, UserManager and DataManager, so
 * SetAbilityData must run before RefreshItemState, which dereferences abilityData.
 */
using System;
using System.Collections;
using Framework.UI;
using UnityEngine;
using Framework.Core;
using Framework.Localization;
using GridBasedRunner;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Framework;

namespace IXSARIA
{
    public class AbilityItem : MonoBehaviour
    {
        /// <summary>
        /// Last tryout time read from UserManager; rewritten every second by Countdown.
        /// </summary>
        TimeSpan timeRemaining;
        [FormerlySerializedAs("Name")]
        [SerializeField]
        TextMeshProUGUI name;
        
        [SerializeField] private TextMeshProUGUI txtLocked;
        [SerializeField] [FormerlySerializedAs("Icon")]
        RawImage icon;
        [FormerlySerializedAs("Button")]
        [SerializeField]
        UButton button;
        [FormerlySerializedAs("UnlockedContainer")]
        [SerializeField]
        GameObject unlockedContainer;
        [SerializeField] [FormerlySerializedAs("LockedContainer")]
        GameObject lockedContainer;
        [SerializeField] [FormerlySerializedAs("EquippedContainer")]
        GameObject equippedContainer;

        /// <summary>
        /// Set by SetAbilityData and null until then; RefreshItemState, RefreshVisual and Countdown
        /// all read it.
        /// </summary>
        Ability abilityData;

        ItemState itemState;

        [SerializeField]
        GameObject lockedIcon;
        [SerializeField]
        GameObject timer;
        /// <summary>
        /// Not serialized: looked up under timer only when a tryout applies, which is also the only
        /// case that starts Countdown.
        /// </summary>
        TextMeshProUGUI countdown;

        [SerializeField]
        UButton tryoutButton;
        [SerializeField]
        GameObject tryoutPanel;
        [SerializeField]
        GameObject background;

        public void Start()
        {
        }

        public void RefreshItemState(Hero hero)
        {
            // Equipped wins over locked here, because the comparison with the hero's current
            // ability is made before IsLocked is looked at.
            if (abilityData == hero.CurrentAbility)
            {
                itemState = ItemState.EQUIPPED;
            }
            else
            {
                itemState = (abilityData.IsLocked ? ItemState.LOCKED : ItemState.UNLOCKED);
            }
            RefreshVisual();
        }

        void RefreshVisual()
        {
            equippedContainer.SetActive(itemState == ItemState.EQUIPPED);
            lockedContainer.SetActive(itemState == ItemState.LOCKED);
            unlockedContainer.SetActive(itemState == ItemState.UNLOCKED);
            // A free tryout needs the tryout feature to be ready. The super hero tryout also needs
            // the event to be active, otherwise it stays false.
            bool freeTryout = false, superHeroFreeTryout = false;
            if (Manager<FtueManager>.Instance.IsTryoutReady)
            {
                freeTryout = abilityData.Id.Equals(Manager<UserManager>.Instance.FreeTryoutUnlockable.unlockablePP.Id);
                if (Manager<DataManager>.Instance.superHeroEvent.isEventActive)
                {
                    superHeroFreeTryout = abilityData.Id.Equals(Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.unlockablePP.Id);
                }
            }
            // A tryout item hides both the locked and unlocked containers and shows the tryout
            // button unless it is already equipped. The equipped container keeps the value set
            // above.
            if (freeTryout || superHeroFreeTryout)
            {
                if (itemState == ItemState.EQUIPPED)
                {
                    tryoutButton.gameObject.SetActive(false);
                }
                else
                {
                    tryoutButton.gameObject.SetActive(true);
                }
                this.unlockedContainer.SetActive(false);
                this.lockedContainer.SetActive(false);
            }
            else
            {
                tryoutButton.gameObject.SetActive(false);
                this.lockedContainer.SetActive(itemState == ItemState.LOCKED);
                // Replaces the required-level text written by SetAbilityData with the generic
                // locked label, so after any refresh this label is what lockedContainer shows.
                lockedContainer.GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetText("_Common", "Locked");
            }

            lockedIcon.SetActive(itemState == ItemState.LOCKED);
        }

        public void SetAbilityData(Ability ability)
        {
            abilityData = ability;

            // Example: a RequiredLevel of 12 turns the [level] placeholder into 12.
            lockedContainer.GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetText("HeroesCustomization","ReachLevelToUnlock").Replace("[level]", abilityData.RequiredLevel.ToString());

            HeroCustomizationScreen hcs = gameObject.GetComponentInParent<HeroCustomizationScreen>();

            // Each call adds another listener and none are removed here; false is passed as the
            // second argument.
            tryoutButton.onClick.AddListener(() =>
            {
                hcs.OnAbilityEquipped(this,false);
            });

            bool freeTryout = false, superHeroFreeTryout = false;
            if (Manager<FtueManager>.Instance.IsTryoutReady)
            {
                freeTryout = abilityData.Id.Equals(Manager<UserManager>.Instance.FreeTryoutUnlockable.unlockablePP.Id);
                if (Manager<DataManager>.Instance.superHeroEvent.isEventActive)
                {
                    superHeroFreeTryout = abilityData.Id.Equals(Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.unlockablePP.Id);
                }
            }
            if (freeTryout || superHeroFreeTryout)
            {
                tryoutPanel.SetActive(true);
                background.SetActive(false);
                timer.SetActive(true);
                countdown = timer.GetComponentInChildren<TextMeshProUGUI>();
                // When both ids match, the free tryout time takes precedence.
                timeRemaining = freeTryout ? Manager<UserManager>.Instance.FreeTryoutUnlockable.RemainingTime :
                                             Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.RemainingTime;
                // Hours, minutes and seconds are padded to two digits, so 1 h 5 min 9 s shows
                // 01:05:09.
                countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}"
                                                  , timeRemaining.Hours
                                                  , timeRemaining.Minutes
                                                  , timeRemaining.Seconds);
                // Started once per call that hits a tryout; it keeps the label current each
                // second.
                StartCoroutine(Countdown());
            }
            else
            {
                tryoutPanel.SetActive(false);
                background.SetActive(true);
                timer.SetActive(false);
            }

            SetIcon(ability.Icon);
            txtLocked.text = "You need to reach level " + ability.RequiredLevel + " to unlock this ability";
        }

        public Ability GetAbilityData()
        {
            return abilityData;
        }

        public void SetProgression(Hero hero)
        {
        }

        public void SetIcon(Texture texture)
        {
            icon.texture = texture;
        }

        public void SetName(string text)
        {
            name.text = text;
        }

        public UButton GetButton()
        {
            return button;
        }

        IEnumerator Countdown()
        {
            // Has no exit; Unity ends it when the GameObject is deactivated or destroyed.
            while (true)
            {
                yield return new WaitForSeconds(1);
                // Re-reads the time each tick rather than decrementing it. If the id is not the
                // free tryout, the super hero tryout time is used.
                timeRemaining = (abilityData.Id.Equals(Manager<UserManager>.Instance.FreeTryoutUnlockable.unlockablePP.Id)) ?
                                              Manager<UserManager>.Instance.FreeTryoutUnlockable.RemainingTime :
                                              Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.RemainingTime;
                countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}"
                                                  , timeRemaining.Hours
                                                  , timeRemaining.Minutes
                                                  , timeRemaining.Seconds);

            }
        }
    }
}
