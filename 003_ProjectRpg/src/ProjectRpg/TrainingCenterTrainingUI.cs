// file: TrainingCenterTarningUI.cs
using UnityEngine;
using System.Collections.Generic;

namespace ProjectRpg
{
    public class TrainingCenterTrainingUI : BaseUI
    {
        [SerializeField] private TrainingCenterHeroSlotUI[] m_centerHeroSlotUIs;
        [SerializeField] private TrainingCenterCustomList m_centerCustomList;
        /// <summary>
        /// Makes OpenUI fill the slots and the character list only once per Initialize. Showing the
        /// panel again later goes through SetActive, which refreshes instead.
        /// </summary>
        private bool m_isOpenUI;
        /// <summary>
        /// Holds the UID of each slot up to the first locked slot, in array order, and is passed to
        /// TrainingCenterManager as temporary character ids.
        /// </summary>
        private List<long> m_trainingList = new List<long>();

        public override void Initialize()
        {
            base.Initialize();

            // The index given to each slot matches the array position that GetTraningSlotUI(int)
            // looks up for OnSelectTrainingSlot.
            for (int i = 0; i < m_centerHeroSlotUIs.Length; ++i)
            {
                m_centerHeroSlotUIs[i].SetSlotIdx(i);
            }
            m_centerCustomList.Initialize();

            m_isOpenUI = false;
        }

        public void OpenUI()
        {
            if (m_isOpenUI == false)
            {
                // Slots are filled from manager data before the id list is rebuilt from them, so
                // the temporary ids reflect the slot contents.
                RefreshTrainingSlotUIs();
                RefreshTrainigList();

                TrainingCenterManager.Instance.RefreshTempTrainingCharIds(m_trainingList);
                // The list shows the inventory characters and reports a pick through
                // OnSelectCharListSlot.
                m_centerCustomList.OpenUI(GameCharacterManager.Instance.GetInventoryCharacterInfos(), OnSelectCharListSlot);
                m_isOpenUI = true;
            }         
        }

