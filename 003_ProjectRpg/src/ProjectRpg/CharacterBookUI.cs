/*
 * Runs the character book popup: five element toggles pick an element, and the collected character
 * IDs for that element are requested and cached per element. Choosing an element shows its cached
 * list at once; if nothing is cached and no request for it is pending, a collection request is
 * queued. Each reply is paired with the oldest pending element and merged into the cache, and then
 * the list and the counts are redrawn. Closing clears both the cache and the pending queue, so the
 * next open requests everything again.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CharacterBookUI : PopupBaseUI
    {
        /// <summary>
        /// Groups the five element toggles for the inspector; only ToggleFire is read in this
        /// class.
        /// </summary>
        [Serializable]
        public class CharacterBookToggle
        {
            public Toggle ToggleFire;
            public Toggle ToggleWater;
            public Toggle ToggleWind;
            public Toggle ToggleLight;
            public Toggle ToggleDark;
        }

        [SerializeField]
        private CharacterBookCustomListUI m_bookCustomListUI;

        [SerializeField]
        private CharacterBookToggle m_Toggles;

        [SerializeField]
        private Image m_elementalIcon;

        [SerializeField]
        private Text m_elementalCharCount;

        [SerializeField]
        private Text m_totalCount;

        private ElementalType m_selectElementalType;
        /// <summary>
        /// Collected character IDs per element; an element becomes a key only when a successful
        /// reply is filed under it.
        /// </summary>
        private readonly Dictionary<ElementalType, List<int>> m_collectedDictionary = new Dictionary<ElementalType, List<int>>();
        /// <summary>
        /// Elements whose collection request is still awaiting a reply, in the order they were sent.
        /// </summary>
        private readonly Queue<ElementalType> m_pendingElementalTypes = new Queue<ElementalType>();

        /// <summary>
        /// ToggleFire is forced off here and turned on in OnCompleteOpenUI. That false-to-true
        /// change raises the toggle's value-changed event, and with the selection still None, Fire
        /// is selected once the open completes.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            m_bookCustomListUI.Initialize();
            m_selectElementalType = ElementalType.None;
            m_Toggles.ToggleFire.isOn = false;
        }

        /// <summary>
        /// Reactivating the popup refreshes the scroll list.
        /// </summary>
        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);

            if (isActive)
            {
                m_bookCustomListUI.RefreshScrollList();
            }
        }

        protected override void OnCompleteOpenUI()
        {
            base.OnCompleteOpenUI();

            m_Toggles.ToggleFire.isOn = true;
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            m_bookCustomListUI.CloseUI();
            m_collectedDictionary.Clear();
            m_pendingElementalTypes.Clear();
        }

        protected override void OnChainActions()
        {
            base.OnChainActions();

            Singleton<GameRequest>.Instance.OnResCharacterCollection += OnResCharacterCollection;
        }

        protected override void OnUnchainActions()
        {
            base.OnUnchainActions();
            // Unsubscribing is skipped while the application quits, so the singleton's Instance is
            // not touched during shutdown.
            if (!Singleton<GameRequest>.IsApplicationIsQuitting)
                Singleton<GameRequest>.Instance.OnResCharacterCollection -= OnResCharacterCollection;
        }

        protected override void OnEventBackButton()
        {
            DestroyUI();
        }

        /// <summary>
        /// Responses are filed under the element that was requested, taken in the order the
        /// requests were sent.
        /// </summary>
        private void OnResCharacterCollection(PkResCharacterCollection pkResCharacterCollection)
        {
            // The oldest pending element is dequeued even when the result fails, so a failed reply
            // still frees its place in the queue. With an empty queue, the reply is filed under
            // the selected element. Example: Fire and then Water are requested, and the first
            // reply goes to Fire and the second to Water.
            var elementalType = m_pendingElementalTypes.Count > 0 ? m_pendingElementalTypes.Dequeue() : m_selectElementalType;

            // Only a successful result changes the cache; the total count and the list are redrawn
            // either way.
            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterCollection.Result, typeof(PkResCharacterCollection).ToString()))
            {
                var charIdList = pkResCharacterCollection.CharacterIdList;

                // 이미 요청한 리스트가 존재할 경우 신규 리스트만 이어붙인다.
                if (m_collectedDictionary.ContainsKey(elementalType))
                {
                    var savedList = m_collectedDictionary[elementalType];
                    // Example: a saved list of [1,2] and a reply of [1,2,5,7] appends 5 and 7. A
                    // reply no longer than the saved list changes nothing.
                    if (charIdList != null && charIdList.Count > savedList.Count)
                    {
                        for (var i = savedList.Count; i < charIdList.Count; i++)
                        {
                            savedList.Add(charIdList[i]);
                        }
                    }
                }
                else
                {
                    // A first reply keeps only IDs whose character data exists and is collectible.
                    // The entry is added even when the ID list is null, so the element counts as
                    // loaded with zero characters.
                    m_collectedDictionary.Add(elementalType, new List<int>());
                    if (charIdList != null)
                    {
                        foreach (var charID in charIdList)
                        {
                            var chrData = Singleton<GameData>.Instance.GetCharacterData((ChrID)charID);
                            if (chrData == null || !chrData.IsCollectible)
                                continue;
                            m_collectedDictionary[elementalType].Add(charID);
                        }
                    }
                }
            }

            // TotalCount comes from the reply and the denominator from GameData; neither depends
            // on the element.
            m_totalCount.text = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroBookHeroCount), pkResCharacterCollection.TotalCount, Singleton<GameData>.Instance.TotalPlayableCharCount);
            // The redraw uses the selected element, not the one just filed, so a reply for another
            // element fills the cache without changing what is shown.
            SetCharacterCollectionList();
        }

        /// <summary>
        /// Ignored while the popup is preloading and for the element already selected. The
        /// selection changes at once, before any data arrives.
        /// </summary>
        private void SelectElementalType(ElementalType elementalType)
        {
            if (m_isPreloadUI)
                return;

            if (m_selectElementalType == elementalType)
                return;

            m_selectElementalType = elementalType;

            if (m_collectedDictionary.ContainsKey(m_selectElementalType))
            {
                SetCharacterCollectionList();
            }
            else if (!m_pendingElementalTypes.Contains(m_selectElementalType))
            {
                var reqData = new PkReqCharacterCollection
                {
                    ElementalType = (int)elementalType
                };

                // Queued, so a request made while another is out is sent after it, in order.
                m_pendingElementalTypes.Enqueue(elementalType);
                Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetCharacterCollection, reqData);
            }
        }

        /// <summary>
        /// The icon is swapped before the cache check, so an element still waiting for its reply
        /// shows its own icon while the count text and the list keep the previous element's
        /// content.
        /// </summary>
        private void SetCharacterCollectionList()
        {
            var elementalIcon = GameData.GetElementalIcon(m_selectElementalType);

            if (elementalIcon != null)
            {
                m_elementalIcon.sprite = elementalIcon;
            }

            if (!m_collectedDictionary.ContainsKey(m_selectElementalType))
                return;

            var list = m_collectedDictionary[m_selectElementalType];
            var charDatas = Singleton<GameData>.Instance.GetCharacterDatasbyElementalType(m_selectElementalType);

            if (list == null || charDatas == null)
                return;

            // The text reads like "name (3/12)": the name from GetElementalTypeString, then the
            // cached collected count over all of that element's characters in GameData.
            m_elementalCharCount.text = string.Format("{0} ({1}/{2})", Singleton<GameData>.Instance.GetElementalTypeString(m_selectElementalType), list.Count, charDatas.Count);
            m_bookCustomListUI.SetUp(m_selectElementalType, list);
        }

        #region EVENTMEHOD

        /// <summary>
        /// Each handler reacts only to its toggle turning on, so the off event from the previously
        /// selected toggle is ignored.
        /// </summary>
        public void OnToggleFireChanged(bool isOn)
        {
            if (isOn)
                SelectElementalType(ElementalType.Fire);
        }

        public void OnToggleWaterChanged(bool isOn)
        {
            if (isOn)
                SelectElementalType(ElementalType.Water);
        }

        public void OnToggleWindChanged(bool isOn)
        {
            if (isOn)
                SelectElementalType(ElementalType.Wind);
        }

        public void OnToggleLightChanged(bool isOn)
        {
            if (isOn)
                SelectElementalType(ElementalType.Light);
        }

        public void OnToggleDarkChanged(bool isOn)
        {
            if (isOn)
                SelectElementalType(ElementalType.Dark);
        }

        #endregion
    }
}
