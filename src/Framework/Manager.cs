using UnityEngine;
using Framework.Core;

namespace Framework
{
	/// <summary>
	/// Base of the game's managers: one live instance per type, reached from anywhere through
	/// Manager&lt;T&gt;.Instance. The instance registers itself when it wakes and is kept across
	/// scene loads; a second one destroys itself.
	/// </summary>
	public class Manager<T> : MonoBehaviour, IProfileReader where T : Manager<T>
	{
		static T instance;

		/// <summary>
		/// Asked before the manager woke, or after it was destroyed, the scene is searched for one.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}

		protected virtual void Awake()
		{
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = (T)this;
			DontDestroyOnLoad(gameObject);
			DefaultPrefabAttribute.Apply(this);
		}

		/// <summary>
		/// Cleared so that a fresh start registers the new instance.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Reads the manager's saved state from Preference.ActiveProfile. Called on every live
		/// manager each time a profile is loaded.
		/// </summary>
		public virtual void Deserialize()
		{
		}
	}
}
