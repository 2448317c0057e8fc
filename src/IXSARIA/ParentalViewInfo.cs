/*
 * Result holder for the parental gate. It stays false until OnConfirm sets it, so closing without
 * confirming reads as not passed.
 */
using Framework;
using Framework.Core;
using Framework.UI;

namespace IXSARIA
{
	public class ParentalViewInfo : IViewInfo
	{
		bool isPassed;
		public bool IsPassed
		{
			get{ return isPassed; }
			set{ isPassed = value; }
		}

		public ParentalViewInfo()
		{
			isPassed = false;
		}
	}
}
