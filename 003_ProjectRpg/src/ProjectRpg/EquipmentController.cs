using Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLogic;


namespace ProjectRpg
{
    /// <summary>
    /// <para> 장비관리자클래스(Controller)입니다.</para>
    /// </summary>
    public class EquipmentController : Singleton<EquipmentController>
    {
        /// <summary>
        /// A sale that includes an item whose Rank is at or above this value asks for a second
        /// confirmation before the request is sent.
        /// </summary>
        public const int SellWarningRank = 5;
        /// <summary>
        /// Same as SellWarningRank, but for the strengthen level. Either threshold alone is enough
        /// to mark an item as good (see IsGoodEquipment).
        /// </summary>
        public const int SellWarningstrengthenLevel = 9;

        private readonly EquipmentStorage m_equipmentStorage  = new EquipmentStorage();        // 장비 저장소
        private readonly EquipmentNewChecker m_equipmentNewChecker = new EquipmentNewChecker(); // 신규장비검사기

        /// <summary>
        /// Set only after GameRequest accepts a request, and cleared at the start of every response
        /// handler. Only the sell paths check it; equip, unequip and enhance requests are sent even
        /// while a response is pending.
        /// </summary>
        public bool IsWaitResponse { get; private set; }    // 응답을 기다리고 있는지 여부

        public IEnumerable<EquipmentInfo> EquipmentInfoEnumerable { get { return m_equipmentStorage.EquipmentInfoEnumerable; } }   // 장비정보 열거자

        public int MaxStorageSize { get { return m_equipmentStorage.MaxStorageSize; } }      // 장비 최대 저장갯수
        public int UnequippedCount { get { return m_equipmentStorage.UnequippedCount; } }    // 장착되지않은 장비 갯수
        public bool IsFull { get { return m_equipmentStorage.IsFull; } }                     // 가득찼는지 여부

        public event Action OnActionAddEquipment;
        /// <summary>
        /// 액션 : 응답 장비장착
        /// </summary>
        public event Action<PacketResultCode, long, long, long> OnActionResultEquipItem;
        /// <summary>
        /// 액션 : 응답 장비해제
        /// </summary>
        public event Action<PacketResultCode, long, long> OnActionResultUnequipItem;
        /// <summary>
        /// 액션 : 응답 장비강화
        /// </summary>
        public event Action<PkResEnchantEquipment, bool> OnActionResultEquipmentStrengthen;
        /// <summary>
        /// 액션 : 응답 장비강화 다중요청
        /// </summary>
        public event Action<PacketResultCode, List<PkResEnchantEquipment>, long, bool> OnActionResultEquipmentStrengthenMulti;
        /// <summary>
        /// 액션 : 응답 장비분해 다중요청
        /// </summary>
        public event Action<PacketResultCode, List<long>> OnActionResultEquipmentSell;

        
        /// <summary>
        /// 초기화
        /// </summary>
        public void Initialize(IEnumerable<PkEquipItemInfo> equipItemInfos)
        {
            // The storage is loaded first, and then the new-item marks are cleared, so a fresh
            // initialize never carries NEW flags left over from an earlier session.
            m_equipmentStorage.Initialize(equipItemInfos);
            ClearNewEquipCheckSet();
        }

        /// <summary>
        /// 장비정보목록을 추가합니다.
        /// </summary>
        public void AddEquipmentInfos(IEnumerable<PkEquipItemInfo> equipItemInfos, bool isReward = false)
        {
            m_equipmentStorage.AddEquipmentInfos(equipItemInfos);
            // Only rewarded items are marked as new. Items added for other reasons go into storage
            // without a NEW flag.
            if (isReward) { m_equipmentNewChecker.AddNewEquipmentInfos(equipItemInfos); }
            
            // Subscribers are notified after both the storage and the new-item marks are updated,
            // so a handler that reads either one sees the added items.
            if (null != OnActionAddEquipment)
            {
                OnActionAddEquipment();
            }
        }

        /// <summary>
        /// 신규장비검사기 체크셋을 지운다.
        /// </summary>
        public void ClearNewEquipCheckSet()
        {
            m_equipmentNewChecker.ClearNewEquipCheckSet();
        }

        /// <summary>
        /// 장비의 신규체크을 해제 합니다.
        /// </summary>
        /// <param name="info">장비 정보</param>
        public void ClearNewEquipCheck(EquipmentInfo info)
        {
            m_equipmentNewChecker.ClearNewEquipCheck(info);
        }

