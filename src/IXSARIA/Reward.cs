/*
 * Base reward asset listing abilities and blind bags to grant. Subclasses override GetReward to
 * route themselves to RewardManager, and RewardGiven reports the reward to UserManager as a
 * pending reward given.
 */
using System;
using System.Collections.Generic;
using Framework;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
	[CreateAssetMenu()]
	public class Reward : ScriptableObject
	{
		[SerializeField]
		private SerializableGuid id;

		public SerializableGuid Id
		{
			get
			{
				// An empty id gets a fresh Guid on first read and is stored in the serialized
				// field, so later reads on this instance return the same value.
				if ((Guid)id == Guid.Empty)
				{
                    id = Guid.NewGuid();
                }
				return id;
			}
		}

		protected bool redeemed = false;

		[SerializeField, Inspect]
		protected List<Ability> abilities;

		[SerializeField]
		private bool randomAbility;

		[SerializeField, Inspect]
		protected List<BlindBagReward> blindBags;

		public List<Ability> Abilities { get => abilities; }

		public bool RandomAbility { get => randomAbility;}

		public List<BlindBagReward> BlindBags { get => blindBags; }

		public virtual void GetReward ()
		{
			Debug.Log("Get reward called");
		}

		public void RewardGiven ()
		{
		    Manager<UserManager>.Instance.PendingRewardGiven (this);
		}
	}
}
