using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// Marks the section laid behind the start, which is never played: it gets an empty pattern
	/// and is chained before LevGen's first module, so whatever steps back past the start (a
	/// missile, the camera) still finds a module there.
	/// </summary>
	public class FirstModule : MonoBehaviour
	{
		private void Start()
		{
			Module module = GetComponent<Module>();
			if (module == null || LevGen.Modules.Count == 0)
			{
				return;
			}

			Pattern pattern = new GameObject("EmptyPattern").AddComponent<Pattern>();
			pattern.transform.SetParent(transform, false);
			pattern.Length = Mathf.Max(1, Mathf.RoundToInt(module.ModuleLength / pattern.GridSizeDepth));
			pattern.Module = module;
			module.Pattern = pattern;

			module.Next = LevGen.Modules[0];
			LevGen.Modules[0].Previous = module;
		}
	}
}