        /// <summary>
        /// 신규장비가 존재하는지 검사
        /// </summary>
        /// <returns>true : 새 장비가 존재 함 </returns>
        public bool IsExistNewEquipment()
        {
            return m_equipmentNewChecker.IsExistNewEquipment();
        }

        /// <summary>
        /// 신규장비체커 키 여부 체크
        /// </summary>
        /// <param name="uid">장비 uid</param>
        /// <returns>true : 포함 </returns>
        public bool IsNewEquipment(long uid)
        {
            return m_equipmentNewChecker.IsNewEquipment(uid);
        }

        /// <summary>
        /// 특정 장비 타입에 신규장비가 존재하는지 검사
        /// </summary>
        /// <param name="equipType">체크하고자 하는 장비 타입</param>
        /// <returns>true : 새 장비가 존재 함 </returns>
        public bool IsExistNewEquipment(EquipType equipType)
        {
            return m_equipmentNewChecker.IsExistNewEquipment(equipType);
        }

        /// <summary>
        /// 특정 장비세트에 신규장비가 존재하는지 검사
        /// </summary>
        /// <param name="setItemID">체크하고자 하는 장비 세트 아이디</param>
        /// <returns>true : 새 장비가 존재 함 </returns>
        public bool IsExistNewEquipment(SetItemID setItemID)
        {
            return m_equipmentNewChecker.IsExistNewEquipment(setItemID);
        }

        /// <summary>
        /// 장비 정보를 가져옵니다.
        /// </summary>
        public EquipmentInfo GetEquipmentInfo(long uid)
        {
            return m_equipmentStorage.GetEquipmentInfo(uid);
        }

        /// <summary>
        /// 특정 장비 종류던 리스트 요청
        /// </summary>
        /// <param name="equipType">특정 장비 종류</param>
        /// <returns>장비 리스트</returns>
        public List<EquipmentInfo> GetUnequippedInfoList(EquipType equipType)
        {
            return m_equipmentStorage.GetUnequippedInfoList(equipType);
        }

        /// <summary>
        /// 특정 장비 세트 아이디 리스트 요청
        /// </summary>
        /// <param name="setItemID">특정 장비 세트 아이디</param>
        /// <returns>장비 리스트</returns>
        public List<EquipmentInfo> GetUnequippedInfoList(SetItemID setItemID)
        {
            return m_equipmentStorage.GetUnequippedInfoList(setItemID);
        }

        /// <summary>
        /// 장비 장착 요청
        /// </summary>
        public bool ReqEquipItem(GameCharacterInfo characterInfo, EquipmentInfo equipmentInfo)
        {
            // characterInfo is not null-checked; a null character throws on the UID read below.
            if (null == equipmentInfo)
            {
                DalnoTix.LogError("failed req equip item : invalid equipment info.");
                return false;
            }

            PkReqEquipItem param = new PkReqEquipItem();
            param.CharacterUid = characterInfo.UID;
            param.ItemUid = equipmentInfo.UID;

            // IsWaitResponse is left unchanged when GameRequest refuses to send, so a failed send
            // never blocks later sell requests.
            if (false == Singleton<GameRequest>.Instance.EquipItem(param))
            {
                return false;
            }

            IsWaitResponse = true;
            return true;
        }

        /// <summary>
        /// 장비 해제 요청
        /// </summary>
        public void ReqUnequipItem(GameCharacterInfo characterInfo, EquipmentInfo equipmentInfo)
        {
            if (null == equipmentInfo)
            {
                DalnoTix.LogError("failed req unequip item : invalid equipment info.");
                return;
            }

            PkReqUnequipItem param = new PkReqUnequipItem();
            param.CharacterUid = characterInfo.UID;
            param.ItemUid = equipmentInfo.UID;

            if (Singleton<GameRequest>.Instance.UnequipItem(param))
            {
                IsWaitResponse = true;
            }
        }
        
