/*
 * Shows a hero's next costume and how many emblems are still needed for it, using the hero placed
 * in the static heroCollected before the view opens. Init runs InitCostume only when heroCollected
 * is set. InitCostume picks the first costume whose requirement the hero's emblem count has not
 * passed and counts emblems relative to the tier before it. It then instantiates the costume
 * model, fills, empties or hides each emblem slot, and switches to the unlocked display when
 * nothing more is needed. heroCollected is cleared afterwards, so the hero is consumed once.
 */
namespace IXSARIA
{
    using UnityEngine;
    using Framework.UI;
    using Framework;
    using TMPro;
    using Framework.Localization;
    using GridBasedRunner;
    using Framework.Audio;
    public class BlindBagCostumeScreen : View
    {
        public Transform anchor3DObject;

        public MeshRenderer[] emblems;
        public Animator[] emblemsAnim;
        public TextID unlockTokenText;
        public TextMeshProUGUI unlockTokenTmp;
        GridBasedRunner.Costume costumeToUnlock;

        public GameObject unlocked;

        public TextID title;
        public TextMeshProUGUI titleTmp;

        /// <summary>
        /// Set elsewhere before the view is shown; InitCostume clears it once used.
        /// </summary>
        public static GridBasedRunner.Hero heroCollected = null;
        public override void Init(IViewInfo viewInfo)
        {
            if (heroCollected != null)
            {
                InitCostume();
            }
        }

        private void InitCostume()
        {
            GridBasedRunner.Costume previousCostume = null;

            for (int i = 0; i < heroCollected.Costumes.Count; i++)
            {
                // Chooses the first costume whose RequiredEmblems is at least the current count; a
                // count exactly equal to a requirement selects that costume, which then shows as
                // unlocked.
                if (Manager<UserManager>.Instance.GetEmblemAmount(heroCollected) <= heroCollected.Costumes[i].RequiredEmblems)
                {
                    costumeToUnlock = heroCollected.Costumes[i];

                    break;
                }

                previousCostume = heroCollected.Costumes[i];
            }

            // If every costume's requirement is below the hero's emblem count, there is nothing to
            // show and the view closes.
            if (costumeToUnlock == null)
            {
                UIManager.CloseView(this);
                heroCollected = null;
                return;
            }

            string titleText = title.ToString();
            titleTmp.text = titleText.Replace("[HeroName]", costumeToUnlock.Hero.HeroNameTextID.ToString());

            ShowCostume();
            int emblemsRequired = 0;
            int emblemsCollected = 0;

            if (previousCostume == null)
            {
                emblemsRequired = costumeToUnlock.RequiredEmblems;
                emblemsCollected = Manager<UserManager>.Instance.GetEmblemAmount(heroCollected);
            }
            else
            {
                // Counts are relative to the previous tier: with tiers at 5 and 10 and 8 emblems
                // held, 5 are required and 3 collected, so the text shows 2 more.
                emblemsRequired = costumeToUnlock.RequiredEmblems - previousCostume.RequiredEmblems;
                emblemsCollected = Manager<UserManager>.Instance.GetEmblemAmount(heroCollected) - previousCostume.RequiredEmblems;
            }

            string unlockToken = unlockTokenText.ToString();
            unlockTokenTmp.text = unlockToken.Replace("[color]", "#ece654").Replace("[emblems]", (emblemsRequired - emblemsCollected).ToString());
            // Zero or fewer emblems still needed means the costume counts as unlocked.
            bool unlock = emblemsRequired - emblemsCollected <= 0;

            // Unlocked fills every slot. Otherwise slots up to the collected count are filled, the
            // last filled slot animates after a second, slots up to the required count are empty,
            // and the rest are hidden.
            for (int emblemIndex = 0; emblemIndex < emblems.Length; emblemIndex++)
            {
                if (unlock)
                {
                    emblems[emblemIndex].gameObject.SetActive(true);
                    emblems[emblemIndex].material.SetTexture("_MainTex", heroCollected.heroToken.Object);
                }
                else if (emblemIndex + 1 <= emblemsCollected)
                {
                    emblems[emblemIndex].gameObject.SetActive(true);
                    emblems[emblemIndex].material.SetTexture("_MainTex", heroCollected.heroToken.Object);
                    if (emblemIndex + 1 == emblemsCollected)
                    {
                        StartCoroutine(PlayInDelay(emblemsAnim[emblemIndex]));
                    }
                }
                else if (emblemIndex + 1 <= emblemsRequired)
                {
                    emblems[emblemIndex].gameObject.SetActive(true);
                    emblems[emblemIndex].material.SetTexture("_MainTex", heroCollected.emptyHeroToken.Object);
                }
                else
                {
                    emblems[emblemIndex].gameObject.SetActive(false);
                }
            }


            if (unlock)
            {
                CostumeUnlocked();
            }

            heroCollected = null;
        }

        System.Collections.IEnumerator PlayInDelay(Animator _animator)
        {
            yield return new WaitForSeconds(1);
            // Plays after one second so the newest emblem animates once the screen is shown.
            _animator.Play("Unlocked");
        }

        void CostumeUnlocked()
        {
            for (int i = 0; i < emblemsAnim.Length; i++)
            {
                // Hides every emblem slot before the unlocked marker is shown.
                emblemsAnim[i].Play("Hide");
            }
            unlockTokenTmp.gameObject.SetActive(false);
            unlocked.gameObject.SetActive(true);
        }

        public override void Start()
        {
            base.Start();
        }

        void ShowCostume()
        {
            GameObject go = GameObject.Instantiate(costumeToUnlock.BlindBagPrefab) as GameObject;
            go.transform.SetParent(anchor3DObject);
            go.transform.localPosition = Vector3.zero;
            // The model is placed at the anchor, turned (90, 180, 0) and shrunk to a quarter
            // scale.
            go.transform.localEulerAngles = new Vector3(90, 180, 0);
            go.transform.localScale = new Vector3(.25f, .25f, .25f);


        }

        public void OnQuit()
        {
            // Stops the bag background loop that BlindBag starts.
            AudioManager.Stop(AudioTag.SFX_BLINDBAG_LOOP_BG, false);
            UIManager.CloseView(this);
        }
    }
}
