using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A behaviour that only runs coroutines, for code that has no behaviour of its own to run them.
	/// </summary>
	public class CoroutineRunner : MonoBehaviour
	{
	}
}
