using UnityEngine;

namespace Framework.FX
{
	/// <summary>
	/// A visual effect: Spawn plays a copy of this object where the target stands. The copy is
	/// removed after the given duration, or after lifetime when none is given.
	/// </summary>
	public class FXDefinition : MonoBehaviour
	{
		[SerializeField]
		float lifetime = 2f;

		public void Spawn(GameObject target, float duration = 0f)
		{
			GameObject fx = Instantiate(gameObject, target.transform.position, target.transform.rotation);
			fx.SetActive(true);
			Destroy(fx, duration > 0f ? duration : lifetime);
		}
	}
}
