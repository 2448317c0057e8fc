/*
 * Exposes BypassUnavailableContentWarning, whose getter returns false whatever the serialized
 * field holds.
 */
using UnityEngine;
using GridBasedRunner;
using Framework;

namespace IXSARIA
{
	public class DebugManager : Manager<DebugManager>
	{
		[SerializeField]
		private bool bypassUnavailableContentWarning;
		public bool BypassUnavailableContentWarning {
			get {
				return false;
			}
		}
	}
}