        // 훈련슬롯의 정보 세팅
        public void OnRefreshTrainingSlotInfos(Protocol.PacketResultCode result)
        {
            // Results other than Success are ignored. On success, the slots are rebuilt from
            // manager data and the list's exp display is refreshed before the confirmation dialog
            // opens.
            if (result == Protocol.PacketResultCode.Success)
            {
                RefreshTrainingSlotUIs();
                m_centerCustomList.RefreshTrainingSlotExpAll();
                UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupTrainingSchoolConfirm));
            }
        }

        public void OnRecvTrainingExp(Protocol.PacketResultCode resut, long uid)
        {
            if (resut == Protocol.PacketResultCode.Success)
            {
                // Only the slot holding this uid is redrawn. A uid of 0, or one found in no slot,
                // ends the update here.
                var trainingSlotUI = GetTraningSlotUI(uid);
                if (trainingSlotUI == null)
                    return;

                var slotInfo = TrainingCenterManager.Instance.GetTrainingSlotInfo(uid);
                var charInfo = GameCharacterManager.Instance.GetCharacterInfo(slotInfo.UID);
                trainingSlotUI.SetUI(charInfo, slotInfo, OnSelectTrainingSlot, true);

                m_centerCustomList.RefreshTrainingSlotExp(uid);
            }
        }

        public void OnUpdateTrainingChar(long uid)
        {
            m_centerCustomList.RefreshTrainingSlotExp(uid);
        }

        public override void SetActive(bool isActive)
        {
            base.SetActive(isActive);

            // Refreshes only after OpenUI has run, so switching back to this tab re-reads the slot
            // data without rebuilding the list.
            if (m_isOpenUI && isActive)
            {
                RefreshTrainingSlotUIs();
                m_centerCustomList.RefreshScrollList();
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            foreach (var slot in m_centerHeroSlotUIs)
            {
                slot.CloseUI();
            }
            m_centerCustomList.CloseUI();
        }

        // 수련관 슬롯의 모든 정보 갱신
        private void RefreshTrainingSlotUIs()
        {
            // Loops over the UI slots, not the manager's data. An index the manager returns no
            // info for shows as locked.
            for (int i = 0; i < m_centerHeroSlotUIs.Length; ++i)
            {   // 순환 슬롯이 이 구조에선 필요가 없기때문에 for(int i = 0; i < trainingInfo.Count; ++i) 로 하지 않아도됨
                var trainingInfo = TrainingCenterManager.Instance.GetTrainingSlotInfo(i);
                var centerSlot = m_centerHeroSlotUIs[i];

                if (trainingInfo == null)
                {   // 훈련정보가 없다면 slot을 잠금
                    centerSlot.SetLock();
                }
                else
                {   // 수련관 슬롯의 정보에 따른 UI 셋팅
                    var charInfo = GameCharacterManager.Instance.GetCharacterInfo(trainingInfo.UID);
                    centerSlot.SetUI(charInfo, trainingInfo, OnSelectTrainingSlot);
                    // SetUI runs first and SetEmpty then clears it. An unlocked slot whose UID has
                    // no character info therefore shows as empty but not locked.
                    if (charInfo == null)
                    {   // 캐릭터의 정보가 없다면 slot을 빈채로 유지
                        centerSlot.SetEmpty();
                    }
                }
            }
        }

        // slotNum으로 수련소 슬롯ui 가져오기
        private TrainingCenterHeroSlotUI GetTraningSlotUI(int slotNum)
        {
            // An index at or past the array length gives null. With three slots, for example,
            // index 3 returns null.
            if (slotNum >= m_centerHeroSlotUIs.Length)
            {
                return null;
            }
            return m_centerHeroSlotUIs[slotNum];
        }

        // uid로 수련소 슬롯ui 가져오기
        private TrainingCenterHeroSlotUI GetTraningSlotUI(long uid)
        {
            // A UID of 0 is treated as no character and never matched.
            if (uid == 0)
                return null;

            foreach(var slot in m_centerHeroSlotUIs)
            {
                if (slot.UID == uid)
                    return slot;
            }
            return null;
        }

        // 빈 수련소 슬롯ui 가져오기
        private TrainingCenterHeroSlotUI GetEmptyTraningSlotUI()
        {
            // Returns the first empty slot in array order, so added characters fill the earliest
            // free slot.
            foreach (var slot in m_centerHeroSlotUIs)
            {
                if (slot.isEmpty)
                    return slot;
            }
            return null;
        } 

        /// <summary>
        /// Selecting a slot with a nonzero UID either claims exp, when the character is at max
        /// level, or removes the character. A slot with UID 0 does nothing.
        /// </summary>
        private void OnSelectTrainingSlot(int slotNum)
        {
            var trainingSlotUI = GetTraningSlotUI(slotNum);
            // 슬롯에 캐릭터가 존재 할 때 작동
            if (trainingSlotUI != null && trainingSlotUI.UID != 0)
            {
                if (trainingSlotUI.isMaxLv == true)
                { // 최대 레벨에선 경험치 받기 요청
                    TrainingCenterManager.Instance.ReqRecvTrainingExp(trainingSlotUI.UID);
                }
                else
                {
                    // Removal is local: the list entry is told the character left, the slot is
                    // cleared, and the temporary id list is rebuilt. The training request is sent
                    // from OnClickTraining.
                    m_centerCustomList.OnRefreshTrainingSlotInfo(trainingSlotUI.UID, false);
                    trainingSlotUI.SetEmpty();
                    RefreshTrainigList();
                }             
            }
        }

        private void OnSelectCharListSlot(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
                return;

            // Picking a character already in a slot removes it. Otherwise it goes into the first
            // empty slot, or a "full" dialog opens and nothing else changes.
            bool isCreateSlot = GetTraningSlotUI(characterInfo.UID) == null;
            if (isCreateSlot)
            {   // 해당 캐릭터의 슬롯이 없다면 캐릭터를 추가
                var openSlot = GetEmptyTraningSlotUI();
                if (openSlot != null)
                {
                    openSlot.SetUI(characterInfo, null, OnSelectTrainingSlot);
                }
                else
                { // 수련할 수 있는 슬롯이 없다고 경고창
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupTrainingSchoolFull));
                    return;
                }
            }
            else
            {   //해당 캐릭터의 슬롯이 있다면 슬롯을 지움
                var trainingSlotUI = GetTraningSlotUI(characterInfo.UID);
                if (trainingSlotUI != null)
                {
                    trainingSlotUI.SetEmpty();
                }
                else
                {
                    return;
                }
            }

            // isCreateSlot tells the list whether the character was added (true) or removed
            // (false).
            m_centerCustomList.OnRefreshTrainingSlotInfo(characterInfo.UID, isCreateSlot);
            RefreshTrainigList();
        }

        private void RefreshTrainigList()
        {
            m_trainingList.Clear();
            foreach (var centerSlot in m_centerHeroSlotUIs)
            {
                // Stops at the first locked slot, so unlocked slots are expected to come before
                // locked ones. For example, [A, empty, locked, empty] yields two entries: A's UID
                // and the empty slot's UID.
                if (centerSlot.isLock)
                {
                    break;
                }
                m_trainingList.Add(centerSlot.UID);
            }

            // temp에 저장
            TrainingCenterManager.Instance.RefreshTempTrainingCharIds(m_trainingList);
        }

        public void OnClickTraining()
        {
            // Rebuilds the ids from the current slots just before sending, so the request matches
            // what is on screen.
            RefreshTrainigList();
            TrainingCenterManager.Instance.ReqTrainingCharacter(m_trainingList);
        }
    }
}
