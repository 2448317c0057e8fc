using System.Collections;
using System.Collections.Generic;
using Framework;
using IXSARIA;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// Lays the run ahead of the runner one section at a time: a module from the chapter's module
	/// pool with a pattern laid on it, each module starting where the previous one ends (the first
	/// at the origin), so the run goes along +z. A story mission draws its patterns from the
	/// chapter's pattern pool within DifficultyRange; an endless run plays its tutorial patterns
	/// first, then the endless pools from super easy to hard as modules are counted. Modules more
	/// than one behind the runner are removed.
	/// </summary>
	public static class LevGen
	{
		public class Section
		{
			public Module Module;
			public Pattern Pattern;
		}

		/// <summary>
		/// The live modules, oldest first.
		/// </summary>
		public static List<Module> Modules = new List<Module>();

		public static int SpawnedNum;
		public static float TotalSpawnedDistance;
		/// <summary>
		/// Lowest (x) and highest (y) pattern difficulty drawn for a story mission.
		/// </summary>
		public static Vector2 DifficultyRange;
		public static bool isTutorialModuleSpawned;

		private static Chapter chapter;
		private static Mission mission;
		private static EndlessLevelData endlessData;
		private static int endlessModuleCount;
		private static Queue<PatternRef> tutorial = new Queue<PatternRef>();
		private static Dictionary<PatternRef, Pattern> loadedPatterns = new Dictionary<PatternRef, Pattern>();

		public static void SetOptions(Chapter currentChapter, Mission currentMission)
		{
			chapter = currentChapter;
			mission = currentMission;
		}

		/// <summary>
		/// Starts a new run: no module, nothing spawned, story mode.
		/// </summary>
		public static void ResetAll()
		{
			Modules.Clear();
			SpawnedNum = 0;
			TotalSpawnedDistance = 0f;
			isTutorialModuleSpawned = false;
			tutorial.Clear();
			endlessData = null;
			endlessModuleCount = 0;
		}

		/// <summary>
		/// Forgets the chapter, the mission and every loaded pattern.
		/// </summary>
		public static void ClearAll()
		{
			ResetAll();
			loadedPatterns.Clear();
			chapter = null;
			mission = null;
		}

		public static void InitEndlessMode()
		{
			endlessData = Manager<UserManager>.Instance.endlessData;
			endlessModuleCount = 0;
			tutorial.Clear();
		}

		public static IEnumerator PreloadPatterns()
		{
			List<PatternRef> refs = new List<PatternRef>(StoryPatterns());
			if (mission.PatternOverride != null)
			{
				refs.AddRange(mission.PatternOverride);
			}
			if (mission.LoboPattern)
			{
				refs.Add(mission.LoboPattern);
			}
			return Preload(refs);
		}

		/// <summary>
		/// Queues the tutorial patterns that the player still needs: the common one, then the one
		/// of the endless mission's type.
		/// </summary>
		public static IEnumerator PreloadEndlessTutorial()
		{
			FtueManager ftue = Manager<FtueManager>.Instance;
			if (!ftue.GetRunTutoCompleted(ERunTutoType.Common))
			{
				Enqueue(endlessData.commonTutorial);
			}
			switch (mission.Mission_Type)
			{
				case IXSARIA.Mission.MissionType.Target:
					if (!ftue.GetRunTutoCompleted(ERunTutoType.Target)) Enqueue(endlessData.targetTutorial);
					break;
				case IXSARIA.Mission.MissionType.Defuse:
					if (!ftue.GetRunTutoCompleted(ERunTutoType.Defuse)) Enqueue(endlessData.defuseTutorial);
					break;
				case IXSARIA.Mission.MissionType.Hoop:
					if (!ftue.GetRunTutoCompleted(ERunTutoType.Hoops)) Enqueue(endlessData.hoopsTutorial);
					break;
			}
			return Preload(new List<PatternRef>(tutorial));
		}

		public static IEnumerator PreloadEndlessPatterns()
		{
			List<PatternRef> refs = new List<PatternRef>();
			PatternPool[] pools = { endlessData.SuoerEasyPool, endlessData.EasyPool, endlessData.MediumPool, endlessData.HardPool };
			for (int i = 0; i < pools.Length; i++)
			{
				if (pools[i] != null && pools[i].PatternsRef != null)
				{
					refs.AddRange(pools[i].PatternsRef);
				}
			}
			refs.Add(endlessData.emptyPattern);
			return Preload(refs);
		}

		/// <summary>
		/// Next section, with the next pattern of the run.
		/// </summary>
		public static void Spawn()
		{
			Spawn(NextPattern());
		}

		/// <summary>
		/// Next section, with this pattern (an empty one when it cannot be loaded).
		/// </summary>
		public static void Spawn(PatternRef patternRef)
		{
			Section section = new Section();
			List<Module> modules = chapter.LevelData.ModulePool.Modules;
			section.Module = Object.Instantiate(modules[Random.Range(0, modules.Count)]);
			Pattern pattern = Load(patternRef);
			section.Pattern = pattern != null ? Object.Instantiate(pattern) : new GameObject("EmptyPattern").AddComponent<Pattern>();
			Spawn(section);
		}

		/// <summary>
		/// Lays the section at the end of the run and chains it to the last module.
		/// </summary>
		public static void Spawn(Section section)
		{
			Module module = section.Module;
			Pattern pattern = section.Pattern;

			Vector3 start = Vector3.zero;
			if (Modules.Count > 0)
			{
				Module last = Modules[Modules.Count - 1];
				start = PathPosition(last, last.ModuleLength);
				last.Next = module;
				module.Previous = last;
			}
			module.transform.position = start;
			module.transform.rotation = Quaternion.identity;

			module.Pattern = pattern;
			pattern.Module = module;
			pattern.transform.SetParent(module.transform, false);
			pattern.transform.localPosition = Vector3.zero;
			pattern.transform.localRotation = Quaternion.identity;
			LayPattern(pattern);

			Modules.Add(module);
			RunnerGameManager.AllObjects.Add(module.gameObject);
			TotalSpawnedDistance += module.ModuleLength;
			SpawnedNum++;

			RemoveBehind();
		}

		private static PatternRef NextPattern()
		{
			if (endlessData == null)
			{
				return Pick(StoryPatterns());
			}
			if (tutorial.Count > 0)
			{
				isTutorialModuleSpawned = true;
				return tutorial.Dequeue();
			}

			PatternPool pool = endlessData.HardPool;
			int count = endlessModuleCount;
			if (count < endlessData.SuperEasyModuleCount)
			{
				pool = endlessData.SuoerEasyPool;
			}
			else if (count < endlessData.SuperEasyModuleCount + endlessData.EasyModuleCount)
			{
				pool = endlessData.EasyPool;
			}
			else if (count < endlessData.SuperEasyModuleCount + endlessData.EasyModuleCount + endlessData.MediumModuleCount)
			{
				pool = endlessData.MediumPool;
			}
			endlessModuleCount++;

			// The runner speeds up every ModuleNeededForSpeedIncrease modules, up to SpeedMax.
			if (endlessData.ModuleNeededForSpeedIncrease > 0 && endlessModuleCount % endlessData.ModuleNeededForSpeedIncrease == 0 && Runner.Instance != null)
			{
				Runner.Instance.oriTargetSpeed = Mathf.Min(Runner.Instance.oriTargetSpeed + endlessData.SpeedIncrease, endlessData.SpeedMax);
			}

			PatternRef picked = pool != null ? Pick(pool.PatternsRef) : null;
			return picked != null ? picked : endlessData.emptyPattern;
		}

		/// <summary>
		/// The chapter's patterns within DifficultyRange, or all of them when none is.
		/// </summary>
		private static List<PatternRef> StoryPatterns()
		{
			List<PatternRef> all = chapter.LevelData.PatternPool.PatternsRef;
			List<PatternRef> inRange = all.FindAll(p => p.Difficulty >= DifficultyRange.x && p.Difficulty <= DifficultyRange.y);
			return inRange.Count > 0 ? inRange : all;
		}

		private static PatternRef Pick(List<PatternRef> refs)
		{
			if (refs == null || refs.Count == 0)
			{
				return null;
			}
			return refs[Random.Range(0, refs.Count)];
		}

		private static void Enqueue(List<PatternRef> refs)
		{
			if (refs == null)
			{
				return;
			}
			for (int i = 0; i < refs.Count; i++)
			{
				tutorial.Enqueue(refs[i]);
			}
		}

		/// <summary>
		/// Loads one pattern a frame.
		/// </summary>
		private static IEnumerator Preload(List<PatternRef> refs)
		{
			for (int i = 0; i < refs.Count; i++)
			{
				Load(refs[i]);
				yield return null;
			}
		}

		private static Pattern Load(PatternRef patternRef)
		{
			if (patternRef == null)
			{
				return null;
			}
			Pattern pattern;
			if (!loadedPatterns.TryGetValue(patternRef, out pattern) || pattern == null)
			{
				GameObject prefab = Resources.Load<GameObject>(patternRef.PatternPath);
				pattern = prefab != null ? prefab.GetComponent<Pattern>() : null;
				loadedPatterns[patternRef] = pattern;
			}
			return pattern;
		}

		/// <summary>
		/// Puts every object of the pattern on its grid cell along the module's path.
		/// </summary>
		private static void LayPattern(Pattern pattern)
		{
			SplineCoordinate[] coords = pattern.GetComponentsInChildren<SplineCoordinate>();
			for (int i = 0; i < coords.Length; i++)
			{
				SplineCoordinate coord = coords[i];
				coord.pattern = pattern;
				Quaternion rotation;
				coord.transform.position = CellPosition(pattern, coord.IntVector3, out rotation);
				coord.transform.rotation = rotation;
			}
		}

		/// <summary>
		/// A grid cell on the module's path: the row gives the distance along it (Z times
		/// GridSizeDepth), the lane an offset across it centred on the middle lane (X - Width/2
		/// times GridSizeWidth), the height an offset above it (Y times GridSizeHeight). The same
		/// frame as the runner's: the orientation's X axis is across, the tangent is forward.
		/// </summary>
		private static Vector3 CellPosition(Pattern pattern, IntVector3 cell, out Quaternion rotation)
		{
			Module module = pattern.Module;
			float distance = cell.Z * pattern.GridSizeDepth;
			Vector3 position = PathPosition(module, distance);
			Quaternion orientation = Quaternion.identity;
			Vector3 tangent = Vector3.forward;
			if (module.Spline != null)
			{
				orientation = module.Spline.GetOrientation(distance);
				tangent = module.Spline.GetTangeant(distance);
			}
			Vector3 across = orientation * Vector3.right;
			Vector3 up = Vector3.Cross(tangent, across).normalized;
			across = Vector3.Cross(up, tangent).normalized;

			rotation = Quaternion.LookRotation(tangent, up);
			return position
				+ cell.Y * up * pattern.GridSizeHeight
				+ (cell.X - pattern.Width / 2) * across * pattern.GridSizeWidth;
		}

		private static Vector3 PathPosition(Module module, float distance)
		{
			if (module.Spline != null)
			{
				return module.Spline.GetPosition(distance);
			}
			return module.transform.position + Vector3.forward * distance;
		}

		/// <summary>
		/// Keeps one module behind the runner's and removes the older ones.
		/// </summary>
		private static void RemoveBehind()
		{
			if (Runner.Instance == null)
			{
				return;
			}
			int current = Modules.IndexOf(Runner.Instance.CurrentModule);
			while (current > 1)
			{
				Object.Destroy(Modules[0].gameObject);
				Modules.RemoveAt(0);
				current--;
			}
		}
	}
}
