/*
 * Declares what an implementer exposes: a Guid id, two lock flags, title and description text,
 * icon and background textures, and tryout equip calls.
 */
using UnityEngine;
using	Framework;

namespace GridBasedRunner
{
	public interface iUnlockable
	{
		SerializableGuid Id { get; }
		bool isTemporarlyUnlocked { get; }
		bool IsLocked { get; }

		string GetTitle { get; }
		string GetDescription { get; }
		Texture2D GetIcon { get; }
		Texture2D GetBackground { get; }

		void EquipFreeTryout();
		void UnequipFreeTryout();
	}
}
