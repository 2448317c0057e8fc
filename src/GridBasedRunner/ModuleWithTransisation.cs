using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// A module whose scenery holds ModuleTransitionObjects, the objects that show or hide when
	/// the module is entered.
	/// </summary>
	public class ModuleWithTransisation : Module
	{
		public void Activate(bool active)
		{
			ModuleTransitionObject[] objects = GetComponentsInChildren<ModuleTransitionObject>(true);
			for (int i = 0; i < objects.Length; i++)
			{
				if (active)
				{
					objects[i].Activate();
				}
				else
				{
					objects[i].Deactivate();
				}
			}
		}
	}
}
