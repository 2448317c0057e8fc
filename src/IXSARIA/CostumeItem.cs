/*
 * Drives one costume entry in the hero customization list. Awake collects the RawImage tokens
 * under lockedContainer. SetCostumeData then binds the Costume, wires the tryout button to
 * HeroCustomizationScreen.OnCostumeEquipped, and starts a countdown when the costume is the
 * current free tryout. RefreshItemState chooses LOCKED, EQUIPPED or UNLOCKED, and SetItemState
 * shows the matching containers, switching to a separate locked container for super hero event
 * costumes while that event is active. SetProgression fills either the emblem token row or the
 * event progress bar, relying on tokens from Awake and costumeData from SetCostumeData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using GridBasedRunner;
using Framework.UI;
using Framework;
using TMPro;
using Framework.Core;
using UnityEngine.Networking;

namespace IXSARIA
{

    public class CostumeItem : MonoBehaviour
    {
        /// <summary>
        /// Latest tryout time; rewritten from UserManager every second by Countdown.
        /// </summary>
        TimeSpan timeRemaining;
        public GameObject lockedIcon;
        [FormerlySerializedAs("Name")]
        [SerializeField]
        TextMeshProUGUI name;
        
        [FormerlySerializedAs("Icon")]
        [SerializeField]
        RawImage icon;
        [FormerlySerializedAs("HeroTokenImage")]
        [SerializeField]
        RawImage heroTokenImage;
        
        [SerializeField] [FormerlySerializedAs("UnlockedContainer")]
        GameObject unlockedContainer;
        [SerializeField] [FormerlySerializedAs("LockedContainer")]
        GameObject lockedContainer;
        [SerializeField] [FormerlySerializedAs("EquippedContainer")]
        GameObject equippedContainer;
        [SerializeField]
        GameObject superHeroEventLockedContainer;
        [SerializeField]
        TextMeshProUGUI superHeroEventTokenCount;
        [SerializeField]
        Image superHeroEventProgressBar;

        [FormerlySerializedAs("Button")]
        [SerializeField]
        UButton button;

        [SerializeField]
        UButton tryoutButton;
        [SerializeField]
        GameObject tryoutPanel;
        [SerializeField]
        GameObject background;
        [SerializeField]
        GameObject timer;

        /// <summary>
        /// Found under timer only when a tryout applies, which is also the only case in which
        /// Countdown is started.
        /// </summary>
        TextMeshProUGUI countdown;

        /// <summary>
        /// Token images shown in the locked state, in hierarchy order; SetCostumeProgression fills
        /// them from the first index upward.
        /// </summary>
        RawImage[] tokens;

        Costume costumeData;

        ItemState itemState;

        public void Awake()
        {
            // Must run before SetCostumeProgression, which indexes this array.
            tokens = lockedContainer.GetComponentsInChildren<RawImage>();
        }

        public void SetCostumeData(Costume costume)
        {
            costumeData = costume;
            HeroCustomizationScreen hcs = gameObject.GetComponentInParent<HeroCustomizationScreen>();

            // Each call adds a listener without removing earlier ones; false is passed as the
            // second argument.
            tryoutButton.onClick.AddListener(() =>
            {
                hcs.OnCostumeEquipped(this, false);
            });

            // Both tryout kinds need the tryout feature to be ready, and the super hero tryout is
            // only checked while its event is active.
            bool freeTryout = false, superHeroFreeTryout = false;
            if (Manager<FtueManager>.Instance.IsTryoutReady)
            {
                freeTryout = costumeData.Id.Equals(Manager<UserManager>.Instance.FreeTryoutUnlockable.unlockablePP.Id);
                if (Manager<DataManager>.Instance.superHeroEvent.isEventActive)
                {
                    superHeroFreeTryout = costumeData.Id.Equals(Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.unlockablePP.Id);
                }
            }
            if (freeTryout || superHeroFreeTryout)
            {
                tryoutPanel.SetActive(true);
                background.SetActive(false);
                timer.SetActive(true);
                countdown = timer.GetComponentInChildren<TextMeshProUGUI>();
                // If both ids match, the free tryout time is used.
                timeRemaining = freeTryout ? Manager<UserManager>.Instance.FreeTryoutUnlockable.RemainingTime :
                                             Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.RemainingTime;
                // Example: 0 h 42 min 7 s gives 00:42:07.
                countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}"
                                                  , timeRemaining.Hours
                                                  , timeRemaining.Minutes
                                                  , timeRemaining.Seconds);
                StartCoroutine(Countdown());
            }
            else
            {
                tryoutPanel.SetActive(false);
                background.SetActive(true);
                timer.SetActive(false);
            }
        }

        public Costume GetCostumeData()
        {
            return costumeData;
        }

        public void RefreshItemState(Hero hero)
        {
            // Locked is tested first, so a locked costume never shows as equipped. This is the
            // reverse of AbilityItem, where equipped wins.
            if (costumeData.IsLocked)
            {
                SetItemState(ItemState.LOCKED);
            }
            else if (costumeData == hero.CurrentCostume)
            {
                SetItemState(ItemState.EQUIPPED);
            }
            else
            {
                SetItemState(ItemState.UNLOCKED);
            }
            // The padlock follows IsLocked directly, even for tryout items whose containers are
            // hidden below.
            lockedIcon.SetActive(costumeData.IsLocked);
        }

        void SetItemState(ItemState state)
        {
            itemState = state;

            equippedContainer.SetActive(state == ItemState.EQUIPPED);
            unlockedContainer.SetActive(state == ItemState.UNLOCKED);
            // While the super hero event runs, its costumes use their own locked container with
            // the progress bar. Outside the event they fall back to the regular token container.
            if (costumeData.isSuperHeroEventCostume && Manager<DataManager>.Instance.superHeroEvent.isEventActive)
            {
                lockedContainer.SetActive(false);
                superHeroEventLockedContainer.SetActive(state == ItemState.LOCKED);
            }
            else
            {
                lockedContainer.SetActive(state == ItemState.LOCKED);
                superHeroEventLockedContainer.SetActive(false);
            }
            bool freeTryout = false, superHeroFreeTryout = false;
            if (Manager<FtueManager>.Instance.IsTryoutReady)
            {
                freeTryout = costumeData.Id.Equals(Manager<UserManager>.Instance.FreeTryoutUnlockable.unlockablePP.Id);
                if (Manager<DataManager>.Instance.superHeroEvent.isEventActive)
                {
                    superHeroFreeTryout = costumeData.Id.Equals(Manager<UserManager>.Instance.FreeSuperHeroTryoutUnlockable.unlockablePP.Id);
                }
            }
            // A tryout overrides the state view: both locked containers and the unlocked container
            // hide, and the button shows unless the costume is equipped.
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
                this.superHeroEventLockedContainer.SetActive(false);
            }
            else
            {
                tryoutButton.gameObject.SetActive(false);
            }
        }
        public ItemState GetState()
        {
            return itemState;
        }
        public void SetProgression(Hero hero)
        {
            // Uses the same event test as SetItemState, so the progress drawn matches the locked
            // container made visible there.
            if (costumeData.isSuperHeroEventCostume && Manager<DataManager>.Instance.superHeroEvent.isEventActive)
            {
                SetSuperHeroEventProgression(hero);
            }
            else
            {
                SetCostumeProgression(hero);
            }
        }

        void SetCostumeProgression(Hero hero)
        {
            var currentEmblems = Manager<UserManager>.Instance.GetEmblemAmount(hero);
            var requiredEmblems = costumeData.RequiredEmblems;
            // Emblems still missing; this is zero or negative once the requirement is met.
            var remaining = requiredEmblems - currentEmblems;
            for (int i = 0; i < tokens.Length; i++)
            {
                // With more than five missing, every token is empty; the threshold of 5 is fixed
                // whatever tokens.Length is.
                if (remaining > 5)
                {
                    tokens[i].texture = hero.emptyHeroToken;
                    continue;
                }
                // The last remaining tokens stay empty. Example: with 5 tokens, 10 required and 7
                // held, remaining is 3, so tokens 0 and 1 are filled and 2 to 4 stay empty; a
                // remaining of 0 or less fills all of them.
                if (i < tokens.Length - remaining)
                {
                    tokens[i].texture = hero.heroToken;
                }
                else
                {
                    tokens[i].texture = hero.emptyHeroToken;
                }
            }

        }

        void SetSuperHeroEventProgression(Hero hero)
        {
            int userTokenCount = Manager<UserManager>.Instance.SuperHeroEmblemCount;
            int requiredTokenCount = Manager<DataManager>.Instance.superHeroEvent.superHeroEmblemRequired;
            superHeroEventTokenCount.text = userTokenCount + "/" + requiredTokenCount;
            // Float division, so 3 of 12 gives a fill of 0.25 and the label reads 3/12.
            superHeroEventProgressBar.fillAmount = (float)userTokenCount / (float)requiredTokenCount;
        }

        public void SetIcon(Texture texture)
        {
            icon.texture = texture;
        }

        public void SetHeroTokenIcon(Texture texture)
        {
            heroTokenImage.texture = texture;
        }

        public void SetName(string text)
        {
            name.text = text;
        }

        public UButton GetButton()
        {
            return button;
        }

        public bool IsEqualTo(CostumeItem other)
        {
            // A null item never matches; otherwise the result comes from comparing the two
            // costumes' data.
            if (other == null)
            {
                return false;
            }
            return costumeData.IsEqualTo(other.GetCostumeData());
        }


        IEnumerator Countdown()
        {
            // Has no exit; Unity ends it when the GameObject is deactivated or destroyed.
            while (true)
            {
                yield return new WaitForSeconds(1);
                // Re-read each tick: the free tryout time when the id matches it, otherwise the
                // super hero tryout time.
                timeRemaining = (costumeData.Id.Equals(Manager<UserManager>.Instance.FreeTryoutUnlockable.unlockablePP.Id)) ?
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
