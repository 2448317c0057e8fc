/*
 * A UI button tied to one Chapter. Awake caches the required Image so the ChapterIcon setter can
 * swap its sprite, and a click runs the base UButton handling before passing this button to any
 * assigned OnClick handler.
 */
using Framework.UI;
using GridBasedRunner;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace IXSARIA
{
	[UnityEngine.RequireComponent(typeof(Image))]
	public class ChapterUButton : UButton
	{

		[UnityEngine.HideInInspector]
		public Chapter Chapter;

		public delegate void ChapterUButtonEventHandler(ChapterUButton chapterButton);

		[UnityEngine.HideInInspector]
		public ChapterUButtonEventHandler OnClick;
		
		[UnityEngine.HideInInspector]
		public Image Image;
		
		public ChapterUButton(Chapter Chapter)
		{
			this.Chapter = Chapter;
		}

		protected override void Awake()
		{
			base.Awake();
			Image = GetComponent<Image>();
		}

		/// <summary>
		/// Writes through the Image cached in Awake, so it must only be assigned after Awake has
		/// run.
		/// </summary>
		public UnityEngine.Sprite ChapterIcon {
			set {
				Image.sprite = value;
			}
		}

		public override void OnPointerClick (PointerEventData eventData)
		{
			base.OnPointerClick (eventData);
			
			// With no handler assigned, a click does nothing beyond the base handling.
			if (OnClick != null)
			{
				OnClick(this);
			}
		}
	}
}
