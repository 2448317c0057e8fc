/*
 * A component that carries one public, serialized AudioTag value.
 */
using GridBasedRunner;
using UnityEngine;

namespace Framework.Audio
{
    public class AudioTagRef : MonoBehaviour
    {
        public AudioTag audioTag;
    }
}
