/*
 * Drives one boss-fight target button. It tints and shows the good-target or bad-target visuals,
 * then fills a cooldown over the boss's target lifetime. When the cooldown is ready, Miss runs.
 * Click resolves the target through Miss or win and reports the press to BossQuickTimeEvent. Miss
 * and win both stop the fill, disable input, play an out or hit animation and call TargetClosed.
 * Awake must set the Animator from the first child before Start or either resolution runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Audio;

namespace IXSARIA
{
    public class QuickTimeEventButton : Button, UnityEngine.EventSystems.IPointerDownHandler
    {

        public Framework.Cooldown Cooldown;
        public Image image;
        public Animator Animator;
        public Gradient ColorProgressBar;
        public bool isFtue;
        public Image[] imagesToColor;
        public bool isBad;
        public Color ColorGoodTarget;
        public Color ColorBadTarget;
        private bool IsVisible;
        private bool isFinished;
        private CanvasScaler canvasS;
        private float randomSize;
        public Image[] imagesGoodTargets;
        public Image imageBadTargets;
        public CanvasGroup CanvasGroup;

        /// <summary>
        /// Raised from OnPointerDown on pointer press, separately from the Button click that calls
        /// Click.
        /// </summary>
        public System.Action OnMouseDown;




        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            Debug.Log(this.gameObject.name + " Was Clicked.");
            if (OnMouseDown != null)
                OnMouseDown();
        }
        public void Click()
        {
            // A bad target counts as a miss when pressed. ButtonPressed is told the type either
            // way.
            if (this.isBad)
            {
                Miss();
            }
            else
            {
                win();
            }
            BossQuickTimeEvent.Instance.ButtonPressed(this.isBad);
        }
        public void TintForType()
        {
            for (int i = 0; i < this.imagesToColor.Length; i++)
            {
                Image img = imagesToColor[i];
                img.color = isBad ? ColorBadTarget : ColorGoodTarget;
            }
        }
        public void SetColor(Color color)
        {
            for (int i = 0; i < this.imagesToColor.Length; i++)
            {
                Image img = imagesToColor[i];
                img.color = color;
            }             
        }

        public void SetActiveForType()
        {
            for (int i = 0; i < this.imagesGoodTargets.Length; i++)
            {
                Image img = imagesGoodTargets[i];
                img.gameObject.SetActive(!isBad);
            }
            imageBadTargets.gameObject.SetActive(isBad);
        }

        protected override void Start()
        {
            SetColor(isBad ? ColorBadTarget : ColorGoodTarget);
            SetActiveForType();

            base.Start();
            // The lifetime comes from the current boss, so a boss must be set before this target
            // starts.
            Cooldown.maxValue = GameManager.Instance.CurrentBoss.TargetLifeTime;
            // Finds the progress image by name under the first child. UpdateVisual does nothing
            // while it is null.
            this.image = this.transform.GetChild(0).FindChild("UI_HUD_BossFight_Progress").GetComponent<Image>();
            AudioManager.Play(AudioTag.SFX_BOSSFIGHT_TARGET_APPEAR, false);
            this.canvasS = BossQuickTimeEvent.Instance.thisAnimator.gameObject.GetComponent<CanvasScaler>();
            // A target that runs out its lifetime without being pressed resolves as a miss.
            Cooldown.OnReady += Miss;
            // Picked once per target and applied every frame in UpdateVisual.
            this.randomSize = UnityEngine.Random.Range(GameManager.Instance.CurrentBoss.TargetMinSize, GameManager.Instance.CurrentBoss.TargetMaxSize);
        }

        void Awake()
        {
            this.Animator = this.transform.GetChild(0).GetComponent<Animator>();
        }

        /// <summary>
        /// Runs both from Click on a bad target and from the cooldown becoming ready. Only good
        /// targets play the missed sound.
        /// </summary>
        void Miss()
        {
            interactable = false;
            this.isFinished = true;
            this.Cooldown.Use();
            this.Animator.Play("Target_Out");
            SetColor(Color.grey);
            CanvasGroup.blocksRaycasts = false;
            BossQuickTimeEvent.Instance.TargetClosed();
            if (!this.isBad)
            {
                AudioManager.Play(AudioTag.SFX_BOSSFIGHT_TARGET_MISSED, false);
            }
            
        }

        public void win()
        {
            interactable = false;
            this.isFinished = true;
            this.Cooldown.Use();
            this.Animator.Play("TargetHit");
            CanvasGroup.blocksRaycasts = false;
            BossQuickTimeEvent.Instance.TargetClosed();
            AudioManager.Play(AudioTag.SFX_BOSSFIGHT_TARGET_HIT, false);
        }

        void LateUpdate()
        {
            // FTUE targets never fill their cooldown and never update their visuals.
            if (this.isFtue)
            {
                return;
            }
            if (this.isFinished == false)
            {
                // Divides by timeScale so the lifetime runs in unscaled time. With timeScale 0.5
                // and deltaTime 0.01, the fill grows by 0.02.
                this.Cooldown.Fill(Time.deltaTime * (1/Time.timeScale));
            }
            UpdateVisual();
        }

        void UpdateVisual()
        {
            if (this.image == null)
            {
                return;
            }
            // Scales with screen width. A randomSize of 1 on a 1000-pixel-wide screen gives a
            // scale of 2.
            this.transform.localScale = Vector3.one * this.randomSize * Screen.width * 0.002f;

            // The ring empties as the cooldown approaches ready, and its color follows the
            // gradient by the same progress.
            this.image.fillAmount = 1f - this.Cooldown.PercentReady;
            this.image.color = ColorProgressBar.Evaluate(this.Cooldown.PercentReady);

        }
    }
}
