using System;
using Framework.Pathing;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// One piece of track. The runner follows its Spline, or runs straight along +z from the
	/// module's position for LengthIfNoSpline units when it has none. LevGen chains the modules
	/// (Previous, Next) and lays a Pattern on each.
	/// </summary>
	public class Module : MonoBehaviour
	{
		public Spline Spline;
		public int LengthIfNoSpline = 150;

		[NonSerialized]
		public Pattern Pattern;
		[NonSerialized]
		public Module Next;
		[NonSerialized]
		public Module Previous;

		/// <summary>
		/// World units from the start to the end of the module. A spline of no length counts as
		/// none.
		/// </summary>
		public float ModuleLength
		{
			get
			{
				if (Spline != null && Spline.TotalLength > 0f)
				{
					return Spline.TotalLength;
				}
				return LengthIfNoSpline;
			}
		}
	}
}
