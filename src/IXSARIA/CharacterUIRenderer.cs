/*
 * Holds one inspector-assigned container reference, heroContainer, with no behaviour.
 */
using UnityEngine;
using Framework;
using Framework.Core;
using GridBasedRunner;

namespace IXSARIA
{
    public class CharacterUIRenderer : MonoBehaviour
    {

        public GameObject heroContainer;
    }
}
