/*
 * ScriptableObject asset holding a single AnimationCurve, creatable from the Create asset menu.
 */
using UnityEngine;
using Framework.Core;

namespace Framework
{
	[CreateAssetMenu]
	public class Curve : ScriptableObject
	{
		public AnimationCurve Value;
	}
}
