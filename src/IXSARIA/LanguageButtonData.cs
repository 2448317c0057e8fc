/*
 * Loads a locale's flag texture from Resources, at the flags path plus the uppercased locale code.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class LanguageButtonData : MonoBehaviour
    {
        private const string FLAGS_PATH = "Localization/Flags/ICO_LANGUAGE_";

        [SerializeField]
        private RawImage flag;

        public void Init(string locale)
        {
            flag.texture = Resources.Load(FLAGS_PATH + locale.ToUpper()) as Texture;
        }
    }
}
