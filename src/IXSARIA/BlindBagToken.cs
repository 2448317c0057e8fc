/*
 * Any trigger contact, whatever entered it, adds one blind bag to the GameManager count and
 * destroys the token.
 */
using GridBasedRunner;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA {
    public class BlindBagToken : MonoBehaviour {
        public void Collect() {
            GameManager.Instance.BlindBags++;
        }

        private void OnTriggerEnter(Collider other) {
            Collect();

            Destroy(gameObject);
        }
    }
}
