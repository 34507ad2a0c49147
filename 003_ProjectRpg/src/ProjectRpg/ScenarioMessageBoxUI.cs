/*
 * Shows scenario dialogue as a message panel and a portrait, each moved onto one of several anchor
 * transforms chosen by an alignment enum. The enum value is used directly as an index into the
 * matching inspector array, so the arrays must follow enum order. Either element can be shown on
 * its own. Showing one activates the whole box, and deactivating the box hides both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ScenarioMessageBoxUI : ManagedUI
    {
        public enum PortraitAlign
        {
            Left,
            Middle,
            Right,
        }

        public enum MessageAlign
        {
            TopLeft,
            TopMiddle,
            TopRight,
            MiddleLeft,
            MiddleMiddle,
            MiddleRight,
            BottomLeft,
            BottomMiddle,
            BottomRight,
        }

        [SerializeField]
        private RawImage m_portraitRawImage = null;
        [SerializeField]
        private Transform[] m_portraitPositions = null;
        [SerializeField]
        private GameObject m_messageObject = null;
        [SerializeField]
        private Text m_messageText = null;
        /// <summary>
        /// Anchors indexed by MessageAlign from TopLeft 0 to BottomRight 8; an array shorter than
        /// nine rejects the higher values.
        /// </summary>
        [SerializeField]
        private Transform[] m_messagePositions = null;

        /// <summary>
        /// Uses activeSelf, so it reflects the portrait object's own flag even when a parent is
        /// hidden.
        /// </summary>
        private bool IsPortraitActivate { get { return m_portraitRawImage.gameObject.activeSelf; } }

        public override void Initialize()
        {
            base.Initialize();

            ResetUI();
        }

        /// <summary>
        /// Hiding also switches both children off, so the next SetMessage or SetPortrait shows only
        /// what it sets.
        /// </summary>
        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);
            if (!isActive)
            {
                SetActiveMessageObject(false);
                SetActivePortraitObject(false);
            }
        }

        public void ResetUI()
        {
            SetActive(false);
        }

        /// <summary>
        /// Resolves the text through GameData; an empty or missing result is logged and the box is
        /// left unchanged.
        /// </summary>
        public void SetMessage(StringID stringID, MessageAlign align)
        {
            string message = Singleton<GameData>.Instance.GetString(stringID);
            if (string.IsNullOrEmpty(message))
            {
                DalnoTix.LogError("failed set message : invalid string id : " + stringID);
                return;
            }

            SetMessage(message, align);
        }

        /// <summary>
        /// An empty message is ignored without a log; otherwise the panel moves to the anchor's
        /// world position and its text is replaced.
        /// </summary>
        public void SetMessage(string message, MessageAlign align)
        {
            if (string.IsNullOrEmpty(message))
                return;

            int iAlign = (int)align;
            if (iAlign < 0 || iAlign >= m_messagePositions.Length)
            {
                DalnoTix.LogError("invalid message align : " + align);
                return;
            }

            if (!IsActive())
                SetActive(true);

            SetActiveMessageObject(true);

            m_messageObject.transform.position = m_messagePositions[iAlign].position;
            m_messageText.text = message;
        }

        public void SetPortrait(string portraitName, PortraitAlign align)
        {
            if (string.IsNullOrEmpty(portraitName))
                return;

            // Both the texture lookup and the alignment are checked before anything becomes
            // visible; either failure logs and leaves the box unchanged.
            Texture2D portraitTexture = ResourceLoader.LoadAsset<Texture2D>(portraitName);
            if (portraitTexture == null)
            {
                DalnoTix.LogError("failed set portrait : not found portrait : " + portraitName);
                return;
            }

            int iAlign = (int)align;
            if (iAlign < 0 || iAlign >= m_portraitPositions.Length)
            {
                DalnoTix.LogError("invalid portrait align : " + align);
                return;
            }

            if (!IsActive())
                SetActive(true);

            SetActivePortraitObject(true);

            m_portraitRawImage.texture = portraitTexture;
            m_portraitRawImage.transform.position = m_portraitPositions[iAlign].position;
        }

        /// <summary>
        /// True only for the three bottom-row alignments.
        /// </summary>
        public bool IsAlignBottom(MessageAlign align)
        {
            return (align == MessageAlign.BottomLeft || align == MessageAlign.BottomMiddle || align == MessageAlign.BottomRight);
        }

        /// <summary>
        /// Maps a bottom-row message alignment to the portrait column in the same position; every
        /// top or middle alignment falls back to Left. Example: BottomRight gives Right, and
        /// TopRight gives Left.
        /// </summary>
        public PortraitAlign GetPortraitAlign(MessageAlign align)
        {
            switch (align)
            {
                case MessageAlign.BottomLeft:
                    return PortraitAlign.Left;
                case MessageAlign.BottomMiddle:
                    return PortraitAlign.Middle;
                case MessageAlign.BottomRight:
                    return PortraitAlign.Right;
            }

            return PortraitAlign.Left;
        }

        private void SetActiveMessageObject(bool isActive)
        {
            m_messageObject.SetActive(isActive);
        }

        private void SetActivePortraitObject(bool isActive)
        {
            m_portraitRawImage.gameObject.SetActive(isActive);
        }
    }
}