        /// <summary>
        /// 장비 강화 요청
        /// </summary>
        /// <param name="equipmentUid">장비 고유ID</param>
        public bool ReqEquipmentStrengthen(long equipmentUid)
        {
            // The lookup is only a local existence check. The request itself carries only the uid,
            // and the server decides the result.
            EquipmentInfo equipmentInfo = GetEquipmentInfo(equipmentUid);
            if (null == equipmentInfo)
            {
                DalnoTix.LogError("failed req equipment strengthen : invalid equipment uid : " + equipmentUid);
                return false;
            }

            // 서버로 보낼 파라메터
            PkReqEnchantEquipment param = new PkReqEnchantEquipment();
            param.ItemUid = equipmentUid;

            if (false == Singleton<GameRequest>.Instance.EnchantEquipment(param))
            {
                return false;
            }
            
            IsWaitResponse = true;
            return true;
        }

        /// <summary>
        /// 장비 강화 다중 요청
        /// </summary>
        /// <param name="equipmentUid">장비 고유ID</param>
        /// <param name="count">요청할 강화의 개수</param>
        public bool ReqEquipmentStrengthenMulti(long equipmentUid, int count)
        {
            EquipmentInfo equipmentInfo = GetEquipmentInfo(equipmentUid);
            if (null == equipmentInfo)
            {
                DalnoTix.LogError("failed req equipment strengthen multi : invalid equipment uid : " + equipmentUid);
                return false;
            }

            // 서버로 보낼 패킷
            PkReqEnchantEquipmentMulti param = new PkReqEnchantEquipmentMulti();
            param.ItemUid = equipmentUid;
            // count is passed through unchecked. The response comes back as one
            // PkResEnchantEquipment per attempt, in ResEnchantEquipmentList.
            param.Number = count;

            if (false == Singleton<GameRequest>.Instance.EnchantEquipmentMulti(param))
            {
                return false;
            }

            IsWaitResponse = true;
            return true;
        }

        /// <summary>
        /// 장비강화를 합니다.
        /// </summary>
        public bool EquipmentStrengthen(PkResEnchantEquipment pkResEnchantEquipment, EquipmentInfo targetInfo)
        {
            if (null == targetInfo)
            {
                DalnoTix.LogError("failed equipment strengthen : equipment info is null.");
                return false;
            }

            // The uid-match check below runs only for OK results, so a failed result returns false
            // even when the uid does not match.
            if (pkResEnchantEquipment.Result != PacketResultCode.eResultCode_Ok)
            {
                //성공이 아니면 무시
                return false;
            }

            if (pkResEnchantEquipment.ItemUid != targetInfo.UID)
            {
                DalnoTix.LogError("failed equipment strengthen : invalid target info uid : ResultUid(" + pkResEnchantEquipment.ItemUid + ") != TargetUid(" + targetInfo.UID + ")");
                return false;
            }

            bool isSucceess = false;

            // 이전보다 강화된 경우
            isSucceess = targetInfo.StrengthenLevel < pkResEnchantEquipment.EnchantNum;

            
            if (isSucceess)
            {
                // 장비 강화
                targetInfo.Strengthen(pkResEnchantEquipment.EnchantNum, (AttributeType)pkResEnchantEquipment.AddedOptionAttributeType, pkResEnchantEquipment.AddedOptionPercentage);
            }

            return isSucceess;
        }

        // 좋은 장비인지 여부
        public bool IsGoodEquipment(EquipmentInfo equipmentInfo)
        {
            // Either condition alone is enough. For example, Rank 5 at strengthen level 0 is good,
            // and so is Rank 1 at level 9.
            return equipmentInfo.Rank >= SellWarningRank || equipmentInfo.StrengthenLevel >= SellWarningstrengthenLevel;
        }
        
        /// <summary>
        /// 팔기 요청한 장비고유ID 목록 을 체크하고 얻어옵니다.
        /// </summary>
        /// <param name="equipInfoList">팔려는 장비의 목록</param>
        /// <param name="isIncludedGoodEquip">좋은 장비가 포함되었는지</param>
        /// <returns>팔기 요청한 장비고유ID 목록</returns>
        public List<long> CheckAndGetSellUidList(IList<EquipmentInfo> equipInfoList, out bool isIncludedGoodEquip)
        {
            // The out flag is reset before any early return, so callers never see a stale true
            // from an earlier call.
            isIncludedGoodEquip = false;

            if (null == equipInfoList || equipInfoList.Count == 0)
            {
                return null;
            }

            List<long> sellEquipUidList = new List<long>();
            foreach (EquipmentInfo equipInfo in equipInfoList)
            {
                //장착 된 장비를 팔려는 경우는 비정상
                if (true == equipInfo.IsEquipped)
                {
                    // If any item in the list is equipped, the whole list is rejected (null), not
                    // just that item. Nothing partial is sent.
                    return null;
                }
                //비싼 장비가 포함되었는지 여부 체크
                if (true == IsGoodEquipment(equipInfo))
                {
                    isIncludedGoodEquip = true;
                }
                sellEquipUidList.Add(equipInfo.UID);
            }

            if (equipInfoList.Count == 0)
            {
                return null;
            }

            return sellEquipUidList;
        }

