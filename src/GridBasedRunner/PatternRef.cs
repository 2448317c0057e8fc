using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// Asset naming one pattern prefab (its Resources path) and its difficulty, so that pools can
	/// list many patterns while LevGen loads only those a run uses.
	/// </summary>
	[CreateAssetMenu]
	public class PatternRef : ScriptableObject
	{
		public string PatternPath;
		public int Difficulty;
	}
}
