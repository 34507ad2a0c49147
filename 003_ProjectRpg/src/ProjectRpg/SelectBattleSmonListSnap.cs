/*
 * Vertical snapping list of Smon for the battle deck. RefreshSmonList rebuilds one item per Smon,
 * or for arena attack decks shows only a guide text. It measures the snap step once, then selects
 * the deck's Smon by snapping to its row. A drag records the content position when it starts; on
 * release the content snaps to a row chosen from the drag distance. SelectSlot clicks that row's
 * item so the selection callback fires, then sets the up and down marks and their tweens for the
 * list ends. While m_isEmpty is true, drag input is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameLogic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// スモンリストスナップ
    /// </summary>
    public class SelectBattleSmonListSnap : ScrollListBoxUI<SummonedCreatureID, SelectBattleSmonListItemUI>,
                                            IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [SerializeField] private Text m_smonDesc;                           // スモンいない時の説明
        [SerializeField] private GameObject m_downSnapMark;                 // ↓ボタン
        [SerializeField] private GameObject m_upSnapMark;                   // ↑ボタン
        private DOTweenAnimation[] m_downSnapMarkTweens;                    // ↓ボタンTween
        private DOTweenAnimation[] m_upSnapMarkTweens;                      // ↑ボタンTween

        public event Action<SummonedCreatureID> OnActionSmonSelect;       // スモン選択コールバック
        /// <summary>
        /// Starts true and turns false once any item is added; it gates drag handling and the empty
        /// guide text.
        /// </summary>
        private bool m_isEmpty = true;       // スモンいない時
        /// <summary>
        /// Starts as the deck's Smon; None means unset and may become MountainSpirits in
        /// RefreshSelectSmon.
        /// </summary>
        private SummonedCreatureID m_selectSmonId;      // 選択中スモン
        private Vector2 m_dragStartAnchoredPos;
        /// <summary>
        /// Distance between row tops: the row height, or the preferred height under a
        /// force-expanding layout, plus the layout spacing.
        /// </summary>
        private float m_itemHeight; // 1スナップのサイズ.
        /// <summary>
        /// Once set, the height is never measured again, even on later refreshes.
        /// </summary>
        private bool m_bSetItemHeight; // 初回にサイズを保持するためのフラグ.
        /// <summary>
        /// Row currently snapped to, reused when a drag is too short to count.
        /// </summary>
        private int m_slotIdx;
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            
            // Tween components are cached once here; RefreshArrowBtnTweeners skips them while
            // these arrays are still null.
            m_downSnapMarkTweens = m_downSnapMark.gameObject.GetComponents<DOTweenAnimation>();
            m_upSnapMarkTweens = m_upSnapMark.gameObject.GetComponents<DOTweenAnimation>();
        }

        /// <summary>
        /// スモンリストリフレッシュ
        /// </summary>
        public void RefreshSmonList(CharacterDeckInfo deckInfo, Action<SummonedCreatureID> onEventSmonSelect)
        {
            // A null deck counts as having no Smon selected.
            m_selectSmonId = deckInfo == null ? SummonedCreatureID.None : (SummonedCreatureID)deckInfo.SmonId;
            OnActionSmonSelect = onEventSmonSelect;

            // The old items are removed and both marks hidden before the rebuild; each added item
            // clears the empty flag again.
            ClearListItems();
            DisableUpDownBtn();
            m_isEmpty = true;

            var isArenaDeck = deckInfo == null ? false : deckInfo.Type == DeckType.ArenaAttack;
            // Arena attack decks list no Smon, only the arena guide text, and return before any
            // selection is reported.
            if (isArenaDeck) {
                m_smonDesc.text = Singleton<GameData>.Instance.GetString(StringID.UiArenaReadyGuardianEmpty);
                m_smonDesc.gameObject.SetActive(true);
                return;
            }

            m_smonDesc.text = Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyGuardianEmpty);

            IEnumerable<SummonedCreatureInfo> smonInfos = Singleton<SummonedCreatureManager>.Instance.GetSummonedCreatureInfos();
            if (smonInfos != null) {
                foreach (SummonedCreatureInfo smonInfo in smonInfos) {
                    SelectBattleSmonListItemUI item = AddListItem(smonInfo.SummonedCreatureID, m_listRoot);
                    // Each item's click goes through OnEventSmonSelect, which forwards to whatever
                    // deck callback is current.
                    item.OnActionClickItem += OnEventSmonSelect;
                    item.SetSmonInfo(smonInfo);
                    m_isEmpty = false;
                }
            }

            // The scroll returns to the top and inertia stops before snapping, so the snap math
            // starts from y = 0.
            m_scrollRect.content.anchoredPosition = Vector2.zero;
            m_scrollRect.StopMovement();
            RefreshSnap();
            RefreshSelectSmon();

            // サーバンのセットが表示アイコンを変更するのに依存するため、最後に計算する.
            m_smonDesc.gameObject.SetActive(m_isEmpty);
        }

        /// <summary>
        /// 選択中のスモンの情報を再確認し、Snapする.
        /// </summary>
        private void RefreshSelectSmon()
        {
            // デッキ情報が未設定の場合は山の民を選択する.
            if (m_selectSmonId == SummonedCreatureID.None &&
                Singleton<SummonedCreatureManager>.Instance.HaveSmon) {
                // Applied only when the player has any Smon. The loop below snaps to it if a row
                // has that ID; otherwise no row is selected.
                m_selectSmonId = SummonedCreatureID.MountainSpirits;
            }

            if (m_selectSmonId == SummonedCreatureID.None) {
                // With nothing to pick, None is still reported so the owner learns the deck has no
                // Smon.
                OnEventSmonSelect(m_selectSmonId);
            } else {
                for (int index = 0; index < m_itemList.Count; index++) {
                    if (m_itemList[index].SummonedCreatureID == m_selectSmonId) {
                        // Snapping also clicks the row's item, which reports the selection through
                        // the callback.
                        SelectSlot(index);
                        break;
                    }
                }
            }
        }

        private void OnEventSmonSelect(SummonedCreatureID smonId)
        {
            if (OnActionSmonSelect != null) {
                OnActionSmonSelect(smonId);
            }
        }

        /// <summary>
        /// snap更新.
        /// </summary>
        private void RefreshSnap()
        {
            m_dragStartAnchoredPos = Vector2.zero;
            // Measured from the first item only, so every row is treated as having that height.
            if (m_itemList.Count > 0 && !m_bSetItemHeight) {
                SelectBattleSmonListItemUI baseItem = m_itemList[0];
                m_itemHeight = baseItem.GetComponent<RectTransform>().rect.height;
                VerticalLayoutGroup layout = m_scrollRect.content.GetComponent<VerticalLayoutGroup>();
                if (layout != null) {
                    // A force-expanding layout can stretch the rect, so the LayoutElement's
                    // preferred height is used instead when the item has one.
                    if (layout.childForceExpandHeight && baseItem.GetComponent<LayoutElement>() != null) {
                        m_itemHeight = baseItem.GetComponent<LayoutElement>().preferredHeight;
                    }
                    m_itemHeight += layout.spacing;
                }
                m_bSetItemHeight = true;
            }
        }

        /// <summary>
        /// ドラッグした距離からどのスロットにsnapするか判断する.
        /// </summary>
        /// <param name="anchoredPosY"></param>
        /// <param name="changedPosY"></param>
        /// <returns></returns>
        private int GetSlotIdx(float anchoredPosY, float changedPosY)
        {
            // Example with a step of 100: y = 250 gives ceil(2.5) = 3. A non-negative change keeps
            // 3, lowered by one if past the last index; a negative change gives 2. A y of 0
            // returns 0 at once.
            int idx = Mathf.CeilToInt(anchoredPosY / m_itemHeight);
            if (idx == 0) {
                return 0;
            }
            if (changedPosY >= 0) {
                // Only the upward-rounding branch can run past the end, so only it is lowered by
                // one.
                if (idx >= m_itemList.Count) {
                    idx--;
                }
                return idx;
            } else {
                return idx = idx - 1;
            }
        }

        /// <summary>
        /// 指定したスロットの位置にスクロールコンテンツを移動させる.
        /// </summary>
        /// <param name="slotIdx"></param>
        private void SelectSlot(int slotIdx)
        {
            // With an empty list, both marks are hidden first.
            if(m_isEmpty){
                DisableUpDownBtn();
            }
            Transform content = m_scrollRect.content.GetChild(slotIdx);
            if (content == null || content.GetComponent<SelectBattleSmonListItemUI>() == null) {
                return;
            }

            // 該当したボタンを選ぶ.
            content.GetComponent<SelectBattleSmonListItemUI>().OnClickItem();
            // ドラッグ判定終了
            Vector2 vector = m_scrollRect.content.anchoredPosition;
            // Row n sits at y = n × step; for example, row 2 with a step of 100 snaps to y = 200.
            // StopMovement then cancels the ScrollRect's inertia so the content stays there.
            vector.y = m_itemHeight * slotIdx;
            m_scrollRect.content.anchoredPosition = vector;
            m_scrollRect.StopMovement();

            // ボタンマーク表示切り替え.
            m_slotIdx = slotIdx;
            var itemCount = m_scrollRect.content.childCount;
            // The first row shows only the up mark, and only if more rows exist; the last row
            // shows only the down mark; a middle row shows both. A single row leaves both hidden.
            if (slotIdx == 0) {
                m_downSnapMark.SetActive(false);
                m_upSnapMark.SetActive(itemCount > 1); // UI側でItemのカウントは1から始まる
            }
            else if (slotIdx == m_scrollRect.content.childCount - 1) {
                m_downSnapMark.SetActive(true);
                m_upSnapMark.SetActive(false);
            }
            else {
                m_downSnapMark.SetActive(true);
                m_upSnapMark.SetActive(true);
            }

            // Runs after the marks change, because each tween follows its mark's active state.
            RefreshArrowBtnTweeners ();
        }

        /// <summary>
        /// disable up or down mark.
        /// </summary>
        private void DisableUpDownBtn()
        {
            m_downSnapMark.SetActive(false);
            m_upSnapMark.SetActive(false);

            RefreshArrowBtnTweeners ();
        }

        private void RefreshArrowBtnTweeners ()
        {
            if (m_downSnapMarkTweens != null && m_downSnapMarkTweens.Length > 0) {
                foreach (var doTweenAnimation in m_downSnapMarkTweens) {
                    SetActiveTweener (doTweenAnimation, m_downSnapMark.activeSelf);
                }
            }

            if (m_upSnapMarkTweens != null && m_upSnapMarkTweens.Length > 0){
                foreach (var doTweenAnimation in m_upSnapMarkTweens) {
                    SetActiveTweener (doTweenAnimation, m_upSnapMark.activeSelf);
                }
            }
        }

        /// <summary>
        /// A visible mark restarts its tween from the start each time; a hidden mark's tween is
        /// paused only if it is playing. A tween that is not yet created is skipped.
        /// </summary>
        private void SetActiveTweener (DOTweenAnimation doTweenAnimation, bool isActive)
        {
            if (doTweenAnimation.tween == null) {
                return;
            }

            if (isActive) {
                doTweenAnimation.tween.Restart(true);
            } else {
                if (doTweenAnimation.tween.IsPlaying()) {
                    doTweenAnimation.tween.Pause();
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if(m_isEmpty){
                return;
            }
            // Baseline for the drag distance measured in OnEndDrag.
            m_dragStartAnchoredPos = m_scrollRect.content.anchoredPosition;
        }

        /// <summary>
        /// Left empty; Unity's event system sends begin-drag and end-drag only to objects that also
        /// handle drag.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if(m_isEmpty){
                return;
            }
            Vector2 currentAnchoredPosition = m_scrollRect.content.anchoredPosition;
            float changedPosY = currentAnchoredPosition.y - m_dragStartAnchoredPos.y;
            int slotIdx = 0;
            // snap.
            if (Mathf.Abs(changedPosY) < 10f) {
                slotIdx = m_slotIdx;
            }
            else {
                slotIdx = GetSlotIdx(currentAnchoredPosition.y, changedPosY);
            }
            SelectSlot(slotIdx);
        }
    }
}