        /// <summary>
        /// 장비 고유ID를 통해 장비분해 요청
        /// </summary>
        /// <param name="equipmentUid">장비 고유ID</param>
        /// <param name="onOk">OK 콜백</param>
        /// <param name="onCancel">Cancel 콜백</param>
        public void ReqEquipmentSell(long equipmentUid, Action onOk = null, Action onCancel = null)
        {
            // 응답 대기중
            if (true == IsWaitResponse)
            {
                // Returning here while a sell is pending stops a second confirmation dialog from
                // being stacked on the first one.
                return;
            }

            EquipmentInfo equipInfo = GetEquipmentInfo(equipmentUid);
            if (null == equipInfo)
            {
                DalnoTix.LogError("failed req equipment sell : invalid equip uid " + equipmentUid);
                return;
            }

            // The single item is wrapped in a list so that it goes through the same equipped
            // check, price and confirmation path as a bulk sale.
            ReqEquipmentSell(new List<EquipmentInfo>() {equipInfo}, onOk, onCancel);
        }

        /// <summary>
        /// 장비정보 목록을 통해 장비분해 요청
        /// </summary>
        /// <param name="equipInfoList">분해할 장비의 장비정보 목록</param>
        /// <param name="onOk">OK 콜백</param>
        /// <param name="onCancel">Cancel 콜백</param>
        public void ReqEquipmentSell(IList<EquipmentInfo> equipInfoList, Action onOk = null, Action onCancel = null)
        {
            // 응답 대기중
            if (true == IsWaitResponse)
            {
                return;
            }

            bool isIncludedGoodEquip = false;
            List<long> sellEquipUidList = CheckAndGetSellUidList(equipInfoList, out isIncludedGoodEquip);
            if (null == sellEquipUidList || sellEquipUidList.Count == 0)
            {
                return;
            }

            // The price is summed over equipInfoList before the dialog opens. It is shown only in
            // the message and is not sent to the server.
            int price = CalcEquipmentListPrice(equipInfoList);
            // 갯수에 따라 다른 메시지
            string msg = (sellEquipUidList.Count > 1) ? GameData.Instance.GetString(StringID.UiAlertPopupEquipmentSellAll) : GameData.Instance.GetString(StringID.UiAlertPopupEquipmentSell);
            // The OK button leads to ReqSellEquipment, which can open a second warning dialog for
            // good items. The cancel button here calls only onCancel.
            UIManager.Instance.OpenSystemDialog(string.Format(msg, price),
                () => { ReqSellEquipment(sellEquipUidList, isIncludedGoodEquip, onOk, onCancel); },
                () =>
                {
                    if (null != onCancel)
                    {
                        onCancel();
                    }
                },
                UILayer.None);
        }

        /// <summary>
        /// 장비 분해 요청 전 체크 없이 바로 분해 요청합니다(퀘스트 수행용)
        /// </summary>
        /// <param name="equipmentInfo">분해할 장비의 장비정보</param>
        public void ImmediatelyReqEquipmentSell(EquipmentInfo equipmentInfo)
        {
            // Used for quest steps: no price dialog and no good-item warning. The equipped-item
            // check in CheckAndGetSellUidList still applies.
            if (true == IsWaitResponse || null == equipmentInfo)
            {
                return;
            }

            bool isIncludedGoodEquip = false;
            List<long> sellEquipUidList = CheckAndGetSellUidList(new List<EquipmentInfo>() { equipmentInfo }, out isIncludedGoodEquip);

            if (null == sellEquipUidList || sellEquipUidList.Count == 0)
            {
                return;
            }

            PkReqSellEquipment param = new PkReqSellEquipment();
            param.EquipmentUidList = sellEquipUidList;
            // Unlike the other request paths, this one does not set IsWaitResponse, and the return
            // value of SellEquipment is ignored.
            Singleton<GameRequest>.Instance.SellEquipment(param);
        }

