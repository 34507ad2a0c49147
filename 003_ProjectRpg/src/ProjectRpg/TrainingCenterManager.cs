/*
 * Manages training slots keyed by slot index from 0; each is a TrainingSlotInfo whose UID is 0
 * when the slot is empty. The slot count starts at three and grows with the training building's
 * level up to twelve, and slots are only ever added. A separate UID list mirrors the character
 * UIDs of the last server slot list. Requests to place characters or collect exp go through
 * GameRequest. The responses update slots and characters before raising the events that listeners
 * use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace ProjectRpg
{
    public class TrainingCenterManager : Singleton<TrainingCenterManager>
    {
        public enum TrainingSlotState
        {
            Lock,
            Empty,
            Training,
            CanLvUp
        }

        public const int DefaultTrainingSlotCount = 3;
        public const int MaxTrainingSlotCount = 12;

        public event Action<PacketResultCode> OnActionRefreshTrainingSlotInfo;
        public event Action<PacketResultCode, long/* uid */> OnActionRecvTrainingExp;
        public event Action<long/* uid */> OnActionUpdateTrainingChar;

        private int m_curMaxSlotCount;
        private int m_gainExpPerHour;

        private readonly Dictionary<int, TrainingSlotInfo> m_trainingSlotInfos = new Dictionary<int, TrainingSlotInfo>();

        /// <summary>
        /// Filled with one entry per slot from server slot lists, or copied from a caller's UID
        /// list.
        /// </summary>
        private readonly List<long> m_trainingCharUidTempList = new List<long>();

        public int CurMaxTrainingSlotCount
        {
            get
            {
                return m_trainingSlotInfos.Count;
            }
        }

        public int GainExpPerHour
        {
            get
            {
                // The base rate is the constant truncated to int when Initialize runs; the village
                // bonus is added on every read, so its changes apply at once.
                return m_gainExpPerHour + VillageInfoManager.Instance.GetTrainingExpAdd();
            }
        }

        public void Initialize(List<PkTrainingSlotInfo> trainingSlotInfos)
        {
            m_gainExpPerHour = (int)GameData.Instance.GetConstantValue(FloatConstantID.TrainingSchoolDefaultPerExp);

            // Without server data, only the three default empty slots are ensured, and the UID
            // list is left as it was.
            if (trainingSlotInfos == null)
            {
                SetSlotCount(DefaultTrainingSlotCount);
                return;
            }

            // Server slot i fills key i, refreshing an existing entry in place. The dictionary is
            // not cleared, so keys beyond the server list keep their earlier contents.
            for (int i = 0; i < trainingSlotInfos.Count; i++)
            {
                SetSlotInfo(i, trainingSlotInfos[i]);
            }

            SetTempTrainingCharIds(trainingSlotInfos);
        }

        public void SetSlotCount(int slotCount)
        {
            for (int i = 0; i < slotCount; i++)
            {
                // Existing slots are left as they are, so a smaller count never removes slots.
                if (!m_trainingSlotInfos.ContainsKey(i))
                {
                    m_trainingSlotInfos.Add(i, new TrainingSlotInfo(null));
                }
            }
        }

        public void UpdateGameCharacterInfo(long uid, TimeSpan maxExpTimeSpan)
        {
            if (IsContainTrainingSlot(uid))
            {
                // Only a character currently in a slot has its max exp time updated and the event
                // raised.
                var slotInfo = GetTrainingSlotInfo(uid);
                slotInfo.UpdateMaxExpTime(maxExpTimeSpan);

                if (OnActionUpdateTrainingChar != null)
                {
                    OnActionUpdateTrainingChar(uid);
                }
            }
        }

        public TrainingSlotInfo GetTrainingSlotInfo(int slotNum)
        {
            TrainingSlotInfo slotInfo;
            if (m_trainingSlotInfos.TryGetValue(slotNum, out slotInfo))
            {
                return slotInfo;
            }

            return null;
        }

        public TrainingSlotInfo GetTrainingSlotInfo(long uid)
        {
            // Returns the first slot whose UID matches; with uid 0 that is an empty slot, so
            // IsContainTrainingSlot(0) is true whenever a slot is free.
            return m_trainingSlotInfos.Values.FirstOrDefault(slotInfo => slotInfo.UID == uid);
        }

        public bool IsContainTrainingSlot(long uid)
        {
            return GetTrainingSlotInfo(uid) != null;
        }

        public bool IsContainTrainingTempSlot(long uid)
        {
            return m_trainingCharUidTempList.Contains(uid);
        }

        public void ReqTrainingCharacter(List<long> trainingList)
        {
            // The caller's list is placed in the request as given.
            GameRequest.Instance.UpdateTrainingCharacter(new PkReqUpdateTrainingCharacter()
            {
                SlotCharacterUidList = trainingList
            });
        }

        public void ReqRecvTrainingExp(long uid)
        {
            GameRequest.Instance.RecvTrainingExp(new PkReqRecvTrainingExp()
            {
                CharacterUid = uid
            });
        }

        public bool HaveMaxExpSlot()
        {
            // Indexing 0 to Count - 1 relies on the keys being contiguous from 0, which
            // SetSlotCount and SetSlotInfo keep by adding keys from index 0 upward.
            for (int i = 0; i < m_trainingSlotInfos.Count; i++)
            {
                if (m_trainingSlotInfos[i].IsCanLvUp())
                {
                    return true;
                }
            }

            return false;
        }

        public void RefreshTrainingSlotInfoByTechLvUp()
        {
            List<long> trainingList = new List<long>();

            for (int i = 0; i < m_trainingSlotInfos.Count; i++)
            {
                // UIDs are collected in slot order, zeros included, so the server receives the
                // full slot layout.
                trainingList.Add(m_trainingSlotInfos[i].UID);
            }

            // The request is sent only if some slot holds a character, and it is queued; the
            // lambda keeps this list until it runs.
            if (trainingList.Any(uid => uid != 0))
            {
                GameRequest.Instance.EnqueueRequest(() => GameRequest.Instance.UpdateTrainingCharacter(new PkReqUpdateTrainingCharacter()
                {
                    SlotCharacterUidList = trainingList
                }));
            }
        }

        public void RefreshTrainingSlotInfoByEvolution(long uid)
        {
            if (IsContainTrainingSlot(uid))
            {
                TrainingSlotInfo slotInfo = GetTrainingSlotInfo(uid);
                slotInfo.RefreshByEvolution();
            }
        }

        public void ClearSlotInfo(long uid)
        {
            if (IsContainTrainingSlot(uid))
            {
                TrainingSlotInfo slotInfo = GetTrainingSlotInfo(uid);
                slotInfo.Clear();
            }
        }

        public void RefreshTempTrainingCharIds(List<long> trainingChrUidList)
        {
            m_trainingCharUidTempList.Clear();

            // A null list leaves the UID list empty.
            if (trainingChrUidList == null)
            {
                return;
            }

            foreach (var uid in trainingChrUidList)
            {
                m_trainingCharUidTempList.Add(uid);
            }
        }

        public int GetEmptySlotNum()
        {
            foreach (var slotData in m_trainingSlotInfos)
            {
                // Returns the key of the first slot with UID 0 in dictionary enumeration order, or
                // -1 when every slot is occupied.
                if (slotData.Value.UID == 0)
                {
                    return slotData.Key;
                }
            }
            return -1;
        }

        public void OnTrainingCenterBuildingLevelUp(int level)
        {
            if (CurMaxTrainingSlotCount >= MaxTrainingSlotCount)
            {
                return;
            }

            // Examples: level 1 gives 3 slots, level 5 gives 7, and level 10 and above give 12.
            int maxCount = DefaultTrainingSlotCount + level - 1;
            if (maxCount > MaxTrainingSlotCount)
            {
                maxCount = MaxTrainingSlotCount;
            }

            SetSlotCount(maxCount);
        }

        private void SetSlotInfo(int slotNum, PkTrainingSlotInfo trainingSlotInfo)
        {
            TrainingSlotInfo slotInfo;
            if (m_trainingSlotInfos.TryGetValue(slotNum, out slotInfo))
            {
                slotInfo.SetSlotInfo(trainingSlotInfo);
            }
            else
            {
                m_trainingSlotInfos.Add(slotNum, new TrainingSlotInfo(trainingSlotInfo));
            }
        }

        private void SetTempTrainingCharIds(List<PkTrainingSlotInfo> trainingSlotInfos)
        {
            m_trainingCharUidTempList.Clear();

            if (trainingSlotInfos == null)
            {
                return;
            }

            foreach (var slotInfo in trainingSlotInfos)
            {
                m_trainingCharUidTempList.Add(slotInfo.CharacterUid);
            }
        }

        private TrainingSlotState GetSlotState(int slotNum)
        {
            TrainingSlotInfo slotInfo = GetTrainingSlotInfo(slotNum);

            // Slot indexes not yet added read as Lock; an occupied slot is CanLvUp when its
            // IsCanLvUp reports true, otherwise Training.
            if (slotInfo == null)
            {
                return TrainingSlotState.Lock;
            }

            if (slotInfo.UID == 0)
            {
                return TrainingSlotState.Empty;
            }

            return slotInfo.IsCanLvUp() ? TrainingSlotState.CanLvUp : TrainingSlotState.Training;
        }

        private void OnResUpdateTrainingCharacter(PkResUpdateTrainingCharacter pkResUpdateTrainingCharacter)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResUpdateTrainingCharacter.Result, typeof(PkResUpdateTrainingCharacter).ToString()))
            {
                // On success the UID list and the slots follow the response by index, and slots
                // past its end keep their contents.
                SetTempTrainingCharIds(pkResUpdateTrainingCharacter.TrainingSlotList);

                if (pkResUpdateTrainingCharacter.TrainingSlotList != null)
                {
                    for (int i = 0; i < pkResUpdateTrainingCharacter.TrainingSlotList.Count; i++)
                    {
                        SetSlotInfo(i, pkResUpdateTrainingCharacter.TrainingSlotList[i]);
                    }
                }

                if (pkResUpdateTrainingCharacter.RemoveCharacterUpdateInfoList != null)
                {
                    GameCharacterManager.Instance.UpdateGameCharacterInfos(pkResUpdateTrainingCharacter.RemoveCharacterUpdateInfoList);
                }
            }

            // Listeners are told the result even when the check fails.
            if(OnActionRefreshTrainingSlotInfo != null) 
            {
                OnActionRefreshTrainingSlotInfo(pkResUpdateTrainingCharacter.Result);
            }
        }

        private void OnResRecvTrainingExp(PkResRecvTrainingExp pkResRecvTrainingExp)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResRecvTrainingExp.Result, typeof(PkResRecvTrainingExp).ToString()))
            {
                GameCharacterManager.Instance.UpdateGameCharacterInfo(pkResRecvTrainingExp.CharacterUpdateInfo);
            }

            if (OnActionRecvTrainingExp != null)
            {
                // Without character update info, the event carries uid 0.
                long uid = pkResRecvTrainingExp.CharacterUpdateInfo == null ? 0 : pkResRecvTrainingExp.CharacterUpdateInfo.Uid;
                OnActionRecvTrainingExp(pkResRecvTrainingExp.Result, uid);
            }
        }

        private void OnEnable()
        {
            GameRequest.Instance.OnResUpdateTrainingCharacter += OnResUpdateTrainingCharacter;
            GameRequest.Instance.OnResRecvTrainingExp += OnResRecvTrainingExp;
        }

        private void OnDisable()
        {
            // As in SummonedCreatureManager, detaching is skipped while the application quits.
            if (!GameRequest.IsApplicationIsQuitting)
            {
                GameRequest.Instance.OnResUpdateTrainingCharacter -= OnResUpdateTrainingCharacter;
                GameRequest.Instance.OnResRecvTrainingExp -= OnResRecvTrainingExp;
            }
        }
    }
}
