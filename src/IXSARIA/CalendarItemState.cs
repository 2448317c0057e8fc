/*
 * One visual state of a calendar cell; Init writes the label and assigns the texture reference as
 * the icon's texture.
 */
namespace IXSARIA
{
    using Framework.Core;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class CalendarItemState : MonoBehaviour
    {
        public TextMeshProUGUI title;
        public RawImage icon;

        public void Init(string title, TextureReference icon)
        {
            this.title.text = title;
            this.icon.texture = icon;
        }
    }
}