        /// <summary>
        /// 리스트에 있는 장비들의 가격 계산
        /// </summary>
        /// <param name="equipInfoList">장비정보리스트</param>
        /// <returns>target 장비 리스트의 장비 가격합</returns>
        public int CalcEquipmentListPrice(IList<EquipmentInfo> equipInfoList)
        {
            int price = 0;
            foreach (EquipmentInfo equipInfo in equipInfoList)
            {
                // The price depends only on Data, Rank and Rarity; the strengthen level has no
                // effect. With an empty list the total is 0.
                price += CharacterAttributeCalculator.CalcEquipmentPrice(equipInfo.Data, equipInfo.Rank, equipInfo.Rarity);
            }

            return price;
        }


        // 장비 장착에 대한 응답 핸들러
        private void OnHandleResponseEquipItem(PkResEquipItem pkResEquipItem)
        {
            // The wait flag is cleared before the result is checked, so a failed response also
            // unblocks further requests.
            IsWaitResponse = false;
            DalnoTix.Log("OnHandleResponseEquipItem : " + pkResEquipItem.Result);

            if (NetEventErrorHandler.CheckPacketResult(pkResEquipItem.Result, typeof(PkResEquipItem).ToString()))
            {
                // No null check here. A CharacterUid that GameCharacterManager does not know would
                // throw before the event below fires.
                GameCharacterInfo characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(pkResEquipItem.CharacterUid);

                //교체 된 아이템 (이전에 착용한 아이템)
                if (pkResEquipItem.OldItemUid > 0)
                {
                    characterInfo.Unequip(pkResEquipItem.OldItemUid);
                    m_equipmentStorage.Remove(pkResEquipItem.OldItemUid);
                }

                // 착용
                characterInfo.Equip(pkResEquipItem.ItemUid);
            }

            // The event fires for every result code, including failures, so the UI can close its
            // waiting state either way.
            if (null != OnActionResultEquipItem)
            {
                OnActionResultEquipItem(pkResEquipItem.Result, pkResEquipItem.CharacterUid, pkResEquipItem.ItemUid, pkResEquipItem.OldItemUid);
            }
        }

        // 장비 탈착에 대한 응답 핸들러
        private void OnHandleResponseUnequipItem(PkResUnequipItem pkResUnequipItem)
        {
            IsWaitResponse = false;
            DalnoTix.Log("OnHandleResponseUnequipItem : " + pkResUnequipItem.Result);

            if (NetEventErrorHandler.CheckPacketResult(pkResUnequipItem.Result, typeof(PkResUnequipItem).ToString()))
            {
                // 갱신된 골드
                Singleton<PlayerInfo>.Instance.SetGold(pkResUnequipItem.Gold);

                GameCharacterInfo info = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(pkResUnequipItem.CharacterUid);
                info.Unequip(pkResUnequipItem.ItemUid);
            }

            if (null != OnActionResultUnequipItem)
            {
                OnActionResultUnequipItem(pkResUnequipItem.Result, pkResUnequipItem.CharacterUid, pkResUnequipItem.ItemUid);
            }
        }


        /// <summary>
        /// 장비강화 응답
        /// </summary>
        /// <param name="pkResEnchantEquipment">스트렝스닝 결과</param>
        private void OnHandleResponseEquipmentStrengthen(PkResEnchantEquipment pkResEnchantEquipment)
        {
            IsWaitResponse = false;
            bool isSuccess = false;

            // OnHandlePkResEnchantEquipment runs only after CheckPacketResult passes. Otherwise
            // isSuccess stays false, but the event still fires.
            if (NetEventErrorHandler.CheckPacketResult(pkResEnchantEquipment.Result, typeof(PkResEnchantEquipment).ToString()))
            {
                isSuccess = OnHandlePkResEnchantEquipment(pkResEnchantEquipment);
            }

            if (OnActionResultEquipmentStrengthen != null)
            {
                OnActionResultEquipmentStrengthen(pkResEnchantEquipment, isSuccess);
            }
        }

