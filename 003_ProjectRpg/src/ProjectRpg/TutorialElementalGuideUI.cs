/*
 * Shows the elemental affinity guide. Initialize stores this instance as a static handle, shows
 * the five pairing objects and the close button, and cycles the guide text through four strings
 * every DelayTime seconds until the UI closes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TutorialElementalGuideUI : ManagedUI
    {
        /// <summary>
        /// Set in Initialize and cleared in OnWillBeClosed, so it is null whenever no guide is
        /// open.
        /// </summary>
        private static TutorialElementalGuideUI m_Instance;
        public static TutorialElementalGuideUI Instance
        {
            get { return m_Instance; }
        }

        [SerializeField]
        private float DelayTime;

        [SerializeField]
        private GameObject m_guideFireWindObject;
        [SerializeField]
        private GameObject m_guideWindWaterObject;
        [SerializeField]
        private GameObject m_guideWaterFireObject;
        [SerializeField]
        private GameObject m_guideLightDarkObject;
        [SerializeField]
        private GameObject m_guideDarkLightObject;

        [SerializeField]
        private GameObject m_closeButtonObject;
        [SerializeField]
        private Text m_guideText;

        /// <summary>
        /// Index of the next string to show, wrapped so it stays within GuideStringIDs.
        /// </summary>
        private int m_guideStringIndex = 0;
        private readonly StringID[] GuideStringIDs =
        {
            StringID.UiPopupAttributeGuide01,
            StringID.UiPopupAttributeGuide02,
            StringID.UiPopupAttributeGuide03,
            StringID.UiPopupAttributeGuide04,
        };

        public override void Initialize()
        {
            base.Initialize();

            m_Instance = this;

            m_guideFireWindObject.SetActive(true);
            m_guideWindWaterObject.SetActive(true);
            m_guideWaterFireObject.SetActive(true);
            m_guideLightDarkObject.SetActive(true);
            m_guideDarkLightObject.SetActive(true);
            m_closeButtonObject.SetActive(true);
            m_guideText.text = string.Empty;

            m_guideStringIndex = 0;
            // The first string appears at once; InvokeRepeating finds the method by name, so
            // renaming it stops the cycling without a compile error.
            ElementalGuideTextUpdate();
            InvokeRepeating("ElementalGuideTextUpdate", DelayTime, DelayTime);
        }

        public void OnClickCloseButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// CancelInvoke stops the text cycle; the guide objects are hidden while the close button
        /// is left as it is.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            m_Instance = null;
            CancelInvoke();

            m_guideFireWindObject.SetActive(false);
            m_guideWindWaterObject.SetActive(false);
            m_guideWaterFireObject.SetActive(false);
            m_guideLightDarkObject.SetActive(false);
            m_guideDarkLightObject.SetActive(false);
        }

        private void ElementalGuideTextUpdate()
        {
            if (m_guideStringIndex < GuideStringIDs.Length)
            {
                m_guideText.text = Singleton<GameData>.Instance.GetString(GuideStringIDs[m_guideStringIndex]);
            }

            // Example: after showing entry 3 the index reaches 4 and wraps to 0, so the text
            // repeats from the first string.
            m_guideStringIndex++;

            if (m_guideStringIndex >= GuideStringIDs.Length)
                m_guideStringIndex = 0;
        }
    }
}
