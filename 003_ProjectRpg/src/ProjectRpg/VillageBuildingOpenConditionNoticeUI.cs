/*
 * Popup that describes what is needed to open a building. Initialize publishes it as the static
 * Instance, which lets other UI find and close it, and OnWillBeClosed clears that reference.
 * SetupUI fills the icon, name and short description from the building data and chooses how to
 * build the condition text. The confirm and back buttons both destroy the popup.
 */
namespace ProjectRpg
{
    using UnityEngine;
    using UnityEngine.UI;

    public class VillageBuildingOpenConditionNoticeUI : PopupBaseUI
    {
        [SerializeField]
        private Text m_titleText;

        [SerializeField]
        private RawImage m_unlockBuildingIcon;

        [SerializeField]
        private Text m_descText;

        [SerializeField]
        private Text m_unlockDescText;

        public static VillageBuildingOpenConditionNoticeUI Instance { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            Instance = this;
        }

        public void SetupUI(BuildingID buildingID)
        {
            BuildingData unlockData = Singleton<GameData>.Instance.GetBuildingData(buildingID);
            // For an unknown building the method returns early and leaves every field as it was.
            if (unlockData == null)
            {
                return;
            }

            m_unlockBuildingIcon.texture = Singleton<GameData>.Instance.GetImage(unlockData.Icon);
            m_titleText.text = Singleton<GameData>.Instance.GetString(unlockData.Name);
            m_descText.text = Singleton<GameData>.Instance.GetString(unlockData.DescSimple);
            switch (unlockData.OpenConditionDesc)
            {
                case StringID.NONE:
                    {
                        // A building with no condition string gets a blank condition line.
                        m_unlockDescText.text = string.Empty;
                    }
                    break;

                case StringID.UiPopupVillageOpenConditionDesc2:
                    {
                        // This condition string is a format template that takes the building's
                        // OpenUserLevel as argument 0.
                        m_unlockDescText.text = string.Format(Singleton<GameData>.Instance.GetString(unlockData.OpenConditionDesc), unlockData.OpenUserLevel);
                    }
                    break;

                default:
                    {
                        // Any other condition string is shown as is, with no arguments.
                        m_unlockDescText.text = Singleton<GameData>.Instance.GetString(unlockData.OpenConditionDesc);
                    }
                    break;
            }
        }

        public void OnClickConfirmButton()
        {
            DestroyUI();
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Clearing Instance here means a destroyed popup is no longer found through it by
            // other UI.
            Instance = null;
        }
    }
}