        /// <summary>
        /// 장비 강화 다중 요청에 대한 응답입니다.
        /// </summary>
        /// <param name="pkResEnchantEquipmentMulti">요청한 장비강화 다중 결과</param>
        private void OnHandleResponseEquipmentStrengthenMulti(PkResEnchantEquipmentMulti pkResEnchantEquipmentMulti)
        {
            IsWaitResponse = false;

            long equipmentUid = 0;
            bool isEnchatedEquipment = false;

            // The result check uses the type name of the single-enchant packet for this multi
            // response.
            if (NetEventErrorHandler.CheckPacketResult(pkResEnchantEquipmentMulti.Result, typeof(PkResEnchantEquipment).ToString()))
            {
                // The equipment uid sent in the event comes from the first entry only. If that
                // item is not in storage, 0 is reported. Indexing [0] requires the list to be
                // non-empty on an OK result.
                EquipmentInfo equipmentInfo = m_equipmentStorage.GetEquipmentInfo(pkResEnchantEquipmentMulti.ResEnchantEquipmentList[0].ItemUid);
                if (null != equipmentInfo)
                {
                    equipmentUid = equipmentInfo.UID;
                }
                // Entries are applied in list order, and each one raises the level only if it is
                // higher. isEnchatedEquipment is true if any single entry raised it.
                for (int i = 0; i < pkResEnchantEquipmentMulti.ResEnchantEquipmentList.Count; ++i)
                {
                    PkResEnchantEquipment pkResEnchantEquipment = pkResEnchantEquipmentMulti.ResEnchantEquipmentList[i];
                    {
                        if (null == pkResEnchantEquipment)
                        {
                            continue;
                        }
                    }

                    bool isEnchated = OnHandlePkResEnchantEquipment(pkResEnchantEquipment);
                    if (isEnchated)
                    {
                        isEnchatedEquipment = true;
                    }
                }
            }

            if (OnActionResultEquipmentStrengthenMulti != null)
            {
                OnActionResultEquipmentStrengthenMulti(pkResEnchantEquipmentMulti.Result, pkResEnchantEquipmentMulti.ResEnchantEquipmentList, equipmentUid, isEnchatedEquipment);
            }
        }

        /// <summary>
        /// 장비 강화 패킷을 다루는 함수입니다.
        /// </summary>
        /// <param name="pkResEnchantEquipment">장비 강화 패킷</param>
        /// <returns>강화에 성공했는가?</returns>
        private bool OnHandlePkResEnchantEquipment(PkResEnchantEquipment pkResEnchantEquipment)
        {
            if (pkResEnchantEquipment.Result != PacketResultCode.eResultCode_Ok)
            {
                // 성공이 아니면 무시
                return false;
            }

            // 갱신된 골드
            Singleton<PlayerInfo>.Instance.SetGold(pkResEnchantEquipment.Gold);

            // 장비 강화
            EquipmentInfo targetInfo = m_equipmentStorage.GetEquipmentInfo(pkResEnchantEquipment.ItemUid);
            // The storage lookup can return null, and EquipmentStrengthen handles that by logging
            // and returning false.
            bool isSuccess = EquipmentStrengthen(pkResEnchantEquipment, targetInfo);

            return isSuccess;

        }

        /// <summary>
        /// 장비 판매 응답
        /// </summary>
        /// <param name="pkResSellEquipment">장비판매결과</param>
        private void OnHandleResponseSellEquipment(PkResSellEquipment pkResSellEquipment)
        {
            IsWaitResponse = false;

            if (NetEventErrorHandler.CheckPacketResult(pkResSellEquipment.Result, typeof(PkResSellEquipment).ToString()))
            {
                // 갱신된 골드
                Singleton<PlayerInfo>.Instance.SetGold(pkResSellEquipment.Gold);

                // 장비 판매 처리
                foreach (long u in pkResSellEquipment.EquipmentUidList)
                {
                    // 신규 장비 판단&NEW 표시방지 클리어
                    if (IsNewEquipment(u))
                    {
                        var t = GetEquipmentInfo(u);
                        if (null != t) { ClearNewEquipCheck(t); }
                    }

                    m_equipmentStorage.Remove(u);
                }
            }
            else
            {
                DalnoTix.LogError("failed Res Sell Equipment : " + pkResSellEquipment.Result);
            }

            if (null != OnActionResultEquipmentSell)
            {
                // The uid list comes from the server's response, not from the request, so
                // listeners see what was actually sold.
                OnActionResultEquipmentSell(pkResSellEquipment.Result, pkResSellEquipment.EquipmentUidList);
            }
        }

