/*
 * Shows one free tryout, a hero, costume or skill, with a live countdown to its expiry. SetData
 * stores the view info, fills title, description and icon, and shows the equip button only when
 * the item is not already in use by the team. Start and a once-a-second coroutine refresh the time
 * and, once the tryout has expired, ask UserManager for a new one and run SetData again.
 * ApplyTryout equips the item, and closing SwapHeroTryOutScreen rechecks the button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using System;
using System.Collections.Generic;

using Framework.UI;
using GridBasedRunner;
using Framework;
using Framework.Localization;


namespace IXSARIA
{
    public class DailyTryoutPanel : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI title;
        [SerializeField] TextMeshProUGUI description;
        [SerializeField] TextMeshProUGUI countdown;

        [SerializeField] RawImage tryoutHero;
        [SerializeField] RawImage tryoutAbility;
        [SerializeField] GameObject btnTryout;

        TryoutViewInfo viewInfo; 
        Tryout dailyTryout;
        TimeSpan timeRemaining;

        public void SetData(TryoutViewInfo vInfo)
        {
            viewInfo = vInfo;

            dailyTryout     = vInfo.tryout;
            title.text      = vInfo.tryout.Unlockable.GetTitle;
            description.text = vInfo.tryout.Unlockable.GetDescription;

            tryoutHero.texture = vInfo.tryout.Unlockable.GetIcon;
            timeRemaining = vInfo.tryout.RemainingTime;

            // Skills show their icon in the ability slot, whose parent is toggled, and hide the
            // hero image; heroes and costumes do the reverse.
            if (dailyTryout.Unlockable is Skill)
            {
                tryoutAbility.texture = vInfo.tryout.Unlockable.GetIcon;

                tryoutAbility.transform.parent.gameObject.SetActive(true);
                tryoutHero.gameObject.SetActive(false);
            }
            else
            {
                tryoutHero.texture = vInfo.tryout.Unlockable.GetIcon;

                tryoutHero.gameObject.SetActive(true);
                tryoutAbility.transform.parent.gameObject.SetActive(false);
            }

            // btnTryout is optional; without it, equipped state is never shown.
            if (btnTryout != null)
            {
                if (TryoutAlreadyEquiped())
                {
                    btnTryout.SetActive(false);
                }
                else
                {
                    btnTryout.SetActive(true);
                }
            }
        }

        /// <summary>
        /// A hero counts as equipped when it is in the team, a costume when its hero is currently
        /// wearing it, and a skill when the hero that owns it has it as the current ability.
        /// </summary>
        bool TryoutAlreadyEquiped()
        {
            Hero hero;

            if (dailyTryout.Unlockable is Hero)
            {
                hero = dailyTryout.Unlockable as Hero;

                if (GameManager.Instance.Team.Contains(hero))
                {
                    return true;
                }
            }
            else if (dailyTryout.Unlockable is Costume)
            {
                var costume = dailyTryout.Unlockable as Costume;

                for (var i = 0; i < GameManager.Instance.Team.Length; i++)
                {
                    hero = GameManager.Instance.Team[i];

                    if (costume.Hero.heroName == hero.heroName &&
                        hero.CurrentCostume == costume)
                    {
                        return true;
                    }
                }
            }
            else if (dailyTryout.Unlockable is Skill)
            {
                var skill = dailyTryout.Unlockable as Skill;

                for (var i = 0; i < GameManager.Instance.Team.Length; i++)
                {
                    hero = GameManager.Instance.Team[i];
                    // The owning hero does not depend on i, so each pass looks up the same hero.
                    var authorisedHero = Framework.Manager<DataManager>.Instance.FindHeroWithSkill(skill);

                    if (hero.heroName == authorisedHero.heroName &&
                        hero.CurrentAbility == skill)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void Start()
        {
            // An already expired tryout is replaced before the first countdown text is written.
            if (viewInfo.tryout.IsExpired)
            {
                ResetFreeTryout();
            }

            UIManager.OnClosedView += OnViewClosed;

            // Only the Hours field is used, so a full day reads 00:00:00; 3 h 5 min 9 s reads
            // 03:05:09.
            countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                timeRemaining.Hours,
                timeRemaining.Minutes,
                timeRemaining.Seconds);
            StartCoroutine(Countdown());
        }
            
        private IEnumerator Countdown()
        {
            while (true)
            {
                yield return new WaitForSeconds(1.0f);

                // The time is read from viewInfo each pass, so a tryout swapped in by SetData is
                // picked up here.
                timeRemaining = viewInfo.tryout.RemainingTime;

                countdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                    timeRemaining.Hours,
                    timeRemaining.Minutes,
                    timeRemaining.Seconds);

                // While the tryout stays expired, for example while the FTUE gate is closed, the
                // reset is retried every second.
                if (viewInfo.tryout.IsExpired)
                {
                    ResetFreeTryout();
                }
            }
        }

        public void ResetFreeTryout()
        {
            // No new tryout is made until the FTUE manager reports tryouts ready.
            if (Manager<FtueManager>.Instance.IsTryoutReady)
            {
                var viewInfo = new TryoutViewInfo();
                viewInfo.tryout = Manager<UserManager>.Instance.ResetFreeTryout(this.viewInfo.tryout.unlockablePP.Id.ToString());

                SetData(viewInfo);
            }
        }

        public void ApplyTryout()
        {
            if (!Manager<FtueManager>.Instance.IsFirstTryoutEquipped)
            {
                Manager<FtueManager>.Instance.IsFirstTryoutEquipped = true;
                Swrve.Instance.SendEvent("ftue_1_8_A.story_customization.equip_first_tryout");
            }

            dailyTryout.Unlockable.EquipFreeTryout();

            if (btnTryout != null)
            {
                btnTryout.SetActive(false);
            }
        }

        void OnViewClosed(IView screen, IViewInfo viewInfo)
        {
            var currView = screen.GetType();

            // A swap may change the team, so the button is rechecked when that screen closes.
            if ((currView == typeof (SwapHeroTryOutScreen)) && btnTryout != null)
            {
                btnTryout.SetActive(!TryoutAlreadyEquiped());
            }
        }
    }   
}
