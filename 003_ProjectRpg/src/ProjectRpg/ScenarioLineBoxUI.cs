/*
 * Draws a rectangle or circle outline over a scenario target. The target is a fixed area in a
 * 1280x720 reference layout, a ScenarioControlUI, a village object or a battle object. Each Set
 * method clears the previous target, picks which outline graphic is shown and fills
 * m_highlightArea in reference screen units. It then runs one of two placement routines, which
 * write anchoredPosition and sizeDelta on the active graphic. For a UI target that has not
 * finished opening, placement waits for its open event, and Update re-places the outline whenever
 * that UI moves or resizes.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class ScenarioLineBoxUI : BaseUI
    {
        public enum LineType
        {
            Rect,
            Circle,
        }

        [SerializeField]
        private RectTransform m_boxRectTransform = null;
        [SerializeField]
        private RectTransform m_circleRectTransform = null;

        /// <summary>
        /// Target area in reference screen units; every Set method overwrites its position and
        /// size, so a serialized value lasts only until the first call.
        /// </summary>
        [SerializeField]
        private Rect m_highlightArea;
        /// <summary>
        /// Last computed position and size in the parent's coordinates, as written to the outline
        /// graphic.
        /// </summary>
        private Rect m_calculatedHighlightRect;

        private LineType m_lineType = LineType.Rect;
        public LineType Type { get { return m_lineType; } private set { m_lineType = value; } }

        /// <summary>
        /// Resolves the graphic to move from the current Type, so SetLineType must run before any
        /// placement or the new size lands on the hidden outline.
        /// </summary>
        private RectTransform TargetRectTransform
        {
            get
            {
                if (Type == LineType.Circle)
                    return m_circleRectTransform;

                return m_boxRectTransform;
            }
        }

        /// <summary>
        /// Enlargement factors applied to the measured width and height for each target kind;
        /// SetBox applies none.
        /// </summary>
        private const float UiHighlightSizeScaleX = 1.1f;
        private const float UiHighlightSizeScaleY = 1.3f;

        private const float BuildingHighlightSizeScaleX = 1.4f;
        private const float BuildingHighlightSizeScaleY = 1.0f;

        private const float BattleObjectHighlightSizeScaleX = 3.0f;
        private const float BattleObjectHighlightSizeScaleY = 1.7f;

        /// <summary>
        /// ScreenPos and Size of the UI target cached at its last placement, compared in Update to
        /// detect movement.
        /// </summary>
        ScenarioControlUI m_targetControlUI = null;
        Vector2 m_targetUiScreenPos;
        Vector2 m_targetUiSize;

        VillageObjectComponent m_targetVillageObject = null;
        BattleObjectComponent m_targetBattleObject = null;

        /// <summary>
        /// Places the outline from a rect given directly in 1280x720 reference units, without
        /// enlargement.
        /// </summary>
        public void SetBox(Rect rect, LineType type = LineType.Rect)
        {
            ClearData();
            SetLineType(type);
            m_highlightArea = rect;
            RefreshBoxWithArea();
        }

        /// <summary>
        /// If the target is still opening, a one-shot handler places the outline once its open
        /// event fires.
        /// </summary>
        public void SetUiBox(ScenarioControlUI targetControlUI, LineType type = LineType.Rect)
        {
            ClearData();
            SetLineType(type);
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

        public void SetVillageObjectBox(VillageObjectComponent targetVillageObject, LineType type = LineType.Rect)
        {
            ClearData();
            SetLineType(type);
            m_targetVillageObject = targetVillageObject;
            // Projects the collider's center and both bounds corners through the main camera and
            // converts them to reference screen points; the outline size is the absolute distance
            // between the projected corners. Example: corners at (100,200) and (300,260) give 200
            // by 60, which the building factors turn into 280 by 60.
            Collider col = m_targetVillageObject.gameObject.GetComponent<Collider>();
            Vector3 screenPos = Camera.main.WorldToScreenPoint(col.bounds.center);
            m_highlightArea.position = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            screenPos = Camera.main.WorldToScreenPoint(col.bounds.min);
            Vector2 min = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            screenPos = Camera.main.WorldToScreenPoint(col.bounds.max);
            Vector2 max = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            m_highlightArea.width = Mathf.Abs(max.x - min.x);
            m_highlightArea.height = Mathf.Abs(max.y - min.y);
            RefreshHighlightTarget(BuildingHighlightSizeScaleX, BuildingHighlightSizeScaleY);
        }

        public void SetBattleObjectBox(BattleObjectComponent targetBattleObject, LineType type = LineType.Rect)
        {
            ClearData();
            SetLineType(type);
            m_targetBattleObject = targetBattleObject;
            // Same measurement as the village case but with the wider battle-object factors, so
            // 200 by 60 becomes 600 by 102.
            Collider col = m_targetBattleObject.gameObject.GetComponent<Collider>();
            Vector3 screenPos = Camera.main.WorldToScreenPoint(col.bounds.center);
            m_highlightArea.position = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            screenPos = Camera.main.WorldToScreenPoint(col.bounds.min);
            Vector2 min = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            screenPos = Camera.main.WorldToScreenPoint(col.bounds.max);
            Vector2 max = UIManager.Instance.ConvertToReferenceScreenPoint(screenPos.x, screenPos.y);
            m_highlightArea.width = Mathf.Abs(max.x - min.x);
            m_highlightArea.height = Mathf.Abs(max.y - min.y);
            RefreshHighlightTarget(BattleObjectHighlightSizeScaleX, BattleObjectHighlightSizeScaleY);
        }

        /// <summary>
        /// Unsubscribes from the previous UI target so its later open event cannot re-place this
        /// outline; m_highlightArea is left alone because every caller rewrites it.
        /// </summary>
        private void ClearData()
        {
            if (m_targetControlUI != null)
                m_targetControlUI.OnActionTargetCompleteOpen -= OnEventTargetUiCompleteOpen;
            m_targetControlUI = null;
            m_targetVillageObject = null;
            m_targetBattleObject = null;
        }

        /// <summary>
        /// Exactly one of the two graphics stays active, matching Type.
        /// </summary>
        private void SetLineType(LineType type)
        {
            Type = type;
            m_boxRectTransform.gameObject.SetActive(Type == LineType.Rect);
            m_circleRectTransform.gameObject.SetActive(Type == LineType.Circle);
        }

        /// <summary>
        /// Maps a reference position into the parent's center-origin space: each coordinate is
        /// divided by 1280 or 720, clamped to 0..1, interpolated across the parent's size, and y is
        /// negated. Example: with a 1280x720 parent, (640,0) becomes (0,360), and an x of 2000
        /// clamps to the right edge at 640.
        /// </summary>
        private void RefreshBoxWithArea()
        {
            // Without a RectTransform parent there is no rect to map into, so it logs and leaves
            // the outline where it was.
            RectTransform parentRectTransform = transform.parent as RectTransform;
            if (parentRectTransform == null)
            {
                DalnoTix.LogError("parent is not RectTransform.");
                return;
            }

            Rect parentRectTransformRect = parentRectTransform.rect;

            float halfBaseScreenWidth = parentRectTransformRect.width * 0.5f;
            float halfBaseScreenHeight = parentRectTransformRect.height * 0.5f;
            m_calculatedHighlightRect.x = Mathf.Lerp(-halfBaseScreenWidth, halfBaseScreenWidth, Mathf.Clamp01(m_highlightArea.x / 1280f));
            m_calculatedHighlightRect.y = Mathf.Lerp(-halfBaseScreenHeight, halfBaseScreenHeight, Mathf.Clamp01(m_highlightArea.y / 720f)) * -1.0f;
            m_calculatedHighlightRect.width = m_highlightArea.width;
            m_calculatedHighlightRect.height = m_highlightArea.height;

            TargetRectTransform.anchoredPosition = m_calculatedHighlightRect.position;
            TargetRectTransform.sizeDelta = m_calculatedHighlightRect.size;
        }

        private void RefreshHighlightTarget(float highlightSizeScaleX, float highlightSizeScaleY)
        {
            RectTransform parentRectTransform = transform.parent as RectTransform;
            if (parentRectTransform == null)
            {
                DalnoTix.LogError("parent is not RectTransform.");
                return;
            }

            Rect parentRectTransformRect = parentRectTransform.rect;

            // Size is scaled, and the position is shifted so the parent's center becomes the
            // origin, with no clamping or y flip. Example: a 1280x720 parent and an area at
            // (640,360) sized 100x50 with the UI factors give position (0,0) and size 110 by 65.
            float highlightWidth = m_highlightArea.width * highlightSizeScaleX;
            float highlightHeight = m_highlightArea.height * highlightSizeScaleY;

            m_calculatedHighlightRect.x = m_highlightArea.x;
            m_calculatedHighlightRect.x -= parentRectTransformRect.width * 0.5f;
            m_calculatedHighlightRect.y = m_highlightArea.y;
            m_calculatedHighlightRect.y -= parentRectTransformRect.height * 0.5f;
            m_calculatedHighlightRect.width = highlightWidth;
            m_calculatedHighlightRect.height = highlightHeight;

            TargetRectTransform.anchoredPosition = m_calculatedHighlightRect.position;
            TargetRectTransform.sizeDelta = m_calculatedHighlightRect.size;
        }

        /// <summary>
        /// Removes itself first so it runs only once; the this == null test uses Unity's
        /// destroyed-object comparison, so a destroyed outline does not touch its graphics.
        /// </summary>
        private void OnEventTargetUiCompleteOpen()
        {
            m_targetControlUI.OnActionTargetCompleteOpen -= OnEventTargetUiCompleteOpen;
            if (this == null)
                return;
            RefreshHighlightTargetUI();
        }

        /// <summary>
        /// Caches the target's raw ScreenPos and Size before converting, so Update compares against
        /// unconverted values.
        /// </summary>
        private void RefreshHighlightTargetUI()
        {
            m_targetUiScreenPos = m_targetControlUI.ScreenPos;
            m_targetUiSize = m_targetControlUI.Size;
            m_highlightArea.position = UIManager.Instance.ConvertToReferenceScreenPoint(m_targetUiScreenPos.x, m_targetUiScreenPos.y);
            m_highlightArea.size = m_targetUiSize;
            RefreshHighlightTarget(UiHighlightSizeScaleX, UiHighlightSizeScaleY);
        }

        /// <summary>
        /// Polls the UI target every frame and re-places the outline only when its position or size
        /// differs from the cached values; village and battle targets are placed once.
        /// </summary>
        protected void Update()
        {
            if (m_targetControlUI != null)
            {
                if (m_targetUiScreenPos != m_targetControlUI.ScreenPos || m_targetUiSize != m_targetControlUI.Size)
                {
                    RefreshHighlightTargetUI();
                }
            }
        }
    }
}
