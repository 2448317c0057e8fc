/*
 * Draws the boss life bar. Each frame three damped values are eased and written as the widths of
 * three rect transforms at a fixed height of 129. The boss icon comes from the current chapter's
 * villain data and the colors from two gradients. Instance is set in Start, and Showbar and
 * Hidebar toggle BarGameObject.
 */
using System;
using UnityEngine;
using Framework;
using UnityEngine.UI;

namespace IXSARIA
{
	public class BossProgressBar : MonoBehaviour
	{
		public static BossProgressBar Instance;

		public RectTransform BossTotalLife;
		public RectTransform BaseLife;
		public RectTransform PointsDone;

		public DampedFloat BossLife;
		public DampedFloat NextAttackLife;
		public DampedFloat PointsCollected;

		public float DampersSpeed;

		public RawImage BossIcon;
		public Animator WarningAnimator;

		public GameObject BarGameObject;

		public Image BaseLifeImage;
		public Image LifeImage;

		public Gradient GradientBaseLifeImage;
		public Gradient GradientLifeImage;

		public void Showbar()
		{
			BarGameObject.SetActive(true);
		}

		public void Hidebar()
		{
			BarGameObject.SetActive(false);
		}

		private void Start()
		{
			Instance = this;
			// Falls back to the child named Background when nothing is assigned.
			if (BarGameObject == null)
			{
				BarGameObject = transform.FindChild("Background").gameObject;
			}
		}

		void Update()
		{
			BossLife.Damping = DampersSpeed * Time.timeScale;
			NextAttackLife.Damping = DampersSpeed * Time.timeScale;
			PointsCollected.Damping = DampersSpeed * Time.timeScale;

			ApplyDamping();

			if (Framework.Manager<VillainManager>.Instance.GetVillainDataFromType(GameManager.Instance.CurrentChapter.vilainType).ChapterIcon != null)
			{
				BossIcon.texture = (Texture)Framework.Manager<VillainManager>.Instance.GetVillainDataFromType(GameManager.Instance.CurrentChapter.vilainType).ChapterIcon.Object;
			}

			WarningAnimator.gameObject.SetActive(BossTotalLife.sizeDelta.x > 50);

			UpdateBarColor();     
		}

		private void UpdateBarColor()
		{
			// Width over 500 picks the gradient point: a bar 250 wide evaluates both gradients at
			// 0.5.
			float percent = BossTotalLife.sizeDelta.x / 500;

			BaseLifeImage.color = GradientBaseLifeImage.Evaluate(percent);
			LifeImage.color = GradientLifeImage.Evaluate(percent);
		}

		private void ApplyDamping()
		{
			BossLife.ApplyDamping();
			NextAttackLife.ApplyDamping();
			PointsCollected.ApplyDamping();

			BossTotalLife.sizeDelta = new Vector2(BossLife.Value, 129);

			// BaseLife is life minus the next attack: 300 and 100 give 200, so the gap shows the
			// share a won round removes.
			BaseLife.sizeDelta = new Vector2(BossLife.Value - (NextAttackLife.Value), 129);
			// Points are offset by 14, so zero points still draw a sliver 14 wide.
			PointsDone.sizeDelta = new Vector2(PointsCollected.Value + 14, 129);
		}
	}
}
