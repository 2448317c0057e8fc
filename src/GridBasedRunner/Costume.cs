/*
 * Holds one hero costume as an asset: its unlock rules, display data and the runtime visual it
 * spawns. Unlock state combines a temporary unlock from UserManager with emblem counts, and event
 * costumes switch to a separate super-hero emblem count while that event is active. Activate
 * builds the visual under Runner.Instance.VisualTransform and caches its animator, and the Play
 * and query methods do nothing or return false until that animator exists. Abilities work through
 * IsUsingFakeMissile and OnCancelMissile: while the flag is set, dash, jump and land requests are
 * ignored, and PlaySlide raises the cancel event before sliding.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using Framework.UI;
using IXSARIA;
using System;
using System.Linq;
using UnityEngine;

namespace GridBasedRunner
{
    [CreateAssetMenu()]
    public class Costume : ScriptableObject, iUnlockable
    {
        // Hero states anims related
        const string IntroHero = "IntroHero";

        /// <summary>
        /// When true and the super-hero event is active, unlocking is judged only by the event
        /// emblem count; see IsPermanentlyUnlocked.
        /// </summary>
        public bool isSuperHeroEventCostume;
        
        [SerializeField]
        TextureReference tryoutIcon;
        [SerializeField]
        TextureReference background;
        [SerializeField]
        TextID tryoutDescription;
        /// <summary>
        /// Filled in by the Id getter the first time it is read while still empty, so later reads
        /// return that same value.
        /// </summary>
        [SerializeField]
        SerializableGuid id;
        
        
        /// <summary>
        /// Owning hero; TargetEmblems, AccumulatedEmblems and UnequipFreeTryout walk Hero.Costumes,
        /// so this costume is expected to be in that list.
        /// </summary>
        public Hero Hero;
        [SerializeField]
        Power HeroPowerOverride;
        [SerializeField]
        Sprite icon;

        /// <summary>
        /// Runtime object created by InstanciateVisual; each call destroys the previous one, while
        /// Deactivate only detaches it.
        /// </summary>
        [HideInInspector]
        public GameObject VisualInstance;
        /// <summary>
        /// Read from the visual's first child; null before a visual exists or after RemoveAnimator,
        /// which turns every Play method into a no-op.
        /// </summary>
        public Animator animator;
        [SerializeField]
        int requiredEmblems;
        [SerializeField]
        TextureReference uiIcon;

        [SerializeField]
        public GameObjectRef VisualPrefab = new GameObjectRef();
        [SerializeField]
        TextID costumeNameTextID;

        /// <summary>
        /// Layer-0 state short-name hash seen on the previous DetectChangeState call.
        /// </summary>
        int LastAnimatorStateHash;

        bool isUsingFakeMissile;


        /// <summary>
        /// Raised by PlaySlide; ProjectileAbility subscribes to it to destroy its pending missile.
        /// </summary>
        public event GenericEventHandler OnCancelMissile;
        /// <summary>
        /// Plain delegate fields rather than events, so any holder can replace the whole handler
        /// list with =; OnAnimatorStateEnded is raised by DetectChangeState and OnCostumeHit by
        /// OnHit.
        /// </summary>
        public GenericEventHandler OnAnimatorStateEnded;
        public GenericEventHandler OnAnimatorStateStarted;
        public GenericEventHandler OnCostumeHit;

        public bool isTemporarlyUnlocked { get { return UserManager.Instance.isTemporarlyUnlocked(this); } }

        /// <summary>
        /// For an event costume while the event is active, only the event condition counts: with 3
        /// event emblems against 5 required it stays locked whatever the hero's emblems. Otherwise
        /// either test unlocks it, e.g. 12 hero emblems against 10 required.
        /// </summary>
        public bool IsPermanentlyUnlocked
        {
            get
            {
                // Always false for non-event costumes, so the final OR reduces to the hero emblem
                // check.
                bool eventCond = (isSuperHeroEventCostume && UserManager.Instance.SuperHeroEmblemCount >= DataManager.Instance.superHeroEvent.superHeroEmblemRequired);
                
                if (isSuperHeroEventCostume)
                {
                    if (DataManager.Instance.superHeroEvent.isEventActive)
                        return eventCond;
                }
                
                return (UserManager.Instance.GetEmblemAmount(this.Hero) >= RequiredEmblems || eventCond);
            }
        }

        /// <summary>
        /// A temporary unlock wins over the emblem state.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                if (isTemporarlyUnlocked)
                    return false;

                return !IsPermanentlyUnlocked;
            }
        }


        public Texture2D GetIcon { get {  return tryoutIcon.Object; } }

        public Texture2D GetCustomizationIcon { get { return uiIcon.Object; } } 
        public Texture2D GetBackground { get {  return background.Object; } }
        [SerializeField]
        public string GetTitle { get { return LocalizationManager.GetText(costumeNameTextID.bundleID, costumeNameTextID.id); } }
        public string GetDescription { get {  return (string)tryoutDescription; } }

        public SerializableGuid Id
        {
            get
            {
                if ((Guid)id == Guid.Empty)
                    id = (SerializableGuid)Guid.NewGuid();

                return id;
            }
        }

        public Power GetPower()
        {
            return HeroPowerOverride;
        }

        public bool IsUsingFakeMissile { set { isUsingFakeMissile = value; } get { return isUsingFakeMissile; } }

        public TextID CostumeNameTextID { get { return costumeNameTextID; } }

        public GameObject BlindBagPrefab { get { return this.VisualPrefab.Object; } }

        public int RequiredEmblems { get { return requiredEmblems; } }
        

        /// <summary>
        /// Emblems needed from the previous costume's threshold to this one's. Scanning from the
        /// end, the loop skips entries until it meets this costume, then subtracts the
        /// RequiredEmblems of the next entry visited, the one just before it in Hero.Costumes, and
        /// stops. With requirements 0, 10, 25 the third costume gives 25 - 10 = 15; the first
        /// costume, or one not in the list, keeps its full requirement.
        /// </summary>
        public int TargetEmblems
        {
            get
            {
                int targetEmblems = this.requiredEmblems;
                bool searchingForSelf = false;
                for (int i = Hero.Costumes.Count - 1; i >= 0; --i)
                {
                    Costume costume = Hero.Costumes[i];
                    if (!searchingForSelf)
                    {
                        if (costume == this)
                        {
                            searchingForSelf = true;
                        }
                        continue;
                    }
                    targetEmblems -= costume.RequiredEmblems;
                    break;
                }

                return targetEmblems;
            }
        }

        /// <summary>
        /// Same scan as TargetEmblems applied to the hero's emblem count, giving progress since the
        /// previous costume's threshold: with 18 emblems and requirements 0, 10, 25, the third
        /// costume shows 18 - 10 = 8 of its target 15. The result is negative while the hero is
        /// below the previous threshold.
        /// </summary>
        public int AccumulatedEmblems
        {
            get
            {
                int accumulatedEmblems = UserManager.Instance.GetEmblemAmount(this.Hero);
                bool searchingForSelf = false;
                for (int i = Hero.Costumes.Count - 1; i >= 0; --i)
                {
                    Costume costume = Hero.Costumes[i];
                    if (!searchingForSelf)
                    {
                        if (costume == this)
                        {
                            searchingForSelf = true;
                        }
                        continue;
                    }
                    accumulatedEmblems -= costume.RequiredEmblems;
                    break;
                }

                return accumulatedEmblems;    
            }
        }

        /// <summary>
        /// Does nothing when VisualPrefab is null. The fake missile flag is cleared before anything
        /// plays, so PlayLand is not blocked by a flag left set by an ability. While the runner is
        /// running, a swap plays Jump_Landing and a normal activation plays Superhero_Landing.
        /// </summary>
        public void Activate(bool isSwapped = false)
        {
            if (VisualPrefab == null)
                return;

            isUsingFakeMissile = false;

            InstanciateVisual();
            
            if (Runner.Instance.IsRunning)
            {
                if (!isSwapped)
                {
                   PlaySuperheroLanding();
                } else {
                    PlayLand();
                }
            }
        }

        /// <summary>
        /// Only unparents the visual; the object stays in the scene until this costume's next
        /// InstanciateVisual destroys it.
        /// </summary>
        public void Deactivate()
        {
            if (VisualInstance != null)
                VisualInstance.transform.parent = null;
        }

        /// <summary>
        /// The old instance is destroyed and animator cleared first, so each costume keeps at most
        /// one visual referenced. The new object is parented under Runner.Instance.VisualTransform
        /// with local position and rotation reset. The prefab needs a child at index 0, since the
        /// Animator is read from it; a missing Animator only logs an error and leaves the Play
        /// methods inert.
        /// </summary>
        public void InstanciateVisual()
        {
            if (VisualInstance != null)
            {
                animator = null;
                GameObject.Destroy(VisualInstance);
                VisualInstance = null;
            }

            VisualInstance = GameObject.Instantiate(VisualPrefab.Object) as GameObject;
            VisualInstance.transform.parent = Runner.Instance.VisualTransform;
            VisualInstance.transform.ResetLocalPosition();
            VisualInstance.transform.ResetLocalRotation();
            animator = VisualInstance.transform.GetChild(0).GetComponent<Animator>();
            if (animator == null)
                Debug.LogError("<Color=yellow>No animator on hero</color>");
        }

        /// <summary>
        /// Costume is a ScriptableObject, so Unity does not call this itself; a caller must invoke
        /// it each frame for state changes to be seen.
        /// </summary>
        public void Update()
        {
            DetectChangeState();
        }

        /// <summary>
        /// Fires OnAnimatorStateEnded whenever the layer-0 state differs from the one seen on the
        /// last call. The hash is stored on every call, so a state entered and left between two
        /// calls goes unnoticed.
        /// </summary>
        public void DetectChangeState()
        {
            if (animator == null)
                return;
            int currentAnimatorStateHash = this.animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
            if (currentAnimatorStateHash != this.LastAnimatorStateHash)
            {
                if (this.OnAnimatorStateEnded != null)
                    this.OnAnimatorStateEnded();
            }
            this.LastAnimatorStateHash = currentAnimatorStateHash;
        }

        public void OnHit()
        {
            if (this.OnCostumeHit != null)
                this.OnCostumeHit();
        }

        public bool IsSliding()
        {
            if (animator == null)
                return false;
            return animator.GetCurrentAnimatorStateInfo(0).IsName("Slide_Down");
        }

        public bool InSuperHeroLanding()
        {
            if (animator == null)
                return false;
            return animator.GetCurrentAnimatorStateInfo(0).IsName("Superhero_Landing");
        }

        /// <summary>
        /// Drops the reference without destroying anything, which silences every Play method and
        /// state detection until InstanciateVisual runs again.
        /// </summary>
        public void RemoveAnimator()
        {
            if (animator != null)
            {
                animator = null;
            }
        }

        public void SetOnGround(bool value)
        {
            if (animator != null)
                animator.SetBool("IsOnGround", value);
        }

        /// <summary>
        /// Dash, jump and land return early while a fake missile ability is active, so its
        /// CallState animation keeps playing.
        /// </summary>
        public void PlayDashRight()
        {
            if (animator == null)
                return;
            if (IsUsingFakeMissile)
                return;
            animator.Play("Dash_Right");
        }

        public void PlayDashLeft()
        {
            if (animator == null)
                return;
            if (IsUsingFakeMissile)
                return;
            animator.Play("Dash_Left");
        }

        public void PlayJump()
        {
            if (animator == null)
                return;
            if (IsUsingFakeMissile)
                return;
            animator.Play("Jump_Anticipation");
        }

        /// <summary>
        /// Unlike dash or jump, sliding is allowed during a fake missile, and it first raises
        /// OnCancelMissile so the ability can remove its missile before the slide starts.
        /// </summary>
        public void PlaySlide()
        {
            if (animator == null)
                return;

            if (OnCancelMissile != null)
                OnCancelMissile();

            animator.Play("Slide_Down");
        }

        public void PlayLand()
        {
            if (animator == null)
                return;

            if (IsUsingFakeMissile)
                return;

            animator.Play("Jump_Landing");
        }

        /// <summary>
        /// Trip, death, stumble and the special states below ignore the fake missile flag and
        /// override whatever is playing.
        /// </summary>
        public void PlayTripLegBlock()
        {
            if (animator == null)
                return;
            animator.Play("Trip_LegBlock");
        }

        public void PlayTripBodyBlock()
        {
            if (animator == null)
                return;
            animator.Play("Trip_BodyBlock");
        }

        public void PlayDeathBodyBlock()
        {
            if (animator == null)
                return;
            animator.Play("Death_BodyBlock");
        }

        public void PlayDeathLegBlock()
        {
            if (animator == null)
                return;
            animator.Play("Death_LegBlock");
        }

        public void PlayStumble()
        {
            if (animator == null)
                return;
            animator.Play("Stumble");
        }

        /// <summary>
        /// Callers can pass another state name in place of the default.
        /// </summary>
        public void PlayDriving(string _overrideAnimation = "Special_BatCycle")
        {
            if (animator == null)
                return;
            animator.Play(_overrideAnimation);
        }

        public void PlayIdle()
        {
            if (animator == null)
                return;
            animator.Play("Idle_Standing");
        }

        public void PlayRun()
        {
            if (animator == null)
                return;
            animator.Play("RunCycle");
        }

        public void PlayFlight()
        {
            if (animator == null)
                return;
            animator.Play("Fly_Loop");
        }

        public void PlayBatarangAnim()
        {
            if (animator == null)
                return;
            animator.Play("Special_BatarangThrow");
        }

        public void PlayLaser()
        {
            if (animator == null)
                return;
            animator.Play("Special_LaserThrow");
        }

        public void PlayWipe()
        {
            if (animator == null)
                return;
            animator.Play("Special_Wipe");
        }

        public void PlaySuperheroLanding()
        {
            if (animator == null)
                return;

            animator.Play("Superhero_Landing");
        }

        public void PlayIntroLanding()
        {
            if (animator == null)
                return;

            animator.Play("Intro");
        }

        public GameObjectRef GetVisualPrefab()
        {
            return VisualPrefab;
        }

        /// <summary>
        /// Compares asset names, not Id, so two assets with the same name count as equal.
        /// </summary>
        public bool IsEqualTo(Costume other)
        {
            if (other == null)
                return false;
            return (name == other.name);
        }

        /// <summary>
        /// The costume is worn at once; if its hero is not in RunnerGameManager's team, a
        /// SwapHeroTryOutScreen prompt carrying that hero is shown on the Prompt layer.
        /// </summary>
        public void EquipFreeTryout()
        {
            this.Hero.CurrentCostume = this;
            if (!RunnerGameManager.Instance.Team.Contains(Hero))
            {
                SwapHeroTryoutViewInfo info = new SwapHeroTryoutViewInfo();
                info.hero = Hero;

                UIManager.ShowView<SwapHeroTryOutScreen>(ViewLayers.Prompt, info);
            }
        }

        /// <summary>
        /// A replacement is chosen only when this costume is the one worn, compared by Guid value:
        /// the first entry in Hero.Costumes whose IsLocked is false. If none qualifies, the current
        /// costume stays as it is. Hero.UnequipFreeTryout runs in every case.
        /// </summary>
        public void UnequipFreeTryout()
        {
            if (Hero.CurrentCostume.id.Value == this.id.Value)
            {
                for (int i = 0; i < Hero.Costumes.Count; i++)
                {
                    Costume costume = Hero.Costumes[i];
                    if (!costume.IsLocked)
                    {
                        Hero.CurrentCostume = costume;
                        break;
                    }
                }
            }
            Hero.UnequipFreeTryout();
        }
    }
}
