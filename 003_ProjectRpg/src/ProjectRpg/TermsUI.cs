/*
 * Shows the service and personal-information terms and closes once both agreement toggles are on.
 * Initialize finds the two toggles under fixed child paths, switches them off and hooks both to
 * one handler, then loads Korean or English text assets by the current language. Each text is cut
 * into chunks below the per-Text length limit: the first chunk goes into the existing Text and
 * each further chunk into a copy under the same parent. Back quits the game instead of closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class TermsUI : PopupBaseUI
    {
        /// <summary>
        /// Split closes a chunk before it would reach this many characters.
        /// </summary>
        private const int UnityTextMaxLength = 16250;

        private const string TermsServiceTextKoreanAsset = "TermsServiceKorean";
        private const string TermsServiceTextEnglishAsset = "TermsServiceEnglish";
        private const string TermsPersonalTextKoreanAsset = "TermsPersonalKorean";
        private const string TermsPersonalTextEnglishAsset = "TermsPersonalEnglish";

        private Toggle m_termsServiceAgreeToggle = null;
        private Toggle m_termsPersonalAgreeToggle = null;

        #region public methods
        public override void Initialize()
        {
            base.Initialize();
            
            SetTermsAgreeToggle("Main/TermsServiceAgreeToggle", ref m_termsServiceAgreeToggle);
            SetTermsAgreeToggle("Main/TermsPersonalAgreeToggle", ref m_termsPersonalAgreeToggle);

            if (LanguageInfo.LanguageType == GameLanguageType.Korean)
            {
                SetTextObjects("Main/TermsServiceScrollRect/Content/Text", TermsServiceTextKoreanAsset);
                SetTextObjects("Main/TermsPersonalScrollRect/Content/Text", TermsPersonalTextKoreanAsset);
            }
            else
            {
                SetTextObjects("Main/TermsServiceScrollRect/Content/Text", TermsServiceTextEnglishAsset);
                SetTextObjects("Main/TermsPersonalScrollRect/Content/Text", TermsPersonalTextEnglishAsset);
            }
        }
        #endregion

        #region private methods
        private void SetTermsAgreeToggle(string togglePath, ref Toggle toggle)
        {
            var toggleTransform = this.transform.Find(togglePath);
            if (toggleTransform != null)
            {
                toggle = toggleTransform.GetComponent<Toggle>();
                // The handler is added before isOn is reset. Resetting fires it only if the value
                // changes, and it then returns at once because this toggle is off, before it reads
                // the other toggle, which may still be unset.
                toggle.onValueChanged.AddListener(OnSetTermsAgreeToggles);
                toggle.isOn = false;
            }

            // A missing path only logs an error; the toggle field stays as it was.
            if (toggle == null)
            {
                DalnoTix.LogError(togglePath + " of TermsUI is Null", true);
            }
        }

        private void SetTextObjects(string textpath, string textAssetName)
        {
            var termsAsset = ResourceLoader.LoadAsset<TextAsset>(textAssetName, false);

            if (termsAsset == null)
            {
                DalnoTix.LogError(LanguageInfo.LanguageType + ": " + textAssetName + " TermsText is null.", true);
                return;
            }

            Transform termsContentObj = this.transform.Find(textpath);
            if (termsContentObj == null)
            {
                DalnoTix.LogError(textpath + " of TermsUI is Null.", true);
                return;
            }

            List<string> splittedText = Split(termsAsset.text, UnityTextMaxLength);
            if (splittedText.Count == 0)
            {
                DalnoTix.LogError("Terms is null.", true);
                return;
            }

            Text termsServiceText = termsContentObj.GetComponent<Text>();
            termsServiceText.text = splittedText[0];

            for (int i = 1; i < splittedText.Count; i++)
            {
                string splittedTermsText = splittedText[i];

                // Clones are appended as the last children of the content's parent, after the
                // original Text.
                Transform termsContentObjClone = Instantiate(termsContentObj);

                // Assigning transform.parent keeps the clone's world transform, so the local z
                // position and the scale are reset afterwards.
                termsContentObjClone.transform.parent = termsContentObj.transform.parent;
                var termsTextClone = termsContentObjClone.GetComponent<Text>();

                if (termsTextClone == null)
                    continue;

                termsTextClone.text = splittedTermsText;

                RectTransform rectangle = termsContentObjClone.GetComponent<RectTransform>();
                if (rectangle == null)
                    continue;

                rectangle.localPosition = new Vector3(rectangle.localPosition.x, rectangle.localPosition.y, 0f);
                rectangle.localScale = Vector3.one;
            }
        }

        private static List<string> Split(string text, int splitLength)
        {
            // Lines are split on the platform newline, and each gets that newline back when it is
            // joined into a chunk.
            string[] splitedText = text.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.None);
            List<string> list = new List<string>();

            string lastadd = string.Empty;

            foreach (var splitone in splitedText)
            {
                string str = lastadd + splitone + System.Environment.NewLine;

                // A line that would reach the limit closes the current chunk and starts the next.
                // For example, with limit 10, "abcd" then "efghijk" gives ["abcd\n", "efghijk\n"].
                if (str.Length < splitLength)
                {
                    lastadd = str;
                }
                else
                {
                    // A single line at or above the limit is never cut and becomes a chunk of its
                    // own; if it is the first line, an empty chunk is added before it.
                    list.Add(lastadd);
                    lastadd = splitone + System.Environment.NewLine;
                }
            }

            // The last open chunk always ends in a newline, so it is added even for empty input,
            // which yields one chunk holding just a newline.
            if (string.IsNullOrEmpty(lastadd) == false)
                list.Add(lastadd);

            return list;
        }

        private void OnSetTermsAgreeToggles(bool isOn)
        {
            if (false == m_termsServiceAgreeToggle.isOn)
                return;

            if (false == m_termsPersonalAgreeToggle.isOn)
                return;

            // Both toggles must be on; disabling them then locks the agreement in while the popup
            // waits half a second to destroy itself.
            m_termsServiceAgreeToggle.enabled = false;
            m_termsPersonalAgreeToggle.enabled = false;

            // Animation 효과가 끝나기 전에, Toggle 을 못바꾸게 0.5초 Delay
            StartCoroutine(CoroutineUtil.DelayStart(0.5f, DestroyUI));
        }
       
        #endregion

        #region PopupBaseUI override function
        protected override void OnEventBackButton()
        {
            // Pressing back quits the game, so the popup cannot be dismissed without agreeing.
            SystemErrorHandler.RequestQuitGame();
        }

        #endregion
    }
}
