using System.Collections.Generic;

namespace Framework.ProceduralGeneration
{
	public static class ListExtensions
	{
		/// <summary>
		/// Adds the item unless the list already holds it.
		/// </summary>
		public static void AddUnique<T>(this List<T> list, T item)
		{
			if (!list.Contains(item))
			{
				list.Add(item);
			}
		}
	}
}
