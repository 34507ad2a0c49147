/*
 * Holds one character picked for awakening and runs the request and response exchange with the
 * server for it. SetTargetSlot looks the character up in GameCharacterManager and caches its
 * awakening state and material data. ReqAwakening or ReqAwakeningbyAwakeningPotion then sends a
 * request and sets IsWaitResponse, which blocks further requests until OnHandleResponseAwakening
 * runs. On a successful response the handler either spends the materials or deletes the mail,
 * applies the awakening to the character and drops the target. Subscribers to
 * OnActionResultAwakening hear every response, failed ones included.
 */
namespace ProjectRpg
{
    using System;

    public class CharacterAwaken
    {
        public enum AwakeningState
        {
            StandBy,
            Completed,
            Impossible,
        }

        /// <summary>
        /// Set only when GameRequest accepts a request, and reset at the top of the response
        /// handler; while it is true both request methods return WaitResponse.
        /// </summary>
        public bool             IsWaitResponse { get; private set; }

        public AwakeningState    State       { get; private set; }

        public long             TargetUID
        {
            get { return m_targetCharacterInfo != null ? m_targetCharacterInfo.UID : 0L; }
        }

        /// <summary>
        /// Null when the target's AwakenMaterial is None. ClearAwakeInfo does not reset it, so it
        /// keeps the last target's value until SetTargetSlot runs again.
        /// </summary>
        public AwakenData       AwakenData      { get; private set; }

        /// <summary>
        /// A null AwakenData counts as not enough, so a target without a material entry can only be
        /// awakened through the potion path.
        /// </summary>
        public bool             IsEnoughAwakenMaterial
        {
            get
            {
                if (AwakenData == null)
                    return false;

                return Singleton<ItemInventory>.Instance.AwakenMaterialInventory.IsEnoughAwakenMaterial(AwakenData);
            }
        }

        public event System.Action<Protocol.PacketResultCode, GameCharacterInfo> OnActionResultAwakening;

        private GameCharacterInfo   m_targetCharacterInfo;

        /// <summary>
        /// Checks run in order, so an already awakened character is Completed even if AwakenChr is
        /// set. For example, IsAwaken false with an AwakenChr other than None gives StandBy, and
        /// both unset gives Impossible.
        /// </summary>
        public static AwakeningState GetAwakeningState(CharacterData characterData)
        {
            if (GameData.IsAwaken(characterData))
                return AwakeningState.Completed;

            if (characterData.AwakenChr != ChrID.None)
            {
                return AwakeningState.StandBy;
            }

            return AwakeningState.Impossible;
        }
        #region Slot Control

        /// <summary>
        /// Drops only the target reference; State and AwakenData keep their last values.
        /// </summary>
        public void ClearAwakeInfo()
        {
            m_targetCharacterInfo = null;
        }

        /// <summary>
        /// Returns false and keeps any previous target when the uid is unknown; on success it
        /// recomputes State and AwakenData from the new target.
        /// </summary>
        public bool SetTargetSlot(long targetUID)
        {
            GameCharacterInfo targetCharacterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(targetUID);
            if (targetCharacterInfo == null)
            {
                return false;
            }

            m_targetCharacterInfo = targetCharacterInfo;

            CharacterData characterData = targetCharacterInfo.CharacterData;
            State = GetAwakeningState(characterData);

            AwakenData = (characterData.AwakenMaterial != AwakenID.None) ? Singleton<GameData>.Instance.GetAwakenData(characterData.AwakenMaterial) : null;

            return true;
        }
        #endregion

        #region Awakeninging

