using System;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// The cell of a pattern's grid where this object stands: Binormal the lane, Height the
	/// height and Distance the row. LevGen turns it into a place on the module's path when the
	/// pattern is laid on a module.
	/// </summary>
	public class SplineCoordinate : MonoBehaviour
	{
		public int Binormal;
		public int Height;
		public int Distance;

		[NonSerialized]
		public Pattern pattern;

		public IntVector3 IntVector3
		{
			get { return new IntVector3(Binormal, Height, Distance); }
		}

		private void Start()
		{
			// An object put on a pattern after it was laid (a missile's replacement) belongs to
			// its parent's pattern.
			if (pattern == null && transform.parent != null)
			{
				pattern = transform.parent.GetComponent<Pattern>();
			}
		}
	}
}
