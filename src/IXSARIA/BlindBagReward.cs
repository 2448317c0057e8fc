/*
 * Reward asset for a blind bag. It holds a token count, a bag type, a level group, and lists of
 * booster, emblem and character rewards. It also has a lazily created identifier.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;

namespace IXSARIA
{
	[CreateAssetMenu]
	public class BlindBagReward : ScriptableObject
	{
		#region Serialize fields

		[SerializeField]
		private SerializableGuid id;

		public LevelBlindBagGroup group;
		public int tokensNumber;
		public BlindBagType blindBagType;

		public List<BoosterReward> boosters = new List<BoosterReward>();
		public List<EmblemReward> emblems = new List<EmblemReward>();
		public List<CharacterReward> characters = new List<CharacterReward>();

		#endregion

		/// <summary>
		/// On first read of an empty id, a new Guid is generated and stored in the serialized
		/// field. Later reads on this instance return that same value.
		/// </summary>
		public SerializableGuid Id
		{
			get
			{
				if ((Guid)id == Guid.Empty)
					id = Guid.NewGuid();
				return id;
			}
		}
	}

	#region other classes

	/// <summary>
	/// One booster grant: which booster type and how many.
	/// </summary>
	[Serializable]
	public class BoosterReward
	{
		public BoostersType booster;
		public int boosterQty;
	}

	#endregion
}
