/*
 * A button tied to one Mission. Awake caches its required Image for the MissionIcon setter. A
 * click runs the base UButton handling, then any assigned OnClick handler, and then stores the
 * mission and its matching progression record as current. The handler runs before CurrentMission
 * changes, so at that point it still sees the previous mission.
 */
using Framework;
using Framework.UI;
using GridBasedRunner;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace IXSARIA
{
    [UnityEngine.RequireComponent(typeof(Image))]
    public class MissionUButton : UButton
    {
        [UnityEngine.HideInInspector]
        public Mission Mission;

        public delegate void MissionUButtonEventHandler(MissionUButton chapterButton);

        [UnityEngine.HideInInspector]
        public MissionUButtonEventHandler OnClick;

        [UnityEngine.HideInInspector]
        public Image Image;

        public MissionUButton(Mission Mission)
        {
            this.Mission = Mission;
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
        public UnityEngine.Sprite MissionIcon
        {
            set
            {
                Image.sprite = value;
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);

            if (OnClick != null)
            {
                OnClick(this);
            }

            GameManager.Instance.CurrentMission = Mission;

            // The progression record is found by comparing its ID with the mission Id as text.
            // There is no break, so the last match wins, and with no match the previous record
            // stays current. UserManager's CurrentMission is not set here.
            for (int i = 0; i < GameManager.Instance.CurrentChapter.missions.Length; ++i)
            {
                if (GameManager.Instance.CurrentChapter.missions[i].ID == Mission.Id.ToString())
                {
                    GameManager.Instance.currentMissionData = GameManager.Instance.CurrentChapter.missions[i];
                    Manager<UserManager>.Instance.CurrentMissionData = GameManager.Instance.CurrentChapter.missions[i];
                }
            }
        }
    }
}
