/*
 * Asks the player which team slot a tryout hero should take. Init names the new hero in the title
 * and fills one HeroItem per team member, with a click on each slot calling SelectHero. SelectHero
 * records the slot and swaps the locked button for the unlocked one; SwapHeroes writes the new
 * hero into that slot, assigns Team back and closes.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

using GridBasedRunner;
using Framework.UI;
using Framework;
using Framework.Localization;

namespace IXSARIA
{
    public class SwapHeroTryOutScreen : View
    {
        [SerializeField] TextMeshProUGUI title;
        [SerializeField] List<GameObject> heroes;
        [SerializeField] GameObject lockedButton;
        [SerializeField] GameObject unlockedButton;
        Hero newHero;
        int selectedHero;

        public override void Start()
        {
            base.Start();

            IXSARIA.GameManager.Instance.AndroidBackButtonPressed += CloseView;
        }

        public override void Destroy()
        {
            base.Destroy();
            IXSARIA.GameManager.Instance.AndroidBackButtonPressed -= CloseView;
        }

        public override void Init(IViewInfo vInfo)
        {
            newHero = (vInfo as SwapHeroTryoutViewInfo).hero;
            string text = LocalizationManager.GetText("Tryout", "NotInTeam");
            title.text = text.Replace("[hero]", LocalizationManager.GetText(newHero.HeroNameTextID.bundleID, newHero.HeroNameTextID.id));

            // The heroes list needs at least as many entries as the team has members.
            for (var i = 0; i < GameManager.Instance.Team.Length; i++)
            {
                var hero = GameManager.Instance.Team[i];

                HeroItem item = heroes[i].GetComponentInChildren<HeroItem>();
                item.SetHeroData(hero);
                item.SetHeroID(i);
                item.SetHeroName(hero.heroName);
                item.SetHeroImage(hero.uiIcon);
                item.SetLocked(false);

                // A copy per pass gives each listener its own slot index.
                var selected = i;

                heroes[i].GetComponent<IXSARIAToggle>().onClick.AddListener(() => {
                    SelectHero(selected);
                });
            }
        }

        private void CloseView()
        {
            UIManager.CloseView(this);
        }

        public void SwapHeroes()
        {
            var team = GameManager.Instance.Team;
            // selectedHero starts at 0, so the first slot is replaced if no slot was chosen.
            team[selectedHero] = newHero;

            GameManager.Instance.Team = team;

            UIManager.CloseView(this);
        }

        public void SelectHero(int index)
        {
            selectedHero = index;
            lockedButton.SetActive(false);
            unlockedButton.SetActive(true);
        }
    }
}
