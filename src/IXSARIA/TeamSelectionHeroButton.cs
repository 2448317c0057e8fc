/*
 * Holds the hero that a team-selection button stands for and shows that hero's name text when a
 * label is assigned; the Hero property exposes the hero to callers.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Localization;
using TMPro;
using GridBasedRunner;

namespace IXSARIA
{
	public class TeamSelectionHeroButton : MonoBehaviour
	{
		[SerializeField]
		private RawImage abilityIcon;
		[SerializeField]
		private TextMeshProUGUI heroNameText;

		private Hero hero;

		public Hero Hero
		{
			get {return hero;}
		}

		public void Init(Hero hero)
		{
			this.hero = hero;

			if(heroNameText != null)
			{
				heroNameText.text = (string)hero.HeroNameTextID;
			}
			
			Debug.Log("TODO: Init hero data : "+hero.name);
		}
	}
}
