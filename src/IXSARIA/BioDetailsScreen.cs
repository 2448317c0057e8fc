/*
 * Shows the bio handed in through BioDetailsViewInfo. Init fills the name and text, shows the
 * first picture and wires the buttons. The next-picture button steps through the bio's pictures
 * and wraps back to the first. Close unhooks the Android back handler before asking the UIManager
 * to close the view, and OnDestroy unhooks it again for a view destroyed some other way.
 */
using Framework.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class BioDetailsViewInfo : IViewInfo
    {
        public Bio bio;

        public BioDetailsViewInfo(Bio bio)
        {
            this.bio = bio;
        }
    }

    /// <summary>
    /// A hero's bio: name, text and pictures, one picture at a time. It closes from its close
    /// button or the back button.
    /// </summary>
    public class BioDetailsScreen : View
    {
        [SerializeField] private TextMeshProUGUI heroName;
        [SerializeField] private TextMeshProUGUI bioText;
        [SerializeField] private RawImage picture;
        [SerializeField] private UButton nextPictureButton;
        [SerializeField] private UButton closeButton;

        private Bio bio;
        private int pictureIndex;

        public override void Init(IViewInfo viewInfo)
        {
            base.Init(viewInfo);
            // Init expects a BioDetailsViewInfo, and every later step reads from its bio.
            bio = (viewInfo as BioDetailsViewInfo).bio;

            heroName.text = bio.GetHeroName();
            bioText.text = bio.GetText();
            ShowPicture(0);

            nextPictureButton.gameObject.SetActive(bio.GetTextureCount() > 1);
            // Wraps around: with 3 pictures, index 2 goes to (2 + 1) % 3 = 0.
            nextPictureButton.onClick.AddListener(() => ShowPicture((pictureIndex + 1) % bio.GetTextureCount()));
            closeButton.onClick.AddListener(Close);
            GameManager.Instance.AndroidBackButtonPressed += Close;
        }

        private void ShowPicture(int index)
        {
            pictureIndex = index;
            // With no picture, the image is hidden and no texture is read.
            picture.gameObject.SetActive(bio.GetTextureCount() > 0);
            if (bio.GetTextureCount() > 0)
            {
                picture.texture = bio.GetTexture(index);
            }
        }

        private void Close()
        {
            GameManager.Instance.AndroidBackButtonPressed -= Close;
            UIManager.CloseView(this);
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= Close;
            base.OnDestroy();
        }
    }
}
