using System;
using System.Linq;
using UnityEngine;
using Framework.UI;

namespace IXSARIA
{
	/// <summary>
	/// The game's start, in place of the boot scene: the "GameManager" object with the managers and their
	/// settings comes from Resources, then the frame loop runs the player's typed commands.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			Boot();
			Player.Run(Console.In, Console.Out);
		}

		public static GameObject Boot()
		{
			// On screen: a canvas of its own (a cinematic) over the views.
			Player.ScreenRoots = () => UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null)
				.Select(c => c.gameObject).Concat(UIManager.ShownViews.Select(v => v.gameObject));
			var managers = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameManager"));
			managers.name = "GameManager";
			var quality = managers.GetComponent<Framework.Core.QualityManager>();
			Debug.Log("Quality: " + quality.CurrentDevice + ", " + quality.CurrentCategory);
			return managers;
		}
	}
}
