// Stands in for Unity's UnityEngine.LayerMask: a bit mask of layers.
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
	}
}
