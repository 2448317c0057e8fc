/*
 * Shows four random digits as localized words and lets the user key them in. OnConfirm records on
 * the caller's ParentalViewInfo whether the entry matched, then closes the view.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using Framework.Localization;
using Framework.UI;
using TMPro;

namespace IXSARIA
{
	public class ParentalGateScreen : View
	{
		const int SEQUENCE_LENGTH = 4;

		[SerializeField] TMP_Text sequenceText;
		[SerializeField] TMP_Text sequenceNumber;

		ParentalViewInfo info;

		List<int> requiredSequenceList;
		List<int> enteredSequenceList;

		public override void Init(IViewInfo viewInfo)
		{
			info = viewInfo as ParentalViewInfo;

			sequenceNumber.text = string.Empty;

			enteredSequenceList = new List<int>();
			GenerateSequence();
		}

		void GenerateSequence()
		{
			requiredSequenceList = new List<int>();
			sequenceText.text = string.Empty;

			for(int i = 0; i < SEQUENCE_LENGTH; i++)
			{
				// Rounding a float from 0 to 9 yields digits 0 through 9; for example, 8.6 becomes
				// 9. Each digit's word comes from the key "Number_" plus the digit.
				int randomNumber = Mathf.RoundToInt(Random.Range(0f, 9f));
				requiredSequenceList.Add(randomNumber);
				sequenceText.text += LocalizationManager.GetText("ParentGate", "Number_" + randomNumber)+" ";
			}
		}

		public void OnClose()
		{
			UIManager.CloseView(this);
		}

		public void OnNumberSelected(int number)
		{
			// Presses beyond the fourth digit are ignored.
			if(enteredSequenceList.Count < SEQUENCE_LENGTH)
			{
				sequenceNumber.text +=  number.ToString();
				enteredSequenceList.Add(number);
			}
		}

		public void OnConfirm()
		{
			bool isPassed = true;
			for(int i = 0; i < SEQUENCE_LENGTH; i++)
			{
				// A short entry fails: with three digits entered, index 3 is past the list, so the
				// check stops there.
				if(enteredSequenceList.Count <= i || enteredSequenceList[i] != requiredSequenceList[i])
				{
					isPassed = false;
					break;
				}
			}

			info.IsPassed = isPassed;

			UIManager.CloseView(this);
		}
	}
}
