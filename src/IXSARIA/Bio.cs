/*
 * Stores a hero's biography as an asset: an icon, an ordered set of textures, the bio and
 * hero-name text IDs and a filter value; both texts are obtained by converting their TextID to a
 * string.
 */
using Framework.Core;
using Framework.Localization;
using UnityEngine;


namespace IXSARIA
{
    [CreateAssetMenu()]
    public class Bio : ScriptableObject
    {
        [SerializeField]
        TextureReference bioIcon;
        [SerializeField]
        TextureReference[] texture;
        [SerializeField]
        TextID bioTextID;
        [SerializeField]
        TextID heroNameTextID;
        [SerializeField]
        BioFilter filter;

        /// <summary>
        /// index must lie in 0..GetTextureCount()-1, otherwise the array access throws
        /// IndexOutOfRangeException.
        /// </summary>
        public TextureReference GetTexture(int index)
        {
            return texture[index];
        }

        public int GetTextureCount()
        {
            return texture.Length;
        }

        public string GetText()
        {
            return bioTextID.ToString();
        }

        public string GetHeroName()
        {
            return heroNameTextID.ToString();
        }

        public BioFilter Filter { get { return filter; } }
        public TextureReference BioIcon { get { return bioIcon; } }
    }
}
