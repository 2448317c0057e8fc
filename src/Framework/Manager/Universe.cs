using UnityEngine;
using IXSARIA;

namespace Framework.Manager
{
	/// <summary>
	/// The root of the game's world, which makes sure the managers the game needs exist.
	/// </summary>
	public class Universe
	{
		static Universe instance;

		public static Universe Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Universe();
				}
				return instance;
			}
		}

		/// <summary>
		/// When no DataManager is live, one is made from the "DataManager" prefab in Resources.
		/// </summary>
		public void InstanciateDataManager()
		{
			if (Manager<DataManager>.Instance == null)
			{
				Object.Instantiate(Resources.Load<GameObject>("DataManager"));
			}
		}
	}
}
