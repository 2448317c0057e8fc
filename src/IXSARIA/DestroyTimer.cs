using UnityEngine;
using GridBasedRunner;

// Destroy the GameObject after Timer ( in seconds ) is reached
namespace IXSARIA
{
	public class DestroyTimer : MonoBehaviour
	{
		public float Timer = 0.0f;

		void Update()
		{
			Timer -= Time.deltaTime * Time.timeScale;
			// With the default Timer of 0, the object is destroyed on its first Update.
			if(Timer <= 0.0f)
				Destroy(gameObject);
		}
	}
}
