/*
 * Plays a blind-bag opening sequence over a queue of BlindBagReward entries, revealing one reward
 * per tap and granting each one to the player as it is shown. Init takes the queue from
 * BlindBagViewInfo, Start pops the first bag, and GetReadyToOpen skins the bag model and arms a
 * tap that fires the "Tap01" animation. StartUnlockItem reveals the first reward and rebinds the
 * tap to UnlockItem. UnlockItem walks the UnlockSteps states: tokens, each booster, each emblem
 * followed by a costume reveal, then each character. It disables the button on each reveal until
 * UnlockTapButton re-enables it. A finished bag is recorded and saved, then the next bag opens or
 * the "Exit" trigger fires.
 */
namespace IXSARIA
{
    using System;
    using UnityEngine;
    using TMPro;
    using UnityEngine.Events;
    using Framework;
    using Framework.UI;
    using Framework.Core;
    using Framework.Localization;
    using Framework.Audio;
    using Framework.Cheat;
    using GridBasedRunner;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class BlindBag : View
    {
        /// <summary>
        /// Localization bundle used for the screen's reward and status texts.
        /// </summary>
        const string BLIND_BAGS_BUNDLE = "BlindBagReward";
        const string REMAINING_BAGS_TEXT_ID = "RemainingBags";
        /// <summary>
        /// Placeholders replaced in localized strings: the number of bags left and a hex colour.
        /// </summary>
        const string REMAINING_BAGS_REPLACE_TEXT = "[remainingBags]";
        const string COLOR_REPLACE_TEXT = "[color]";

        public delegate void AnimDone();
        /// <summary>
        /// Raised from OnDestroy when the screen goes away.
        /// </summary>
        public static Action OnBlindbagClose;

        [SerializeField] private UButton tapButton;
        [SerializeField] private TextMeshProUGUI rewardText;
        [SerializeField] private TextMeshProUGUI remainingBagsText;

        /// <summary>
        /// Queue of bags still to open; entries are removed from the front as each bag starts.
        /// </summary>
        [SerializeField] private List<BlindBagReward> blindBags;

        [SerializeField]
        private BlindBagRewardDictionary blindBagTextures = new BlindBagRewardDictionary();

        [SerializeField] private TextMeshProUGUI tokensText;
        /// <summary>
        /// Bag currently being opened; its tokens, boosters, emblems and characters are revealed in
        /// that order.
        /// </summary>
        [SerializeField] private BlindBagReward currentBlindBag;

        private enum UnlockSteps { TOKEN, BOOSTER, EMBLEM, CHARACTER, DONE };
        /// <summary>
        /// Current reveal stage, reset to TOKEN for every bag.
        /// </summary>
        private UnlockSteps unlockStep;

        // emblems & characters
        private string awardedEmblem = null;

        // Booster
        private BoosterReward booster;
        private GameObject boosterGO;
        /// <summary>
        /// Index of the next booster to reveal in currentBlindBag.boosters; reset to 0 for each new
        /// bag, as are emblemId and characterId.
        /// </summary>
        private int boosterId = 0;
        [SerializeField] private Color remainingBagsColor = new Color();

        // Emblem
        private EmblemReward emblem;
        private CharacterReward character;
        private GameObject emblemGO;
        private int emblemId = 0;
        private int characterId = 0;
        /// <summary>
        /// Emblem slots shown with a costume reveal; filled, empty or hidden per slot.
        /// </summary>
        [SerializeField] private List<RawImage> tokens = new List<RawImage>();

        GridBasedRunner.Costume costume;
        private GameObject costumeGO;
        string costumeName;
        private bool costumeAwarded = false;
        public static BlindBag Instance;
        [SerializeField] private RectTransform tapToOpenText;
        [SerializeField] private GameObject costumeContainer;
        [SerializeField] private GameObject emblemsContainer;
        [SerializeField] private GameObject boostersContainer;
        [SerializeField] private TextMeshProUGUI needMore;
        [SerializeField] private TextID needMoreTextID;

        [SerializeField] private GameObject blindBagPrefab;

        private int enoughEmblems = 0;

        [Serializable]
        class BlindBagRewardDictionary : UDictionary<BlindBagType, Texture> { }

        [Cheat("Show Blind Bag", KeyCode.Z)]
        public static void ShowBlindBag()
        {
            UIManager.ShowView<BlindBag>(ViewLayers.Prompt);
        }

        public override void Init(IViewInfo viewInfo)
        {
            if (viewInfo != null)
            {
                BlindBagViewInfo info = (viewInfo as BlindBagViewInfo);
                blindBags = info.blindBags;
            }

            // The click sound is muted because the screen plays its own audio for each stage.
            if (tapButton != null)
            {
                tapButton.audioToPlayOnClick = AudioTag.NONE;
            }

        }

        public override void Start()
        {
            base.Start();

            if (UIManager.isTallLayout)
            {
                // On tall layouts the "tap to open" text is raised by 250 units.
                tapToOpenText.anchoredPosition = new Vector2(tapToOpenText.anchoredPosition.x, tapToOpenText.anchoredPosition.y + 250);
            }

            Manager<UserManager>.Instance.OnCostumeUnlocked += CostumeUnlocked;

            AudioManager.StopMusic();
            AudioManager.Play(AudioTag.SFX_BLINDBAG_APPEAR, false);
            AudioManager.Play(AudioTag.SFX_BLINDBAG_LOOP_BG, false);

            Instance = this;

            if (BossFight.Instance != null)
            {
                Destroy(BossFight.Instance.gameObject);
            }

            // Needs at least one bag in the queue; the first is taken off and becomes the current
            // bag.
            currentBlindBag = blindBags[0];
            blindBags.RemoveAt(0);

            GetReadyToOpen();

        }

        private void GetReadyToOpen()
        {

            Renderer blindbagModel = blindBagPrefab.GetComponent<Renderer>();
            // The model's material takes the texture for the bag's type, so every type needs an
            // entry in blindBagTextures.
            blindbagModel.material.mainTexture = blindBagTextures[currentBlindBag.blindBagType];

            
            unlockStep = UnlockSteps.TOKEN;
            // The first tap goes to TriggerTap; unlocking only starts once StartUnlockItem runs.
            tapButton.onClick.AddListener(() => TriggerTap(1));
        }

        private void TriggerTap(int step)
        {
            // Removing the listeners means further taps do nothing until StartUnlockItem binds
            // UnlockItem.
            tapButton.onClick.RemoveAllListeners();
            animator.SetTrigger("Tap01");
            AudioManager.Play(AudioTag.SFX_BLINDBAG_TAP_3, false);
        }

        public void StartUnlockItem()
        {
            AudioManager.Stop(AudioTag.SFX_BLINDBAG_LOOP_BG, false);

            // Reveals the first reward at once, then each later tap reveals the next one.
            UnlockItem();
            tapButton.onClick.AddListener(() => UnlockItem());
        }

        /// <summary>
        /// Reveals one reward per call, falling through empty stages within the same call. For a
        /// bag with 5 tokens, 2 boosters, 1 awarded emblem and no characters, the calls go: tokens,
        /// booster 0, booster 1, emblem, costume reveal. On the sixth call the emblem and character
        /// stages are empty, so it reaches DONE.
        /// </summary>
        private void UnlockItem()
        {
            // Reveal methods disable the button; UnlockTapButton turns it back on.
            tapButton.interactable = false;
            
            if (unlockStep == UnlockSteps.TOKEN && currentBlindBag.tokensNumber > 0)
            {
                AwardTokens();
                // Tokens are shown once; the next call moves to boosters.
                unlockStep = UnlockSteps.BOOSTER;
                return;
            }
            else if (unlockStep == UnlockSteps.TOKEN)
            {
                unlockStep = UnlockSteps.BOOSTER;
            }

            if (unlockStep == UnlockSteps.BOOSTER && currentBlindBag.boosters.Count > boosterId)
            {
                if (boosterGO != null)
                {
                    // The previous booster's model is removed before the next one is shown.
                    Destroy(boosterGO);
                }

                booster = currentBlindBag.boosters[boosterId];
                AwardBooster();
                boosterId++;
                return;
            }
            else if (unlockStep == UnlockSteps.BOOSTER)
            {
                unlockStep = UnlockSteps.EMBLEM;
            }

            //HACK To avoid entering continuously into emblem step and award
            if(awardedEmblem == null && unlockStep == UnlockSteps.EMBLEM && currentBlindBag.emblems.Count > emblemId)
            {
                if (emblemGO != null)
                {
                    Destroy(emblemGO);
                }
                if (costumeGO != null)
                {
                    Destroy(costumeGO);
                }
                emblem = currentBlindBag.emblems[emblemId];
                // The index advances before AwardEmblem runs, so a skipped emblem is not retried.
                emblemId++;
                AwardEmblem();
                return;
            }
            else if (awardedEmblem == null && unlockStep == UnlockSteps.EMBLEM)
            {
                unlockStep = UnlockSteps.CHARACTER;
            }

            //Hack to Reveal costume unlocked
            if(awardedEmblem != null)
            {
                if (emblemGO != null)
                {
                    Destroy(emblemGO);
                }
                AwardCostume();
                return;
            }
            else if (unlockStep == UnlockSteps.CHARACTER && currentBlindBag.characters.Count > characterId)
            {
                if (costumeGO != null)
                {
                    Destroy(costumeGO);
                }
                character = currentBlindBag.characters[characterId];
                characterId++;
                AwardCharacter();
                return;
            }
            else if (unlockStep == UnlockSteps.CHARACTER)
            {
                unlockStep = UnlockSteps.DONE;
            }

            if (unlockStep == UnlockSteps.DONE)
            {
               
                // The bag's token count is passed to UserManager.GetXp when the bag is finished.
                Manager<UserManager>.Instance.GetXp(currentBlindBag.tokensNumber);

                Manager<UserManager>.Instance.PendingBlindBagGiven(currentBlindBag);
                // Saving comes after the bag is recorded, so both the grants and the given bag are
                // persisted together.
                Preference.Save();

                AudioManager.Play(AudioTag.SFX_BTN_SECONDARY, false);
                    
                if (blindBags.Count > 0)
                {
                    // Display next Blindbag
                    unlockStep = UnlockSteps.TOKEN;
                    // Removes the UnlockItem listener; GetReadyToOpen then arms TriggerTap for the
                    // new bag.
                    tapButton.onClick.RemoveAllListeners();
                    tapButton.interactable = true;
                    OpenNewBlindBag();
                    animator.SetTrigger("Restart");
                }
                else
                {
                    //DONE
                    animator.SetTrigger("Exit");
                }

            }

        }

        private void AwardTokens()
        {
            AudioManager.Play(AudioTag.SFX_BTN_SECONDARY, false);
            // The count label is reused for tokens, boosters and emblems, and cleared for
            // costumes.
            tokensText.text = "x " + currentBlindBag.tokensNumber.ToString();

            animator.SetTrigger("Token_IN");
        }


        private void AwardBooster()
        {
            AudioManager.Play(AudioTag.SFX_BLINDBAG_ITEM, false);
            // The booster name is looked up in the "Boosters" bundle by the booster value's string
            // form.
            rewardText.text = LocalizationManager.GetText("Boosters", booster.booster.ToString());

            tokensText.text = "x " + booster.boosterQty.ToString();
            GameObject booster3D = Manager<RewardManager>.Instance.GetBoosterPrefab(booster.booster);
            boosterGO = GameObject.Instantiate(booster3D, Vector3.zero, Quaternion.identity) as GameObject;
            boosterGO.transform.SetParent(boostersContainer.transform);
            boosterGO.transform.ResetLocalPosition();
            boosterGO.transform.ResetLocalScale();

            // The booster is granted to the inventory as soon as it is shown.
            Manager<BoosterInventoryManager>.Instance.AddBooster(booster.booster, booster.boosterQty);

            animator.SetTrigger("Booster_IN");
        }

        private void AwardEmblem()
        {
            GridBasedRunner.Hero hero;
            if (emblem.randomEmblem)
            {
                hero = Manager<RewardManager>.Instance.GetRandomHero();
            }
            else
            {
                hero = emblem.hero;
                // A fixed hero with no locked costumes is treated like no hero, so the emblem is
                // skipped.
                if (hero.LockedCostumes <= 0)
                {
                    hero = null;
                }
            }

            if (hero == null || !Manager<UserManager>.Instance.CanUnlockHero(hero))
            {
                // Skipping recurses into UnlockItem, which moves to the next emblem or stage in
                // the same tap.
                UnlockItem();
                return;
            }

            // Stores the hero name so the next UnlockItem call reveals this hero's costume.
            awardedEmblem = hero.heroName;
            AudioManager.Play(AudioTag.SFX_PICK_EMBLEM, false);
            rewardText.text = LocalizationManager.GetText(BLIND_BAGS_BUNDLE, "NewEmblem").Replace("[hero]", hero.HeroNameTextID.ToString());
            tokensText.text = "x " + emblem.emblemQty.ToString();
            emblemGO = GameObject.Instantiate(hero.EmblemToken.Object, Vector3.zero, Quaternion.identity) as GameObject;
            emblemGO.transform.SetParent(emblemsContainer.transform);
            emblemGO.transform.ResetLocalPosition();
            emblemGO.transform.ResetLocalScale();

            Debug.Log("AwardEmblem");
            // Emblems are granted at reveal time, before the costume reveal reads the new total.
            Manager<UserManager>.Instance.AddEmblem(hero.heroName, emblem.emblemQty);

            animator.SetTrigger("Emblem_IN");
        }

        private void AwardCostume()
        {
            AudioManager.Play(AudioTag.SFX_BTN_SECONDARY, false);
            tokensText.text = string.Empty;

            GridBasedRunner.Hero hero = Manager<DataManager>.Instance.GetHeroByName(awardedEmblem);
            // Clearing here lets the next UnlockItem call go back to the emblem stage.
            awardedEmblem = null;//Reset for next emblem defined
            if(hero == null)
            {
                UnlockItem();
                return;
            }


            // The total already includes the emblems just awarded in AwardEmblem.
            int emblems = Manager<UserManager>.Instance.GetEmblemAmount(hero);


            // The costume the emblems have just reached is revealed unlocked; otherwise the next locked one.
            GridBasedRunner.Costume costume = hero.Costumes.Find(c => c.RequiredEmblems == emblems) ?? hero.GetNextLockedCostume();
            if (costume == null)
            {
                UnlockItem();
                return;
            }

            costumeGO = GameObject.Instantiate(costume.BlindBagPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            costumeGO.transform.SetParent(costumeContainer.transform);
            costumeGO.transform.localPosition = new Vector3(0, -1.5f, 0);
            costumeGO.transform.localEulerAngles = new Vector3(0, 180, 0);
            costumeGO.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
            costumeGO.GetComponentInChildren<Animator>().Play("Idle_Standing");
            rewardText.text = LocalizationManager.GetText(costume.CostumeNameTextID.bundleID, costume.CostumeNameTextID.id);

            bool showEmblems = false;
            // Slots below AccumulatedEmblems get the filled token and the rest the empty one;
            // slots at or beyond TargetEmblems are hidden. With 2 accumulated, 5 target and 6
            // slots: slots 0-1 filled, 2-4 empty, slot 5 hidden.
            for (int i = 0; i < tokens.Count; i ++)
            {
                if (i < costume.AccumulatedEmblems)
                {
                    tokens[i].texture = hero.heroToken;
                }
                else
                {
                    tokens[i].texture = hero.emptyHeroToken;
                }

                if (i >= costume.TargetEmblems)
                {
                    tokens[i].gameObject.SetActive(false);
                }
                else
                {
                    tokens[i].gameObject.SetActive(true);
                }
            }

            // A full token row shows "Unlocked" instead of the count still needed.
            if (costume.AccumulatedEmblems == costume.TargetEmblems)
            {
                needMore.text = LocalizationManager.GetText(BLIND_BAGS_BUNDLE, "Unlocked");

            }
            else
            {
                string needMoreText = needMoreTextID.ToString();
                // The needed count is the costume's RequiredEmblems minus the hero's current
                // emblem total.
                needMore.text = needMoreText.Replace(COLOR_REPLACE_TEXT, "#ece654").Replace("[emblems]", (costume.RequiredEmblems - Manager<UserManager>.Instance.GetEmblemAmount(hero)).ToString());
            }
            animator.SetTrigger("Costume_IN");
        }

        private void AwardCharacter()
        {
            GridBasedRunner.Hero hero;
            if (character.randomHero)
            {
                // A random hero comes from RewardManager; a fixed hero with no locked costumes is
                // skipped like a missing one.
                hero = Manager<RewardManager>.Instance.GetRandomHero();
            }
            else
            {
                hero = character.hero;
                if (hero.LockedCostumes <= 0)
                {
                    hero = null;
                }
            }

            if (hero == null || !Manager<UserManager>.Instance.CanUnlockHero(hero))
            {
                UnlockItem();
                return;
            }
            GridBasedRunner.Costume costume = hero.GetNextLockedCostume();
            if (costume == null)
            {
                UnlockItem();
                return;
            }

            int emblems = Manager<UserManager>.Instance.GetEmblemAmount(hero);
            Debug.Log("AwardCharacterEmblem");
            // Tops the hero up to exactly the next locked costume's requirement: with 10 required
            // and 7 held, 3 emblems are added.
            Manager<UserManager>.Instance.AddEmblem(hero.heroName, costume.RequiredEmblems - emblems);
            
            tokensText.text = string.Empty;

            costumeGO = GameObject.Instantiate(costume.BlindBagPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            costumeGO.transform.SetParent(costumeContainer.transform);
            costumeGO.transform.localPosition = new Vector3(0, -1.5f, 0);
            costumeGO.transform.localEulerAngles = new Vector3(0, 180, 0);
            costumeGO.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
            costumeGO.GetComponentInChildren<Animator>().Play("Idle_Standing");
            rewardText.text = LocalizationManager.GetText(costume.CostumeNameTextID.bundleID, costume.CostumeNameTextID.id);
            
            bool showEmblems = false;
            for (int i = 0; i < tokens.Count; i ++)
            {
                if (i < costume.AccumulatedEmblems)
                {
                    tokens[i].texture = hero.heroToken;
                }
                else
                {
                    tokens[i].texture = hero.emptyHeroToken;
                }

                if (i >= costume.TargetEmblems)
                {
                    tokens[i].gameObject.SetActive(false);
                }
                else
                {
                    tokens[i].gameObject.SetActive(true);
                }
            }

            if (costume.AccumulatedEmblems == costume.TargetEmblems)
            {
                needMore.text = LocalizationManager.GetText(BLIND_BAGS_BUNDLE, "Unlocked");

            }
            else
            {
                string needMoreText = needMoreTextID.ToString();
                needMore.text = needMoreText.Replace(COLOR_REPLACE_TEXT, "#ece654").Replace("[emblems]", (costume.RequiredEmblems - Manager<UserManager>.Instance.GetEmblemAmount(hero)).ToString());
            }
            animator.SetTrigger("Costume_IN");
        }

        private void CostumeUnlocked(object sender, GridBasedRunner.Hero hero)
        {

        }

        string componentToHex(float i)
        {
            // Scales a 0-1 channel to 0-255 and writes it in lowercase hex, padding one digit to
            // two: 0.5 gives 127, "7f"; 0.02 gives 5, "05".
            string hex = ((int)(i * 255)).ToString("x");
            Debug.Log(hex);
            return hex.Length == 1 ? "0" + hex : hex;
        }

        string rgbToHex(Color c)
        {
            // Produces "#rrggbbaa" with alpha last.
            return "#" + componentToHex(c.r) + componentToHex(c.g) + componentToHex(c.b) + componentToHex(c.a);
        }

        public void OpenNewBlindBag()
        {
            // In UnlockItem this is only reached when blindBags still has entries.
            currentBlindBag = blindBags[0];
            blindBags.RemoveAt(0);

            boosterId = 0;
            emblemId = 0;
            characterId = 0;

            string remainingBags = LocalizationManager.GetText(BLIND_BAGS_BUNDLE, REMAINING_BAGS_TEXT_ID);
            // The count shown is the number of bags left after this one has been taken off the
            // queue.
            remainingBags = remainingBags.Replace(REMAINING_BAGS_REPLACE_TEXT, blindBags.Count.ToString());
            remainingBags = remainingBags.Replace(COLOR_REPLACE_TEXT, rgbToHex(remainingBagsColor));

            Debug.Log("remainingBagsColor : " + remainingBagsColor);
            Debug.Log("COLOR : " + remainingBags);
            rewardText.text = LocalizationManager.GetText(BLIND_BAGS_BUNDLE, "HereAreYourRewards");
            if (remainingBagsText != null)
            {
                remainingBagsText.text = remainingBags;
            }

            GetReadyToOpen();

        }

        public void CloseScreen()
        {
            tapButton.interactable = false;
            // Drops the UserManager subscription made in Start before the view closes.
            Manager<UserManager>.Instance.OnCostumeUnlocked -= CostumeUnlocked;
            UIManager.CloseView(this);
        }

        public void UnlockTapButton()
        {
            tapButton.interactable = true;

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Listeners learn the screen closed, including when it is destroyed without going
            // through CloseScreen.
            if (OnBlindbagClose != null)
                OnBlindbagClose();
        }

    }
}
