/*
 * Base class for components attached to a spline; its Draw hook does nothing unless a subclass
 * overrides it.
 */
using Framework.Core;
using UnityEngine;

namespace Framework.Pathing
{
	[AdvancedInspector]
	public abstract class SplineData : ComponentMonoBehaviour
	{
		public virtual void Draw(Spline.Node node)
		{
		}
	}
}
