/*
 * Shows how many of one booster type the player owns on a toggle button. When some are owned,
 * toggling raises a static selection event; when none are, it opens the store as a prompt. Counts
 * are re-read on Start and whenever the store raises its value-changed event. Each refresh
 * re-shows the team screen's 3D models, which opening the store hides.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Framework;
using Framework.Audio;
using Framework.UI;
using IXSARIA;

namespace IXSARIA
{
	public class Booster : MonoBehaviour
	{
		public delegate void BoosterSelectedHandler(bool isSelected, BoostersType boosterType, AudioTag audio);
		public static event BoosterSelectedHandler OnBoosterSelected;

		public BoostersType boosterType;
		public AudioTag audioToPlayOnSelect;

		[SerializeField]
		private TextMeshProUGUI totalText;
		[SerializeField]
		private GameObject addBtn;

		private int totalBooster = 0;

		private void Start()
		{
			// Subscribing here and unsubscribing in OnDestroy keeps the static event from calling
			// a destroyed button. StoreScreen.Back raises this event, so counts refresh after the
			// store closes.
			StoreScreen.OnValueChanged += SetButtonInfo;
			SetButtonInfo();
		}

		public void OnDestroy()
		{
			StoreScreen.OnValueChanged -= SetButtonInfo;
		}

		private void SetButtonInfo()
		{
			totalBooster = Framework.Manager<BoosterInventoryManager>.Instance.GetTotalBoosterType(boosterType);

			addBtn.SetActive(totalBooster <= 0);

			// Display rule: 150 shows "99", 7 shows "7", and 0 or less shows "+" with the add
			// button visible.
			if(totalBooster > 99)
			{
				totalText.text = "99";
			}
			else if (totalBooster > 0)
			{
				totalText.text = totalBooster.ToString();
			}
			else
			{
				totalText.text = "+";
			}

			TeamSelectionScreen.Instance.Show3DModels ();
		}

		public void Selected(bool toggleState)
		{
			// With none owned, the toggle is forced back off and the store opens instead of the
			// event being raised, so listeners never see an empty booster selected.
			if(totalBooster == 0)
			{
				UToggleButton tBtn = gameObject.GetComponent<UToggleButton>();
				if(tBtn != null)
				{
					tBtn.toggleState = false;
					tBtn.ChangeState();
					AddBooster();
				}

				AudioManager.Play(AudioTag.SFX_BTN_PRIMARY);
				return;
			}

			if(OnBoosterSelected != null)
			{
				OnBoosterSelected(toggleState, boosterType, audioToPlayOnSelect);
			}
		}

		public void AddBooster()
		{
			TeamSelectionScreen.Instance.Hide3DModels();
			UIManager.ShowView<StoreScreen>(ViewLayers.Prompt);
		}
	}
}
