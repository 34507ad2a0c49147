/*
 * Keeps the client-side state for passing experience down to one target character from up to six
 * victim characters, and sends and applies the matching server request. Callers pick a target with
 * TrySetTargetSlot, then fill victim slots with TrySetVictimSlot, and can preview the cost, the
 * level result and the skill-only case before calling ReqPassDown. ReqPassDown sets
 * IsWaitResponse, and every slot-changing method refuses to run until OnHandleResponsePassDown
 * clears it. All character data is looked up through the GameCharacterManager singleton. Slot
 * changes are reported through the target and victim events, and the server result is reported
 * through OnActionResultPassDown.
 */
using System;
using System.Collections.Generic;
using Protocol;
using System.Linq;
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterPassDown
    {
        private GameCharacterInfo m_targetCharacterInfo;
        /// <summary>
        /// Fixed list of exactly MaxVictimCount slots, where 0 marks an empty slot. Entries are
        /// overwritten in place and never added or removed, so ClearVictimSlots can index up to
        /// MaxVictimCount and a cleared slot leaves a gap that the next TrySetVictimSlot fills
        /// first.
        /// </summary>
        private readonly List<long> m_victimUIDs = new List<long>(MaxVictimCount) { 0L, 0L, 0L, 0L, 0L, 0L };
        /// <summary>
        /// Filled by GameCharacterManager.UpdateSkillLevel on a successful response. The same list
        /// instance goes to OnActionResultPassDown listeners and is emptied at the start of the
        /// next response, so a listener that needs the entries later must copy them.
        /// </summary>
        private readonly List<SkillLevelUpdateInfo> m_skillLevelUpdateInfos = new List<SkillLevelUpdateInfo>();
        private const int MaxVictimCount = 6;

        public long TargetUID
        {
            get
            {
                if (m_targetCharacterInfo == null)
                    return 0L;

                return m_targetCharacterInfo.UID;
            }
        }

        public GameCharacterInfo TargetCharacterInfo
        {
            get { return m_targetCharacterInfo; }
        }

        public bool IsEmptyTargetSlot
        {
            get { return m_targetCharacterInfo == null; }
        }

        public int ResultLevel { get; private set; }
        public int ResultExp { get; private set; }

        /// <summary>
        /// Arguments are the packet result, the updated character UID (0 unless the result check
        /// passed), the server's victim list, the skill level changes and the great-success flag.
        /// </summary>
        public event Action<PacketResultCode, long, List<long>, List<SkillLevelUpdateInfo>, bool> OnActionResultPassDown;
        public event Action<long, bool> OnActionPassDownTarget;
        public event Action<long, bool> OnActionPassDownVictim;

        public bool IsExistVictim
        {
            get
            {
                return m_victimUIDs.Exists(uid => uid > 0L);
            }
        }

        /// <summary>
        /// True when any victim with known info has a rank equal to or above the target's. For
        /// example, a rank 3 target with a rank 3 victim gives true. Slots whose lookup returns no
        /// info are skipped, and with no target the answer is false.
        /// </summary>
        public bool IsExistOverRankVictim
        {
            get
            {
                if (m_targetCharacterInfo == null)
                    return false;

                for (int i = 0; i < m_victimUIDs.Count; ++i)
                {
                    var info = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(m_victimUIDs[i]);
                    if (info == null)
                        continue;

                    if (m_targetCharacterInfo.Rank <= info.Rank)
                        return true;
                }

                return false;
            }
        }

        public bool IsGreatSuccess { get; private set; }

        public bool IsWaitResponse { get; private set; }

        /// <summary>
        /// Resets everything, including IsWaitResponse, without raising any slot events.
        /// </summary>
        public void Clear()
        {
            m_targetCharacterInfo = null;
            ResultLevel = 0;
            ResultExp = 0;
            ClearVictimSlots();
            IsGreatSuccess = false;
            IsWaitResponse = false;
            m_skillLevelUpdateInfos.Clear();
        }

        /// <summary>
        /// An out-of-range index reports false, so callers cannot tell it apart from an occupied
        /// slot.
        /// </summary>
        public bool IsEmptyVictimSlot(int index)
        {
            if (index < 0 || index >= m_victimUIDs.Count)
                return false;

            return m_victimUIDs[index] <= 0;
        }

        public bool IsVictimContain(long victimUID)
        {
            // Empty slots hold 0, so asking about 0 would otherwise match any free slot.
            if (victimUID == 0L)
                return false;

            return m_victimUIDs.Contains(victimUID);
        }

        public List<long> GetVictimUids()
        {
            return m_victimUIDs.FindAll(uid => uid > 0L);
        }

        /// <summary>
        /// Only an empty target slot can be filled, so changing the target means calling
        /// TrySetClearTargetSlot first. Setting a target also empties all victim slots but raises
        /// no victim events for them.
        /// </summary>
        public GameResultCode TrySetTargetSlot(long targetUID)
        {
            if (IsWaitResponse)
                return GameResultCode.WaitResponse;

            if (m_targetCharacterInfo != null)
            {
                return GameResultCode.Full;
            }

            var characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(targetUID);
            if (characterInfo == null)
                return GameResultCode.NotExistCharacter;

            m_targetCharacterInfo = characterInfo;
            ClearVictimSlots();

            if (OnActionPassDownTarget != null)
            {
                OnActionPassDownTarget(m_targetCharacterInfo.UID, true);
            }

            return GameResultCode.Success;
        }

        public GameResultCode TrySetClearTargetSlot()
        {
            if (IsWaitResponse)
                return GameResultCode.WaitResponse;

            // The old UID is captured before clearing, and the removal event fires only when the
            // old target existed and reported IsValid.
            var oldUId = (m_targetCharacterInfo != null && m_targetCharacterInfo.IsValid) ? m_targetCharacterInfo.UID : 0L;
            m_targetCharacterInfo = null;
            ClearVictimSlots();

            if (oldUId > 0L)
            {
                if (OnActionPassDownTarget != null)
                {
                    OnActionPassDownTarget(oldUId, false);
                }
            }

            return GameResultCode.Success;
        }

        /// <summary>
        /// Runs its checks in order: no pending request, a target set, the victim known, not a
        /// representative or guild representative, not in the defence deck, not locked, and not
        /// already slotted. Only after all of these does it take the first free slot. slotIndex
        /// stays -1 on every failure.
        /// </summary>
        public GameResultCode TrySetVictimSlot(long victimUID, out int slotIndex)
        {
            slotIndex = -1;

            if (IsWaitResponse)
                return GameResultCode.WaitResponse;

            if (TargetUID == 0L)
                return GameResultCode.Fail;

            var candidate = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(victimUID);
            if (candidate == null)
                return GameResultCode.NotExistCharacter;

            if (Singleton<GameCharacterManager>.Instance.IsRepresentativeCharacter(victimUID))
                return GameResultCode.RepresentativeCharacter;

            if (Singleton<GameCharacterManager>.Instance.IsGuildRepresentativeCharacter(victimUID))
                return GameResultCode.RepresentativeCharacter;

            if (Singleton<GameCharacterManager>.Instance.IsExistInDefenceDeck(victimUID))
                return GameResultCode.ExistInDeck;

            if (candidate.IsLock)
                return GameResultCode.LockCharacter;

            if (m_victimUIDs.Contains(victimUID))
            {
                return GameResultCode.Duplicated;
            }

            // Takes the lowest index holding 0 or less, so a gap left by TrySetClearVictimSlot is
            // reused before later slots.
            slotIndex = m_victimUIDs.FindIndex(uid => uid <= 0L);

            if (slotIndex < 0)
                return GameResultCode.Full;

            m_victimUIDs[slotIndex] = victimUID;
            if (OnActionPassDownVictim != null)
            {
                OnActionPassDownVictim(victimUID, true);
            }

            return GameResultCode.Success;
        }

        public GameResultCode TrySetClearVictimSlot(long uid, out int slotIndex)
        {
            slotIndex = -1;

            if (IsWaitResponse)
                return GameResultCode.WaitResponse;

            if (uid <= 0L)
                return GameResultCode.Fail;

            // Removes only the first slot holding the UID and leaves a 0 in its place. The other
            // slots keep their indices.
            for (int i = 0; i < m_victimUIDs.Count; ++i)
            {
                if (m_victimUIDs[i] == uid)
                {
                    m_victimUIDs[i] = 0L;
                    slotIndex = i;

                    if (OnActionPassDownVictim != null)
                    {
                        OnActionPassDownVictim(uid, false);
                    }

                    return GameResultCode.Success;
                }
            }

            return GameResultCode.NotContain;
        }

        /// <summary>
        /// Sums GameData.GetCharacterPassDownCost(target rank, victim rank) over the slots, where
        /// each slot whose lookup returns no info adds nothing. With no target the cost is 0.
        /// </summary>
        public int GetCost() //드레이닝할 때 필요한 비용
        {
            if (IsEmptyTargetSlot)
                return 0;

            var subjectInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(TargetUID);
            if (subjectInfo == null)
            {
                return 0;
            }

            var cost = 0;
            for (int i = 0; i < m_victimUIDs.Count; ++i)
            {
                var victimUID = m_victimUIDs[i];
                var victimInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(victimUID);
                if (victimInfo == null)
                    continue;

                cost += Singleton<GameData>.Instance.GetCharacterPassDownCost(subjectInfo.Rank, victimInfo.Rank);
            }

            return cost;
        }

        /// <summary>
        /// True only when at least one slotted victim has info and every such victim either shares
        /// the target's family ID or has the SkillLevelUp material effect. A single victim that
        /// fails both tests makes the whole result false.
        /// </summary>
        public bool IsVictimForOnlySkillLevelUp()
        {
            if (IsEmptyTargetSlot)
                return false;

            var targetFamilyID = GameData.GetFamilyID(m_targetCharacterInfo.CharacterData);
            var existValidVictim = 0;
            for (int i = 0; i < m_victimUIDs.Count; ++i)
            {
                var victimInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(m_victimUIDs[i]);
                if (victimInfo == null)
                    continue;

                if (GameData.GetFamilyID(victimInfo.CharacterData) != targetFamilyID && victimInfo.CharacterData.MaterialCharacterEffectType != MaterialCharacterEffectType.SkillLevelUp)
                    return false;

                ++existValidVictim;
            }

            return existValidVictim > 0;
        }
        /// <summary>
        /// Sends only the occupied slots. IsWaitResponse is set before the send and is cleared only
        /// by OnHandleResponsePassDown, so slot edits stay blocked until a response arrives. The
        /// method returns whatever GameRequest.LevelUpCharacter returns.
        /// </summary>
        public bool ReqPassDown()
        {
            if (IsWaitResponse)
                return false;

            if (TargetUID <= 0L)
                return false;

            var victimUIDList = m_victimUIDs.FindAll(uid => uid > 0L);
            if (victimUIDList.Count == 0)
                return false;

            IsWaitResponse = true;

            DalnoTix.Log("ReqPassDown : " + TargetUID);

            return Singleton<GameRequest>.Instance.LevelUpCharacter(new PkReqCharacterLevelUp
            {
                CharacterUid = TargetUID,
                VictimUidList = victimUIDList,
            });
        }

        /// <summary>
        /// Previews the target's level and exp after the pass-down without changing any state. If a
        /// non-empty victim slot has no character info, the method returns at that point with the
        /// target's current level and exp.
        /// </summary>
        public void CalculateResult(out int resultLevel, out int resultExp)
        {
            resultLevel = 0;
            resultExp = 0;

            var characterInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(TargetUID);
            if (characterInfo == null)
                return;

            resultLevel = characterInfo.Level;
            resultExp = characterInfo.Exp;
   
            var resultVictimExp = 0;
            for (int i = 0; i < m_victimUIDs.Count; ++i)
            {
                var victimUID = m_victimUIDs[i];
                if (victimUID <= 0L)
                    continue;

                var info = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(victimUID);
                if (info == null)
                    return;

                // Victim exp depends on the victim's data, level and rank together with the target
                // model's elemental value.
                resultVictimExp += Singleton<GameData>.Instance.GetPassDownExpOfVictim(info.CharacterData, info.Level, info.Rank, characterInfo.ModelData.Elemental);
            }

			// Spends the pooled victim exp level by level until the rank's max level. Example:
			// level 1 with 30 exp and 100 victim exp, where 50 is needed at level 1: the pool
			// becomes 100 − 20 = 80, the level becomes 2 and exp becomes 0. If level 2 needs 100,
			// then 80 is not enough, so the result is level 2 with 80 exp. Once max level is
			// reached the loop ends with exp 0 and the rest of the pool is dropped.
			while (!Singleton<GameData>.Instance.IsMaxLevel(resultLevel, characterInfo.Rank))
			{
				var levelUpExp = Singleton<GameData>.Instance.GetNeedExpOfCharacterLevel(resultLevel, characterInfo.Rank);
				if (levelUpExp <= resultExp + resultVictimExp)
				{
					resultVictimExp -= (levelUpExp - resultExp);
					++resultLevel;
					resultExp = 0;
				}
				else
				{
					resultExp += resultVictimExp;
					resultVictimExp = 0;
					break;
				}
			}
        }

        /// <summary>
        /// Clears the wait flag before the result check, so a failed response still unblocks the
        /// slots. Gold, the character, skill levels and victim removal are applied only when
        /// CheckPacketResult passes.
        /// </summary>
        public void OnHandleResponsePassDown(PkResCharacterLevelUp pkResCharacterLevelUp)
        {
            IsWaitResponse = false;

            DalnoTix.Log("OnHandleResponsePassDown : " + pkResCharacterLevelUp.Result);

            m_skillLevelUpdateInfos.Clear();

            long updateCharacterUID = 0L;
            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterLevelUp.Result, typeof(PkResCharacterLevelUp).ToString()))
            {
				OnPkResValidCheckForDevMode(pkResCharacterLevelUp);

				updateCharacterUID = pkResCharacterLevelUp.CharacterUpdateInfo.Uid;
                IsGreatSuccess = pkResCharacterLevelUp.IsGreatSuccess;

                Singleton<PlayerInfo>.Instance.SetGold(pkResCharacterLevelUp.Gold);
                Singleton<GameCharacterManager>.Instance.UpdateGameCharacterInfo(pkResCharacterLevelUp.CharacterUpdateInfo);
                Singleton<GameCharacterManager>.Instance.UpdateSkillLevel(pkResCharacterLevelUp.CharacterUpdateInfo.Uid, pkResCharacterLevelUp.LevelUpSkillIndexList, m_skillLevelUpdateInfos);
                Singleton<GameCharacterManager>.Instance.Victimized(pkResCharacterLevelUp.VictimUidList);

                // Only the victim slots are emptied, so the target stays selected for another
                // round.
                ClearVictimSlots();
            }

            if (OnActionResultPassDown != null)
            {
                // Raised on both success and failure. On failure the UID argument stays 0 and the
                // skill list is empty.
                OnActionResultPassDown(pkResCharacterLevelUp.Result, updateCharacterUID, pkResCharacterLevelUp.VictimUidList, m_skillLevelUpdateInfos, pkResCharacterLevelUp.IsGreatSuccess);
            }
        }

        /// <summary>
        /// Indexes by MaxVictimCount, which relies on the list having been built with exactly that
        /// many entries.
        /// </summary>
        private void ClearVictimSlots()
        {
            for (int i = 0; i < MaxVictimCount; ++i)
            {
                m_victimUIDs[i] = 0L;
            }
        }

        private void OnPkResValidCheckForDevMode(PkResCharacterLevelUp pkResCharacterLevelUp)
        {
        }
    }
}