        public GameResultCode ReqAwakening()
        {
            if (IsWaitResponse == true)
                return GameResultCode.WaitResponse;

            if (m_targetCharacterInfo == null)
                return GameResultCode.Fail;

            // Materials are checked against the client inventory before sending; the server result
            // decides what actually happens.
            if (IsEnoughAwakenMaterial == false)
                return GameResultCode.AwakenMaterialConditionError;

            DalnoTix.Log("ReqAwakening : " + TargetUID);

            Protocol.PkReqCharacterAwakening pkReqCharacterAwakening = new Protocol.PkReqCharacterAwakening();
            pkReqCharacterAwakening.CharacterUid = m_targetCharacterInfo.UID;
            // IsWaitResponse is only raised when the send is accepted, so a refused send leaves
            // the controller free for another attempt.
            bool isSuccess = Singleton<GameRequest>.Instance.AwakeCharacter(pkReqCharacterAwakening);
            if (isSuccess)
            {
                IsWaitResponse = true;
                return GameResultCode.Success;
            }

            return GameResultCode.Fail;
        }

        /// <summary>
        /// Skips the material check because the potion mail pays for the awakening. A mailUid of 0
        /// is rejected because the response handler treats MailUid 0 as the material path.
        /// </summary>
        public GameResultCode ReqAwakeningbyAwakeningPotion(long mailUid)
        {
            if (IsWaitResponse == true)
                return GameResultCode.WaitResponse;

            if (m_targetCharacterInfo == null)
                return GameResultCode.Fail;
            if (mailUid == 0)
                return GameResultCode.Fail;

            Protocol.PkReqCharacterAwakening pkReqCharacterAwakening = new Protocol.PkReqCharacterAwakening();
            pkReqCharacterAwakening.CharacterUid = m_targetCharacterInfo.UID;
            pkReqCharacterAwakening.MailUid = mailUid;
            bool isSuccess = Singleton<GameRequest>.Instance.AwakeCharacter(pkReqCharacterAwakening);
            if (isSuccess)
            {
                IsWaitResponse = true;
                return GameResultCode.Success;
            }

            return GameResultCode.Fail;
        }

        public void OnHandleResponseAwakening(Protocol.PkResCharacterAwakening pkReqCharacterAwakening)
        {
            // Cleared before the result check, so a failed response also unlocks new requests.
            IsWaitResponse = false;

            DalnoTix.Log("OnHandleResponseAwakening : " + pkReqCharacterAwakening.Result);

            GameCharacterInfo targetCharacterInfo = null;

            if (NetEventErrorHandler.CheckPacketResult(pkReqCharacterAwakening.Result, typeof(Protocol.PkResCharacterAwakening).ToString()) == true)
            {
                AwakenData awakenData = null;

                // Reuses the cached AwakenData when the response is for the current target;
                // otherwise the character and its material data are looked up again from the
                // response uid.
                if(m_targetCharacterInfo != null && m_targetCharacterInfo.UID == pkReqCharacterAwakening.CharacterUid)
                {
                    targetCharacterInfo = m_targetCharacterInfo;

                    awakenData = AwakenData;
                }
                else
                {
                    targetCharacterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(pkReqCharacterAwakening.CharacterUid);

                    awakenData = (targetCharacterInfo.CharacterData.AwakenMaterial != AwakenID.None) ? Singleton<GameData>.Instance.GetAwakenData(targetCharacterInfo.CharacterData.AwakenMaterial) : null;
                }

                // MailUid 0 means the request was paid with materials; any other value means the
                // potion mail is spent instead.
                if (pkReqCharacterAwakening.MailUid == 0)
                {
                    Singleton<ItemInventory>.Instance.AwakenMaterialInventory.Cunsume(awakenData); //재료 차감

                }
                else
                {
                    Singleton<MailController>.Instance.DelMail(pkReqCharacterAwakening.MailUid);
                } 

                // The new character id comes from the server response rather than from
                // CharacterData.AwakenChr.
                Singleton<GameCharacterManager>.Instance.CharacterAwakening(pkReqCharacterAwakening.CharacterUid, (ChrID)pkReqCharacterAwakening.AwakenCharacterId);

                ClearAwakeInfo();
            }

            // Raised for both success and failure; on failure the character argument is null.
            if (OnActionResultAwakening != null)
            {
                OnActionResultAwakening(pkReqCharacterAwakening.Result, targetCharacterInfo);
            }
        }
        #endregion
    }
}