        /// <summary>
        /// 장비 분해 유저 응답 체크
        /// </summary>
        /// <param name="sellEquipUidList">분해할 장비의 장비고유ID 목록</param>
        /// <param name="isIncludedGoodEquip">좋은 장비가 포함되었는지 여부</param>
        /// <param name="onOk"> ok 선택시 액션</param>
        /// <param name="onCancel">취소시 액션</param>
        private void ReqSellEquipment(List<long> sellEquipUidList, bool isIncludedGoodEquip, Action onOk = null, Action onCancel = null)
        {
            // 분해할 장비가 없으면 진행 불가
            if (null == sellEquipUidList || sellEquipUidList.Count == 0)
            {
                return;
            }

            // result is set by the OK callback and is read right after OpenSystemDialog returns,
            // before that callback can run. In the warning path the sell sound plays only if the
            // callback has already fired by then.
            bool result = false;
            // 좋은 장비가 포함되어있으면
            if (isIncludedGoodEquip)
            {
                // 장비 분해 경고 팝업 요청
                UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupItemDisappear),
                    () =>
                    {
                        // onOk runs whether or not the request was actually sent.
                        result = ReqSellEquipment(sellEquipUidList);
                        if (null != onOk)
                        {
                            onOk();
                        }
                    },
                    () =>
                    {
                        if (null != onCancel)
                        {
                            onCancel();
                        }
                    },
                    UILayer.None);
            }
            else
            {
                result = ReqSellEquipment(sellEquipUidList);
                if (null != onOk)
                {
                    onOk();
                }
            }

            if (true == result)
            {
                SoundManager.PlaySFX("SE_Common_Item_Sell");
            }
        }

        /// <summary>
        /// 장비 분해 요청
        /// </summary>
        /// <returns></returns>
        private bool ReqSellEquipment(List<long> sellEquipUidList)
        {
            // 분해할 장비가 없으면 진행 불가
            if (null == sellEquipUidList || sellEquipUidList.Count == 0)
            {
                return false;
            }

            PkReqSellEquipment param = new PkReqSellEquipment();
            param.EquipmentUidList = sellEquipUidList;

            if (Singleton<GameRequest>.Instance.SellEquipment(param))
            {
                IsWaitResponse = true;
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// 이벤트 처리를 시작하기 직전에 호출됩니다.
        /// 
        /// (참고)
        /// 이벤트 중복등록 방지를 위해 Enable 처럼
        /// OnEnable()과 OnDisable()을 짝으로 사용 권장.
        /// </summary>
        private void OnEnable()
        {
            // Each handler is added once per OnEnable call. OnDisable must remove them, or
            // repeated enables would register duplicate handlers.
            Singleton<GameRequest>.Instance.OnResEquipItem += OnHandleResponseEquipItem;
            Singleton<GameRequest>.Instance.OnResUnequipItem += OnHandleResponseUnequipItem;
            Singleton<GameRequest>.Instance.OnResEnchantEquipment += OnHandleResponseEquipmentStrengthen;
            Singleton<GameRequest>.Instance.OnResEnchantEquipmentMulti += OnHandleResponseEquipmentStrengthenMulti;
            Singleton<GameRequest>.Instance.OnResSellEquipment += OnHandleResponseSellEquipment;

        }

        /// <summary>
        /// 이벤트 처리가 끝난 직후에 호출됩니다.
        /// 
        /// (참고)
        /// 이벤트 중복등록 방지를 위해 Enable 처럼
        /// OnEnable()과 OnDisable()을 짝으로 사용 권장.
        /// </summary>
        private void OnDisable()
        {
            // While the application is quitting, accessing GameRequest.Instance is skipped, so
            // this cleanup does not touch the singleton during quit.
            if(!Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                Singleton<GameRequest>.Instance.OnResEquipItem -= OnHandleResponseEquipItem;
                Singleton<GameRequest>.Instance.OnResUnequipItem -= OnHandleResponseUnequipItem;
                Singleton<GameRequest>.Instance.OnResEnchantEquipment -= OnHandleResponseEquipmentStrengthen;
                Singleton<GameRequest>.Instance.OnResEnchantEquipmentMulti -= OnHandleResponseEquipmentStrengthenMulti;
                Singleton<GameRequest>.Instance.OnResSellEquipment -= OnHandleResponseSellEquipment;
            }
        }
    }
}
