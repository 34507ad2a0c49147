/*
 * Runs the tutorial's touch guard: a full-screen overlay with one button that accepts taps either
 * anywhere or only over a highlighted target. Transparent and translucent modes stretch the button
 * over the whole UI. Highlight mode cuts a circle or rect hole over a ScenarioControlUI, village
 * object or battle object through the ScreenToUVRect board, shrinks the button to the target and
 * can show a finger. Each Set method activates the UI, clears the previous target, records mode,
 * colour and click delay, then positions everything. A tap goes first to the highlighted target
 * and then to the callback from SetupUI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class ScenarioTouchGuideUI : ManagedUI
    {
        public enum Mode
        {
            Deactivate,
            Transparent,
            Translucent,
            Highlight,
        }

        public enum HighlightType
        {
            None,
            Circle,
            Rect,
        }

        [SerializeField]
        private GameObject m_fingerObject = null;
        [SerializeField]
        private RawImage m_highlightImage = null;
        [SerializeField]
        private ScreenToUVRect m_highlightBoard = null;
        /// <summary>
        /// Indexed by HighlightType, so entry 0 is the no-highlight texture, 1 the circle and 2 the
        /// rect.
        /// </summary>
        [SerializeField]
        private Texture[] m_highlightTextures = null;
        [SerializeField]
        private Button m_button = null;

        public Mode CurrentMode { get; private set; }

        [SerializeField]
        private HighlightType m_highlightType;
        [SerializeField]
        private Rect m_highlightArea;
        [SerializeField]
        private bool m_isShowFinger;

        [SerializeField]
        private Vector2 m_fingerPosition;
        /// <summary>
        /// Overlay tint for the non-transparent modes; transparent variants use a fully clear
        /// colour instead.
        /// </summary>
        [SerializeField]
        private Color m_originalColor;

        ScenarioControlUI m_targetControlUI = null;
        Vector2 m_targetUiScreenPos;
        Vector2 m_targetUiSize;

        VillageObjectComponent m_targetVillageObject = null;
        BattleObjectComponent m_targetBattleObject = null;

        /// <summary>
        /// Time.time before which taps are ignored; 0 lets every tap through.
        /// </summary>
        private float m_clickAllowTime = 0f;

        /// <summary>
        /// Highlight rect in reference units, its position at the lower-left corner, handed to the
        /// highlight board.
        /// </summary>
        Rect m_calculatedHighlightRect;
        Vector2 m_calculatedFingerPos;
        Vector2 m_calculatedButtonPos;
        Vector2 m_calculatedButtonSize;
        Vector2 m_highlightCenterScreenPos;

        /// <summary>
        /// Enlargement factors for the hole; UI targets use one factor on both axes.
        /// </summary>
        const float UiHighlightSizeScale = 1.3f;

        const float BuildingHighlightSizeScaleX = 1.4f;
        const float BuildingHighlightSizeScaleY = 1.0f;

        const float BattleObjectHighlightSizeScaleX = 3.0f;
        const float BattleObjectHighlightSizeScaleY = 1.7f;

        private Action OnActionClick = null;

        public override void Initialize()
        {
            base.Initialize();
            SetDeactivate();
        }

        /// <summary>
        /// The callback survives mode changes and SetDeactivate and is dropped only when the UI
        /// closes.
        /// </summary>
        public void SetupUI(Action onClick)
        {
            OnActionClick = onClick;
        }

        public void SetDeactivate()
        {
            ClearData();

            CurrentMode = Mode.Deactivate;
            SetActive(false);
        }

        /// <summary>
        /// The UI is activated before ClearData and the click delay is set after it, because
        /// ClearData resets the delay to zero.
        /// </summary>
        public void SetTransparentMode(float clickDelayTime = 0f)
        {
            SetActive(true);
            ClearData();

            CurrentMode = Mode.Transparent;
            m_highlightImage.color = new Color(0, 0, 0, 0);
            SetClickDelayTime(clickDelayTime);
            RefreshHighlightNone();
        }

        public void SetTranslucentMode(float clickDelayTime = 0f)
        {
            SetActive(true);
            ClearData();

            CurrentMode = Mode.Translucent;
            m_highlightImage.color = m_originalColor;
            SetClickDelayTime(clickDelayTime);
            RefreshHighlightNone();
        }

        /// <summary>
        /// If the target has not finished opening, placement waits for its one-shot open event.
        /// </summary>
        public void SetHighlightUI(HighlightType highlightType, bool isShowFinger, bool isTransparent, ScenarioControlUI targetControlUI, float clickDelayTime = 0f)
        {
            SetActive(true);
            ClearData();

            CurrentMode = Mode.Highlight;
            m_highlightImage.color = (isTransparent == true) ? new Color(0, 0, 0, 0) : m_originalColor;

            m_highlightType = highlightType;
            m_isShowFinger = isShowFinger;
            SetClickDelayTime(clickDelayTime);

            m_targetControlUI = targetControlUI;

            if (m_targetControlUI.IsCompleteOpen)
            {
                RefreshHighlightTargetUI();
            }
            else
            {
                m_targetControlUI.OnActionTargetCompleteOpen += OnEventTargetUiCompleteOpen;
            }
        }

        public void SetHighlightVillageObject(HighlightType highlightType, bool isShowFinger, bool isTransparent,
            VillageObjectComponent targetVillageObject, float clickDelayTime = 0f)
        {
            SetActive(true);
            ClearData();

            CurrentMode = Mode.Highlight;
            m_highlightImage.color = (isTransparent == true) ? new Color(0, 0, 0, 0) : m_originalColor;

            m_highlightType = highlightType;
            m_isShowFinger = isShowFinger;
            m_targetVillageObject = targetVillageObject;

            // Measures the collider as the line box does: the projected center becomes the hole's
            // center and the projected bounds corners give width and height, which the building
            // factors enlarge on x only.
            Collider col = m_targetVillageObject.gameObject.GetComponent<Collider>();
            Vector3 screenPos = Camera.main.WorldToScreenPoint(col.bounds.center);
            m_highlightArea.position = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            screenPos = Camera.main.WorldToScreenPoint(col.bounds.min);
            Vector2 min = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            screenPos = Camera.main.WorldToScreenPoint(col.bounds.max);
            Vector2 max = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            m_highlightArea.width = Mathf.Abs(max.x - min.x);
            m_highlightArea.height = Mathf.Abs(max.y - min.y);

            SetClickDelayTime(clickDelayTime);
            RefreshHighlightTarget(BuildingHighlightSizeScaleX, BuildingHighlightSizeScaleY);
        }

        public void SetHighlightBattleObject(HighlightType highlightType, bool isShowFinger, bool isTransparent, 
            BattleObjectComponent targetBattleObject, float clickDelayTime = 0f)
        {
            SetActive(true);
            ClearData();

            CurrentMode = Mode.Highlight;
            m_highlightImage.color = (isTransparent == true) ? new Color(0, 0, 0, 0) : m_originalColor;

            m_highlightType = highlightType;
            m_isShowFinger = isShowFinger;
            m_targetBattleObject = targetBattleObject;

            // Same measurement with the battle-object factors, 3.0 by 1.7.
            Collider col = m_targetBattleObject.gameObject.GetComponent<Collider>();
            Vector3 screenPos = Camera.main.WorldToScreenPoint(col.bounds.center);
            m_highlightArea.position = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            screenPos = Camera.main.WorldToScreenPoint(col.bounds.min);
            Vector2 min = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            screenPos = Camera.main.WorldToScreenPoint(col.bounds.max);
            Vector2 max = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            m_highlightArea.width = Mathf.Abs(max.x - min.x);
            m_highlightArea.height = Mathf.Abs(max.y - min.y);

            SetClickDelayTime(clickDelayTime);
            RefreshHighlightTarget(BattleObjectHighlightSizeScaleX, BattleObjectHighlightSizeScaleY);
        }

        /// <summary>
        /// Taps during the delay are dropped entirely. In highlight mode the UI target's OnClick
        /// can veto a tap by returning false, and then the callback is skipped; village and battle
        /// targets are selected or tapped, and the callback always follows.
        /// </summary>
        public void OnClickButton()
        {
            if (Time.time < m_clickAllowTime)
                return;

            if(CurrentMode == Mode.Highlight)
            {
                if (m_targetControlUI != null)
                {
                    if (!m_targetControlUI.OnClick())
                        return;
                }
                else if(m_targetVillageObject != null)
                {
                    m_targetVillageObject.Select();
                }
                else if(m_targetBattleObject != null)
                {
                    m_targetBattleObject.OnTapped(null, null);                    
                }
            }

            if (OnActionClick != null)
                OnActionClick();
        }

        /// <summary>
        /// One-shot: the handler removes itself before placing the hole.
        /// </summary>
        private void OnEventTargetUiCompleteOpen()
        {
            m_targetControlUI.OnActionTargetCompleteOpen -= OnEventTargetUiCompleteOpen;
            RefreshHighlightTargetUI();
        }

        private void RefreshHighlightTargetUI()
        {
            m_targetUiScreenPos = m_targetControlUI.ScreenPos;
            m_targetUiSize = m_targetControlUI.Size;
            m_highlightArea.position = UIManager.Instance.ConvertToReferenceScreenPoint(m_targetUiScreenPos.x, m_targetUiScreenPos.y);
            m_highlightArea.size = m_targetUiSize;
            RefreshHighlightTarget(UiHighlightSizeScale, UiHighlightSizeScale);
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            ClearData();
            OnActionClick = null;
        }

        /// <summary>
        /// Besides unsubscribing from the last UI target, resets the delay, highlight type and
        /// finger flag; every caller sets them again afterwards.
        /// </summary>
        private void ClearData()
        {
            if (m_targetControlUI != null)
                m_targetControlUI.OnActionTargetCompleteOpen -= OnEventTargetUiCompleteOpen;
            m_targetControlUI = null;
            m_targetVillageObject = null;
            m_targetBattleObject = null;

            m_clickAllowTime = 0f;
            m_highlightType = HighlightType.None;
            m_isShowFinger = false;
        }

        /// <summary>
        /// Turns off the board, shows the plain texture across the full UV range, and stretches the
        /// button over this UI's whole rect, offset half its width right and half its height down;
        /// the finger is hidden.
        /// </summary>
        private void RefreshHighlightNone()
        {
            RectTransform buttonRectTransform = m_button.GetComponent<RectTransform>();

            m_highlightBoard.enabled = false;
            m_highlightImage.texture = m_highlightTextures[(int)HighlightType.None];
            m_highlightImage.uvRect = new Rect(0, 0, 1, 1);

            Rect zeroScaleRect = GetComponent<RectTransform>().rect;
            buttonRectTransform.anchoredPosition = new Vector2(zeroScaleRect.width * 0.5f, zeroScaleRect.height * -0.5f); ;
            buttonRectTransform.sizeDelta = new Vector2(zeroScaleRect.width, zeroScaleRect.height);
            m_fingerObject.SetActive(false);
        }

        /// <summary>
        /// Centers the hole on m_highlightArea by subtracting half the scaled size. Example: center
        /// (640,360) and size 100x50 with the building factors give width 140, height 50 and rect
        /// (570,335,140,50).
        /// </summary>
        private void RefreshHighlightTarget(float highlightSizeScaleX, float highlightSizeScaleY)
        {
            Rect zeroScaleRect = GetComponent<RectTransform>().rect;

            float highlightWidth = m_highlightArea.width * highlightSizeScaleX;
            float highlightHeight = m_highlightArea.height * highlightSizeScaleY;

            m_calculatedHighlightRect.x = m_highlightArea.x;
            m_calculatedHighlightRect.x -= highlightWidth * 0.5f;
            m_calculatedHighlightRect.y = m_highlightArea.y;
            m_calculatedHighlightRect.y -= highlightHeight * 0.5f;
            m_calculatedHighlightRect.width = highlightWidth;
            m_calculatedHighlightRect.height = highlightHeight;

            // The button keeps the unscaled target size, and its y is the reference y minus this
            // UI's height, so y 360 on a 720-high UI becomes -360. The finger uses the same point.
            m_calculatedButtonPos.x = m_highlightArea.x;
            m_calculatedButtonPos.y = (m_highlightArea.y - zeroScaleRect.height);
            m_calculatedButtonSize.x = m_highlightArea.width;
            m_calculatedButtonSize.y = m_highlightArea.height;

            // None leaves the current texture in place.
            switch (m_highlightType)
            {
                case HighlightType.Circle:
                    m_highlightImage.texture = m_highlightTextures[(int)HighlightType.Circle];
                    break;
                case HighlightType.Rect:
                    m_highlightImage.texture = m_highlightTextures[(int)HighlightType.Rect];
                    break;
                default:
                    break;
            }

            m_highlightBoard.enabled = true;
            m_highlightBoard.SetScreenRect(m_calculatedHighlightRect);
            RectTransform buttonRectTransform = m_button.GetComponent<RectTransform>();
            buttonRectTransform.anchoredPosition = m_calculatedButtonPos;
            buttonRectTransform.sizeDelta = m_calculatedButtonSize;

            m_fingerObject.SetActive(m_isShowFinger);
            if (m_isShowFinger)
            {
                m_calculatedFingerPos = m_calculatedButtonPos;
                RectTransform fingerRectTransform = m_fingerObject.GetComponent<RectTransform>();
                fingerRectTransform.anchoredPosition = m_calculatedFingerPos;
            }
        }

        private void SetClickDelayTime(float clickDelayTime)
        {
            m_clickAllowTime = clickDelayTime + Time.time;
        }

        /// <summary>
        /// Re-places the hole only for a UI target in highlight mode once the board is enabled,
        /// comparing the target's raw ScreenPos and Size with the values cached at the last
        /// placement.
        /// </summary>
        protected void Update()
        {
            if (CurrentMode == Mode.Highlight
                && m_targetControlUI != null
                && m_highlightBoard.enabled == true)
            {
                if (m_targetUiScreenPos != m_targetControlUI.ScreenPos || m_targetUiSize != m_targetControlUI.Size)
                {
                    RefreshHighlightTargetUI();
                }
            }
        }
    }
}
