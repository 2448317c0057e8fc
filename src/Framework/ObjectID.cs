using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Gives its object a number that no other live ObjectID shares. Refresh numbers them all
	/// again, from 1, once a level's objects are in place.
	/// </summary>
	public class ObjectID : MonoBehaviour
	{
		public int ID;

		public static void Refresh()
		{
			ObjectID[] all = FindObjectsOfType<ObjectID>();
			for (int i = 0; i < all.Length; i++)
			{
				all[i].ID = i + 1;
			}
		}
	}
}
