/*
 * Holds the per-hero state behind the hero strip buttons: HeroItem keeps a hero and the index the
 * customization screen assigned it, mirrors the name and image into paired on and off visuals, and
 * shows a lock marker. HeroButtonData is a separate component that fills its on and off state
 * children from a hero and shows the locked object for locked heroes.
 */
using UnityEngine;
using Framework.UI;

using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;
namespace IXSARIA
{
	public class HeroItem : MonoBehaviour
	{
		[SerializeField, FormerlySerializedAs("Button")]
		private UToggleButton button;

		[SerializeField, FormerlySerializedAs("HeroTextOn")]
		private TextMeshProUGUI heroTextOn;
		[SerializeField, FormerlySerializedAs("HeroTextOff")]
		private TextMeshProUGUI heroTextOff;

		[SerializeField, FormerlySerializedAs("HeroImageOn")]
		private RawImage heroImageOn;
		[SerializeField, FormerlySerializedAs("HeroImageOff")]
		private RawImage heroImageOff;

		[SerializeField, FormerlySerializedAs("Lock")]
		private GameObject itemLock;

		private GridBasedRunner.Hero heroData;
		/// <summary>
		/// Position of the hero in the screen's heroes list, used there as an index when equipping.
		/// </summary>
		private int heroID;

		public void SetHeroData(GridBasedRunner.Hero hero)
		{
			heroData = hero;
		}

		public GridBasedRunner.Hero Hero
		{
			get
			{
				return heroData;
			}
		}

		public void SetHeroID(int ID)
		{
			heroID = ID;
		}

		public int GetHeroID()
		{
			return heroID;
		}

		/// <summary>
		/// The on and off visuals get the same texture, so the picture does not change when the
		/// toggle flips.
		/// </summary>
		public void SetHeroImage(Texture texture)
		{
			heroImageOn.texture = texture;
			heroImageOff.texture = texture;
		}

		public void SetHeroName(string name)
		{
			heroTextOn.text = name;
			heroTextOff.text = name;
		}

		public UToggleButton GetButton()
		{
			return button;
		}

		public void SetLocked(bool isLocked)
		{
			itemLock.SetActive(isLocked);
		}
	}
    public class HeroButtonData : MonoBehaviour
    {
        private GridBasedRunner.Hero hero;
        [SerializeField]
        private GameObject onState;
        [SerializeField]
        private GameObject offState;
        [SerializeField]
        private GameObject locked;
        [SerializeField]
        private GameObject recommended;

        /// <summary>
        /// Only the on state receives the icon, and the recommended object is not changed here.
        /// </summary>
        public void InitButton(GridBasedRunner.Hero hero)
        {
            this.hero = hero;
            onState.GetComponentInChildren<TextMeshProUGUI>().text = hero.HeroNameTextID;
            offState.GetComponentInChildren<TextMeshProUGUI>().text = hero.HeroNameTextID;
            onState.GetComponentInChildren<RawImage>().texture = hero.uiIcon;

            locked.SetActive(hero.IsLocked);
        }

        /// <summary>
        /// Null until InitButton runs.
        /// </summary>
        public GridBasedRunner.Hero Hero
        {
            get { 
                return hero;
            }
        }
    }
}
