/*
 * Keeps the client-side state for growing a target character by one of two modes: strengthen,
 * which uses up to six lower or equal rank victims, or evolution, which uses one same-rank victim
 * in slot 0. TrySetTargetSlot picks the mode from the target's level and strengthen level.
 * TrySetVictimSlot then applies the checks for that mode, and the cost and result helpers read the
 * same slots. ReqStrengthen or ReqEvolution set IsWaitResponse, which blocks slot changes until
 * the matching response handler applies the server result and raises its event.
 */
using System;
using System.Collections.Generic;
using Protocol;
using System.Linq;
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterStrengthen
    {
        private const int MaxVictimCount = 6;
        private GameCharacterInfo m_targetCharacterInfo;
        /// <summary>
        /// Exactly MaxVictimCount entries, where 0 marks an empty slot. In evolution mode only
        /// index 0 is used.
        /// </summary>
        private readonly List<long> m_victimUIDs = new List<long>(MaxVictimCount) { 0L, 0L, 0L, 0L, 0L, 0L };
        /// <summary>
        /// The same instance is handed to result listeners and is cleared when the next response
        /// arrives.
        /// </summary>
        private readonly List<SkillLevelUpdateInfo> m_skillLevelUpdateInfos = new List<SkillLevelUpdateInfo>();

        public event Action<PacketResultCode, long, int, List<long>, List<SkillLevelUpdateInfo>> OnActionResultStrengthen;
        public event Action<PacketResultCode, long, int, long, List<SkillLevelUpdateInfo>> OnActionResultEvolution;
        public event Action<long, bool> OnActionStrengthenTarget;
        public event Action<long, bool> OnActionStrengthenVictim;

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

        /// <summary>
        /// A target counts as valid when it passes CheckCanStrengthen or CheckCanEvolution. This
        /// check is separate from StrengthenType, which TrySetTargetSlot chooses.
        /// </summary>
        public bool IsSetValidTarget
        {
            get
            {
                if (m_targetCharacterInfo == null)
                    return false;

                return IsCanStrengthen(m_targetCharacterInfo) || IsCanEvolution(m_targetCharacterInfo);
            }
        }

        public bool IsExistVictim
        {
            get
            {
                return m_victimUIDs.Exists(uid => uid > 0L);
            }
        }

        /// <summary>
        /// With no target, the limit is int.MaxValue and StrengthenVictimMaxRank is 0, so no victim
        /// can pass IsValidStrengthenVictim.
        /// </summary>
        public int StrengthenVictimRankLimit
        {
            get
            {
                if (m_targetCharacterInfo == null)
                    return int.MaxValue;

                return m_targetCharacterInfo.Rank - 1;
            }
        }

        public int StrengthenVictimMaxRank
        {
            get
            {
                if (m_targetCharacterInfo == null)
                    return 0;

                return m_targetCharacterInfo.Rank;
            }
        }

        public int EvolutionVictimRankLimit
        {
            get
            {
                if (m_targetCharacterInfo == null)
                    return int.MaxValue;

                return m_targetCharacterInfo.Rank;
            }
        }

        public CharacterGrowthType StrengthenType { get; private set; }

        public bool IsWaitResponse { get; private set; }

        /// <summary>
        /// Both Is* helpers reduce the Check* results to a yes or no answer.
        /// </summary>
        public static bool IsCanStrengthen(GameCharacterInfo characterInfo)
        {
            return (CheckCanStrengthen(characterInfo) == GameResultCode.Success);
        }

        public static bool IsCanEvolution(GameCharacterInfo characterInfo)
        {
            return (CheckCanEvolution(characterInfo) == GameResultCode.Success);
        }

        public List<long> GetVictimUids()
        {
            return m_victimUIDs.FindAll(uid => uid > 0L);
        }

        /// <summary>
        /// Characters with the ExpUp or ElementalExpUp material effect cannot be targets.
        /// Strengthen is allowed only while strengthen level is below rank; for example, rank 4
        /// allows strengthen levels 0 to 3.
        /// </summary>
        public static GameResultCode CheckCanStrengthen(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
                return GameResultCode.NotExistCharacter;

            if (characterInfo.CharacterData.MaterialCharacterEffectType == MaterialCharacterEffectType.ExpUp || characterInfo.CharacterData.MaterialCharacterEffectType == MaterialCharacterEffectType.ElementalExpUp)
                return GameResultCode.NotStrengthenTarget;

            if (characterInfo.StrengthenLevel >= characterInfo.Rank)
                return GameResultCode.StrengthenLevelConditionError;

            return GameResultCode.Success;
        }

        /// <summary>
        /// Evolution needs rank below 6, strengthen level at least equal to rank, and max level.
        /// For example, a rank 3 character at strengthen level 3 and max level qualifies.
        /// </summary>
        public static GameResultCode CheckCanEvolution(GameCharacterInfo characterInfo)
        {
            if (characterInfo == null)
                return GameResultCode.NotExistCharacter;

            if (characterInfo.CharacterData.MaterialCharacterEffectType == MaterialCharacterEffectType.ExpUp || characterInfo.CharacterData.MaterialCharacterEffectType == MaterialCharacterEffectType.ElementalExpUp)
                return GameResultCode.NotStrengthenTarget;

            if (characterInfo.Rank >= 6)
                return GameResultCode.RankConditionError;

            if (characterInfo.StrengthenLevel < characterInfo.Rank)
                return GameResultCode.StrengthenLevelConditionError;

            if (!characterInfo.IsMaxLevel)
                return GameResultCode.LevelConditionError;

            return GameResultCode.Success;
        }

        public void Clear()
        {
            StrengthenType = CharacterGrowthType.None;
            m_targetCharacterInfo = null;
            ClearVictimSlots();
            IsWaitResponse = false;
            m_skillLevelUpdateInfos.Clear();
        }

        public bool IsVictimContain(long victimUID)
        {
            if (victimUID == 0L)
                return false;

            return m_victimUIDs.Contains(victimUID);
        }

        /// <summary>
        /// Takes any non-null character without running the Check* methods, so IsSetValidTarget is
        /// what later gates victims and cost. Evolution mode is chosen only for max level with
        /// strengthen level exactly equal to rank; every other case is strengthen mode. Replacing
        /// the target clears the victim slots without raising victim events.
        /// </summary>
        public GameResultCode TrySetTargetSlot(GameCharacterInfo characterInfo)
        {
            if (IsWaitResponse)
                return GameResultCode.WaitResponse;

            if (characterInfo == null)
                return GameResultCode.Fail;

            if (characterInfo.IsMaxLevel && characterInfo.StrengthenLevel == characterInfo.Rank)
            {
                StrengthenType = CharacterGrowthType.Evolution;
            }
            else
            {
                StrengthenType = CharacterGrowthType.Strengthen;
            }

            m_targetCharacterInfo = characterInfo;
            ClearVictimSlots();
            if (OnActionStrengthenTarget != null)
            {
                OnActionStrengthenTarget(m_targetCharacterInfo.UID, true);
            }

            return GameResultCode.Success;
        }

        public GameResultCode TrySetClearTargetSlot()
        {
            if (IsWaitResponse)
                return GameResultCode.WaitResponse;

            // The removal event fires only for a previous target that existed and reported
            // IsValid.
            var oldUId = (m_targetCharacterInfo != null && m_targetCharacterInfo.IsValid) ? m_targetCharacterInfo.UID : 0L;
            m_targetCharacterInfo = null;
            ClearVictimSlots();
            if (oldUId > 0L)
            {
                if (OnActionStrengthenTarget != null)
                {
                    OnActionStrengthenTarget(oldUId, false);
                }
            }

            return GameResultCode.Success;
        }

        /// <summary>
        /// Shares its eligibility checks with pass-down: known character, not a representative, not
        /// in the defence deck, not locked, not duplicated. Capacity and rank then depend on
        /// StrengthenType, and slotIndex may already hold a value when a later rank check fails.
        /// </summary>
        public GameResultCode TrySetVictimSlot(long victimUID, out int slotIndex)
        {
            slotIndex = -1;

            if (IsWaitResponse)
                return GameResultCode.WaitResponse;

            if (IsSetValidTarget == false)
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

            switch (StrengthenType)
            {
                case CharacterGrowthType.Strengthen:
                    {
                        slotIndex = m_victimUIDs.FindIndex(uid => uid <= 0L);

                        if (slotIndex < 0)
                            return GameResultCode.Full;

                        // Uses only the victims already slotted, not the candidate. Example: a
                        // rank 3 target at strengthen level 0 with one rank 3 victim (worth 3)
                        // reaches 3 ≥ 3, so any further victim gets Full. With rank 2 victims
                        // worth 1 each, three fit before the limit is hit.
                        var resultLevel = m_targetCharacterInfo.StrengthenLevel + CalculateStrengthenValue();
                        if (resultLevel >= m_targetCharacterInfo.Rank)
                        {
                            return GameResultCode.Full;
                        }

                        if (IsValidStrengthenVictim(candidate) == false)
                            return GameResultCode.RankConditionError;
                    }
                    break;
                case CharacterGrowthType.Evolution:
                    {
                        // Evolution takes a single victim, which always goes in slot 0. Any
                        // occupied slot makes the set full.
                        if (IsExistVictim)
                            return GameResultCode.Full;

                        slotIndex = 0;

                        if (IsEvolutionValidVictim(candidate) == false)
                            return GameResultCode.RankConditionError;
                    }
                    break;
                default:
                    return GameResultCode.Fail;
            }

            m_victimUIDs[slotIndex] = victimUID;
            if (OnActionStrengthenVictim != null)
            {
                OnActionStrengthenVictim(victimUID, true);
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

            for (int i = 0; i < m_victimUIDs.Count; ++i)
            {
                if (m_victimUIDs[i] == uid)
                {
                    m_victimUIDs[i] = 0L;
                    slotIndex = i;

                    if (OnActionStrengthenVictim != null)
                    {
                        OnActionStrengthenVictim(uid, false);
                    }

                    return GameResultCode.Success;
                }
            }

            return GameResultCode.NotContain;
        }

        public bool IsValidStrengthenVictim(GameCharacterInfo victimCharacterInfo)
        {
            if (victimCharacterInfo == null)
                return false;

            // The victim's rank must be the target's rank minus one or the target's rank itself.
            // For example, a rank 4 target accepts rank 3 or 4.
            if (victimCharacterInfo.Rank < StrengthenVictimRankLimit || victimCharacterInfo.Rank > StrengthenVictimMaxRank)
                return false;

            return true;
        }

        public bool IsEvolutionValidVictim(GameCharacterInfo victimCharacterInfo)
        {
            if (victimCharacterInfo == null)
                return false;

            // Evolution requires a victim of exactly the target's rank.
            if (victimCharacterInfo.Rank != EvolutionVictimRankLimit)
                return false;

            return true;
        }

        /// <summary>
        /// Strengthen sums GameData.GetCharacterStrengthenCost over the slots that have info.
        /// Evolution prices only slot 0. The cost is 0 without a valid target or any victim.
        /// </summary>
        public int GetCost()//강화/진화할 때 필요한 비용
        {
            if (IsSetValidTarget == false || IsExistVictim == false)
                return 0;

            var cost = 0;
            switch (StrengthenType)
            {
                case CharacterGrowthType.Strengthen:
                    for (int i = 0; i < m_victimUIDs.Count; ++i)
                    {
                        var victimUID = m_victimUIDs[i];
                        var victimInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(victimUID);
                        if (victimInfo == null)
                            continue;

                        cost += Singleton<GameData>.Instance.GetCharacterStrengthenCost(m_targetCharacterInfo.Rank, victimInfo.Rank);
                    }
                    break;
                case CharacterGrowthType.Evolution:
                    var victimInfoForEvolution = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(m_victimUIDs[0]);

                    if (victimInfoForEvolution != null)
                    {
                        cost = Singleton<GameData>.Instance.GetCharacterEvolutionCost(m_targetCharacterInfo.Rank, victimInfoForEvolution.Rank);
                    }
                    break;
            }

            return cost;
        }
        /// <summary>
        /// Checks eligibility again with CheckCanStrengthen before sending. The wait flag set here
        /// is cleared only by OnHandleResponseStrengthen.
        /// </summary>
        public bool ReqStrengthen()
        {
            if (IsWaitResponse)
                return false;

            if (IsCanStrengthen(m_targetCharacterInfo) == false)
                return false;

            var victimUIDList = m_victimUIDs.FindAll(uid => uid > 0L);
            if (victimUIDList.Count == 0)
                return false;

            IsWaitResponse = true;

            DalnoTix.Log("ReqStrengthen : " + m_targetCharacterInfo.UID);

            return Singleton<GameRequest>.Instance.StrengthenCharacter(new PkReqCharacterStrengthen
            {
                CharacterUid = m_targetCharacterInfo.UID,
                VictimUidList = victimUIDList,
            });
        }

        public bool ReqEvolution()
        {
            if (IsWaitResponse)
                return false;

            if (IsCanEvolution(m_targetCharacterInfo) == false)
                return false;

            // Evolution sends only slot 0. A victim sitting in a later slot after removals would
            // not be sent.
            var victimUID = m_victimUIDs[0];
            if (victimUID <= 0L)
                return false;

            IsWaitResponse = true;

            DalnoTix.Log("ReqEvolution : " + TargetUID);

            return Singleton<GameRequest>.Instance.EvolutionCharacter(new PkReqCharacterEvolution
            {
                CharacterUid = TargetUID,
                VictimUid = victimUID,
            });
        }

        /// <summary>
        /// A victim below the target's rank, or any victim of a rank 1 target, adds 1. A same-rank
        /// victim adds 2 for a rank 2 target and 3 for a rank 3 or higher target. Invalid victims
        /// add 0.
        /// </summary>
        public int GetStrengthenValue(GameCharacterInfo victimCharacterInfo)
        {
            if (m_targetCharacterInfo == null || IsValidStrengthenVictim(victimCharacterInfo) == false)
                return 0;

            if (victimCharacterInfo.Rank < m_targetCharacterInfo.Rank || m_targetCharacterInfo.Rank == 1) return 1;
            if (m_targetCharacterInfo.Rank == 2) return 2;

            return 3;
        }

        /// <summary>
        /// Caps the preview at rank. For example, strengthen level 1 on a rank 3 target plus
        /// victims worth 3 shows 3, not 4.
        /// </summary>
        public int CalculateStrengthenResult()
        {
            if (m_targetCharacterInfo == null)
                return 0;

            if (m_victimUIDs.Count <= 0)
                return m_targetCharacterInfo.StrengthenLevel;

            var additionalLevel = CalculateStrengthenValue();
            return Mathf.Min(m_targetCharacterInfo.StrengthenLevel + additionalLevel, m_targetCharacterInfo.Rank);
        }

        /// <summary>
        /// Adds up GetStrengthenValue over the occupied slots, with no cap. TrySetVictimSlot and
        /// CalculateStrengthenResult apply the rank limit themselves.
        /// </summary>
        public int CalculateStrengthenValue()
        {
            var value = 0;
            for (int i = 0; i < m_victimUIDs.Count; ++i)
            {
                var victimUID = m_victimUIDs[i];
                if (victimUID <= 0L)
                    continue;

                var victimInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(victimUID);
                value += GetStrengthenValue(victimInfo);
            }

            return value;
        }

        /// <summary>
        /// Clears the wait flag first, so the slots unlock even on failure. The server's strengthen
        /// level, skill changes, gold and victim removal are applied only when CheckPacketResult
        /// passes, and the target stays selected.
        /// </summary>
        public void OnHandleResponseStrengthen(PkResCharacterStrengthen pkResCharacterStrengthen)
        {
            IsWaitResponse = false;
            
            DalnoTix.Log("OnHandleResponseStrengthen : " + pkResCharacterStrengthen.Result);

            m_skillLevelUpdateInfos.Clear();

            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterStrengthen.Result, typeof(PkResCharacterStrengthen).ToString()))
            {
				OnPkResStrengthenValidCheckForDevMode(pkResCharacterStrengthen);

				Singleton<PlayerInfo>.Instance.SetGold(pkResCharacterStrengthen.Gold);
                Singleton<GameCharacterManager>.Instance.UpdateStrengthenLevel(pkResCharacterStrengthen.CharacterUid, pkResCharacterStrengthen.StrengthenLv);
                Singleton<GameCharacterManager>.Instance.UpdateSkillLevel(pkResCharacterStrengthen.CharacterUid, pkResCharacterStrengthen.LevelUpSkillIndexList, m_skillLevelUpdateInfos);
                Singleton<GameCharacterManager>.Instance.Victimized(pkResCharacterStrengthen.VictimUidList);

                ClearVictimSlots();
            }

            if (OnActionResultStrengthen != null)
            {
                // Raised on success and failure alike, passing the server's values as they were
                // received.
                OnActionResultStrengthen(pkResCharacterStrengthen.Result, pkResCharacterStrengthen.CharacterUid, pkResCharacterStrengthen.StrengthenLv, pkResCharacterStrengthen.VictimUidList, m_skillLevelUpdateInfos);
            }
        }

        /// <summary>
        /// Mirrors the strengthen handler, except that the server rank is applied through
        /// CharacterEvolution and a single victim UID is removed.
        /// </summary>
        public void OnHandleResponseEvolution(PkResCharacterEvolution pkResCharacterEvolution)
        {
            IsWaitResponse = false;
            
            DalnoTix.Log("OnHandleResponseEvolution : " + pkResCharacterEvolution.Result);

            m_skillLevelUpdateInfos.Clear();

            if (NetEventErrorHandler.CheckPacketResult(pkResCharacterEvolution.Result, typeof(PkResCharacterEvolution).ToString()))
            {
				OnPkResEvolutionValidCheckForDevMode(pkResCharacterEvolution);

				Singleton<PlayerInfo>.Instance.SetGold(pkResCharacterEvolution.Gold);

                Singleton<GameCharacterManager>.Instance.CharacterEvolution(pkResCharacterEvolution.CharacterUid, pkResCharacterEvolution.Rank);
                Singleton<GameCharacterManager>.Instance.UpdateSkillLevel(pkResCharacterEvolution.CharacterUid, pkResCharacterEvolution.LevelUpSkillIndexList, m_skillLevelUpdateInfos);
                Singleton<GameCharacterManager>.Instance.Victimized(pkResCharacterEvolution.VictimUid);
                ClearVictimSlots();
            }

            if (OnActionResultEvolution != null)
            {
                OnActionResultEvolution(pkResCharacterEvolution.Result, pkResCharacterEvolution.CharacterUid, pkResCharacterEvolution.Rank, pkResCharacterEvolution.VictimUid, m_skillLevelUpdateInfos);
            }
        }

        /// <summary>
        /// Relies on the list holding exactly MaxVictimCount entries from its initializer.
        /// </summary>
        private void ClearVictimSlots()
        {
            for (int i = 0; i < MaxVictimCount; ++i)
            {
                m_victimUIDs[i] = 0L;
            }
        }

        private void OnPkResStrengthenValidCheckForDevMode(PkResCharacterStrengthen pkResCharacterStrengthen)
        {
        }

		private void OnPkResEvolutionValidCheckForDevMode(PkResCharacterEvolution pkResCharacterEvolution)
		{
		}
	}
}
