/*
 * Serializable reward entry granting emblemQty emblems; hero names a specific hero unless
 * randomEmblem is set, which IsNotRandom reports for the inspector.
 */
using Framework;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IXSARIA
{
	[System.Serializable()]
	public class EmblemReward
	{
		[Inspect("IsNotRandom")]
		public Hero hero;
		public bool randomEmblem;
		public int emblemQty;

		public bool IsNotRandom ()
		{
			return !randomEmblem;
		}
	}
}
