/*
 * Popup announcing that a building has opened. SetupUI fills the icon, and fills the title and
 * message templates with the building's localized name, then stores a confirm callback. Confirming
 * or pressing back invokes that callback with the building id and then destroys the popup. If the
 * building data is missing, SetupUI returns early and no callback is stored.
 */
namespace ProjectRpg
{
    using System;

    using UnityEngine;
    using UnityEngine.UI;

    public class VillageBuildingUnlockNoticeUI : PopupBaseUI
    {
        [SerializeField]
        private RawImage m_unlockBuildingIcon;

        [SerializeField]
        private Text m_titleText;

        [SerializeField]
        private Text m_unlockNoticeText;

        private BuildingID m_buildingID;

        private Action<BuildingID> OnActionConfirm;

        public void SetupUI(BuildingID buildingID, Action<BuildingID> onActionConfirm)
        {
            BuildingData unlockData = Singleton<GameData>.Instance.GetBuildingData(buildingID);
            if (unlockData == null)
            {
                return;
            }

            // The id comes from the loaded data, and it is what the callback receives.
            m_buildingID = unlockData.ID;
            m_unlockBuildingIcon.texture = Singleton<GameData>.Instance.GetImage(unlockData.Icon);

            string unlockName = Singleton<GameData>.Instance.GetString(unlockData.Name);
            // Both the title and the message templates take the localized building name as
            // argument 0.
            m_titleText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupVillageOpenTitle), unlockName);
            m_unlockNoticeText.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupVillageOpenDesc), unlockName);

            OnActionConfirm = onActionConfirm;
        }

        public void OnClickConfirmButton()
        {
            if (OnActionConfirm != null)
            {
                OnActionConfirm(m_buildingID);
            }

            DestroyUI();
        }

        protected override void OnEventBackButton()
        {
            // Back behaves exactly like confirm, so the callback still runs when the popup is
            // dismissed this way.
            OnClickConfirmButton();
        }
    }
}
