/*
 * Each frame, keeps the object's x and z but pins its height to 0.05.
 */
namespace IXSARIA
{
    using UnityEngine;

    public class CharacterShadow : MonoBehaviour
    {
        private float height = 0.05f;

        private void Update()
        {
            base.transform.position = new Vector3(base.transform.position.x, this.height, base.transform.position.z);
        }
    }
}
