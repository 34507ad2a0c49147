/*
 * Keeps a game object's skills in three groups and routes cooldown and use requests to them. The
 * groups are an ordered list of active skills, passive skills plus one leader skill, and at most
 * one hidden skill. Active skills are found by ID with a linear search, so AddSkill refuses
 * duplicate IDs, and position 0 serves as the default skill for fallbacks. Cooldown methods act
 * only on the active list, never on the hidden skill. UseSkill and UseHiddenSkill refuse when the
 * owner is not alive, and clear the error-report log entry they set on every return path.
 */
namespace GameLogic
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    [Serializable]
    public class GocSkill : DAComponent
    {
        /// <summary>
        /// Ordered active skills. Position 0 is what GetDefaultSkillID returns, and GetSkillID
        /// falls back to it for indexes past the end.
        /// </summary>
        [SerializeField]private List<Skill> m_skillList = new List<Skill>();

        /// <summary>
        /// Non-leader passive records. Duplicate IDs are not checked, so adding the same ID twice
        /// stores two entries.
        /// </summary>
        [SerializeField]private List<PassiveSkill> m_passiveSkillList = new List<PassiveSkill>();

        /// <summary>
        /// Single leader slot, null until set. A later AddPassiveSkill call with isLeaderSkill true
        /// replaces it.
        /// </summary>
        [SerializeField]
        private GocSkill.PassiveSkill m_leaderSkill;

        /// <summary>
        /// Holds at most one skill, because AddHiddenSkill refuses once it is non-empty.
        /// UseHiddenSkill only reads index 0.
        /// </summary>
        [SerializeField]private List<Skill> m_hiddenSkillList = new List<Skill>();

        /// <summary>
        /// Returns false with no change when the ID is already present, which keeps IDs unique in
        /// the list. The skill is always appended, and slotIndex is passed only to SetOwner, not
        /// used as a list position.
        /// </summary>
        public bool AddSkill(Skill skill, int slotIndex)
        {
            SkillID id = (SkillID)skill.Id;

            if (IsHasSkill(id))
            {
                return false;
            }

            // 첫 번째로 추가되는 스킬은 무조건 default skill
            if (m_skillList.Count == 0)
            {
                skill.IsDefaultSkill = true; 
            }

            m_skillList.Add(skill);
            skill.SetOwner(GetOwnerGO(), slotIndex);

            return true;
        }

        /// <summary>
        /// Copies the arguments into a new record. isLeaderSkill decides whether it replaces the
        /// leader slot or is appended to the passive list, so the leader never shows up in
        /// GetPassiveSkills or GetPassiveSkillIDList.
        /// </summary>
        public void AddPassiveSkill(SkillID id, 
            LeaderSkillType leaderSkillType, 
            ElementalType leaderSkillElementalType, 
            BuffID buffId, 
            int buffLevel, 
            BuffID buffId1, 
            int buffLevel1, 
            BuffID buffId2, 
            int buffLevel2,
            bool isLeaderSkill)
        {
            PassiveSkill passiveSkill = new PassiveSkill();

            passiveSkill.Id = id;
            passiveSkill.LeaderSkillType = leaderSkillType;
            passiveSkill.LeaderSkillElementalType = leaderSkillElementalType;
            passiveSkill.BuffId = buffId;
            passiveSkill.BuffLevel = buffLevel;
            passiveSkill.BuffId1 = buffId1;
            passiveSkill.BuffLevel1 = buffLevel1;
            passiveSkill.BuffId2 = buffId2;
            passiveSkill.BuffLevel2 = buffLevel2;

            if (isLeaderSkill)
            {
                m_leaderSkill = passiveSkill;
            }
            else
            {
                m_passiveSkillList.Add(passiveSkill);
            }
         }

        public bool AddHiddenSkill(Skill skill)
        {
            // A second call returns false, keeps the first hidden skill, and never binds the new
            // skill to this owner.
            if (m_hiddenSkillList.Count > 0)
            {
                return false;
            }

            m_hiddenSkillList.Add(skill);
            skill.SetOwner(GetOwnerGO(), 0);

            return true;
        }



        /// <summary>
        /// Removes the first match, which is the only one since AddSkill keeps IDs unique. Removing
        /// index 0 makes the next skill the one GetDefaultSkillID returns.
        /// </summary>
        public bool DelSkill(SkillID skillID)
        {
            int findIndex = m_skillList.FindIndex(value => value.Id == (SecureEnum<SkillID>)skillID);
            
            if(findIndex == -1)
            {
                return false;
            }

            m_skillList.RemoveAt(findIndex);
            return true;
        }

        /// <summary>
        /// Sums the remaining cooldown of the active skills. For example, skills at 2, 0 and 3 give
        /// 5; an empty list gives 0.
        /// </summary>
        public int GetTotalCooltime()
        {
            int totalCooltime = 0;
            m_skillList.ForEach(skill =>
            {
                totalCooltime += skill.GetRemainCoolTime();
            });

            return totalCooltime;
        }

        public PassiveSkill GetLeaderSkill()
        {
            return m_leaderSkill;
        }

        /// <summary>
        /// Returns a new array, so resizing it leaves the list alone, but the elements are the same
        /// record objects.
        /// </summary>
        public PassiveSkill[] GetPassiveSkills()
        {
            return m_passiveSkillList.ToArray();
        }

        public List<SkillID> GetSkillIDList()
        {
            List<SkillID> resultList = new List<SkillID>();
            foreach(var skill in m_skillList)
            {
                resultList.Add((SkillID)skill.Id);
            }
            return resultList;
        }

        /// <summary>
        /// Only the upper bound is checked, so callers must pass a non-negative index. With two
        /// skills, index 5 returns the ID at position 0, or None if the list is empty.
        /// </summary>
        public SkillID GetSkillID(int skillIndex)
        {
            if(m_skillList.Count <= skillIndex)
            {
                return GetDefaultSkillID();
            }
            return (SkillID)m_skillList[skillIndex].Id;
        }

        public List<SkillID> GetPassiveSkillIDList()
        {
            List<SkillID> resultList = new List<SkillID>();
            foreach (var skill in m_passiveSkillList)
            {
                var secureSkillId = skill.Id;
                var skillId = (SkillID)secureSkillId;
                // Entries whose ID is None are skipped, so the result can be shorter than the
                // passive list.
                if ( skillId != SkillID.None)
                {
                    resultList.Add(skillId);
                }
            }
            return resultList;
        }

        public List<SkillStatus> GetSkillStatusList()
        {
            List<SkillStatus> resultList = new List<SkillStatus>();
            foreach (var skill in m_skillList)
            {
                resultList.Add(skill.GetSkillStatus());
            }
            return resultList;
        }

        /// <summary>
        /// Builds a snapshot of the owner's handle, one status per active skill in list order, and
        /// the passive IDs without None entries. The leader and hidden skills are not included.
        /// </summary>
        public EnemySkillInfo GetEnemySkillInfo()
        {
            EnemySkillInfo enemySkillInfo = new EnemySkillInfo();

            enemySkillInfo.Handle = GetOwnerGO().GetHandle();

            List<EnemySkillStatus> enemySkillStatusList = new List<EnemySkillStatus>();
            foreach (var skill in m_skillList)
            {
                enemySkillStatusList.Add(skill.GetEnemySkillStatus());
            }
            enemySkillInfo.EnemySkillStatusList = enemySkillStatusList.ToArray();

            enemySkillInfo.PassiveSkillIDList = this.GetPassiveSkillIDList().ToArray();

            return enemySkillInfo;
        }

        public SkillID GetDefaultSkillID()
        {
            if (m_skillList.Count == 0)
            {
                return SkillID.None;
            }
            return (SkillID)m_skillList[0].Id;
        }

        /// <summary>
        /// Returns null when nothing matches. IsReady returns false in that case, and both
        /// single-skill cooldown methods do nothing.
        /// </summary>
        public Skill GetSkill(SkillID skillID)
        {
            return m_skillList.Find(value => value.Id == (SecureEnum<SkillID>)skillID);
        }

        public bool IsHasSkill(SkillID skillID)
        {
            return m_skillList.Exists(value => value.Id == (SecureEnum<SkillID>)skillID);
        }

        public bool IsReady(SkillID skillID)
        {
            Skill skill = GetSkill(skillID);
            if (skill != null)
            {
                return skill.IsReady();
            }
            return false;
        }

        public void BeginCoolTime(SkillID skillID)
        {
            Skill skill = GetSkill(skillID);

            if (skill != null)
            {
                skill.BeginCoolTime();
            }
        }

        /// <summary>
        /// Starts the cooldown on every active skill; the hidden skill is not touched.
        /// </summary>
        public void BeginCoolTime()
        {
            m_skillList.ForEach(skill =>
            {
                skill.BeginCoolTime();
            });
        }
        
        public void ResetCoolTime(SkillID skillID, bool isSkill)
        {
            Skill skill = GetSkill(skillID);

            if (skill != null)
            {
                skill.ResetCoolTime(isSkill);
            }
        }

        public void ResetCoolTime(bool isSkill)
        {
            m_skillList.ForEach(skill =>
            {
                skill.ResetCoolTime(isSkill);
            });
        }

        /// <summary>
        /// Forwards to Skill.ReduceCoolTime with the isSkill flag, whereas DecreaseCooltime below
        /// calls Skill.DecreaseSkillCooltime without one.
        /// </summary>
        public void ReduceCooltime(int reduceTurn, bool isSkill)
        {
            m_skillList.ForEach(skill =>
            {
                skill.ReduceCoolTime(reduceTurn, isSkill);
            });
        }

        public void ProcessPreTurnPhase()
        {
            m_skillList.ForEach(skill =>
            {
                skill.ProcessPreTurnPhase();
            });
        }

        public void DecreaseCooltime(int reduceCooltime)
        {
            m_skillList.ForEach(skill =>
            {
                skill.DecreaseSkillCooltime(reduceCooltime);
            });
        }


        /// <summary>
        /// Same effect as ResetCoolTime(false).
        /// </summary>
        public void ResetCoolTime()
        {
            m_skillList.ForEach(skill =>
            {
                skill.ResetCoolTime(false);
            });
        }
        
        /// <summary>
        /// With no active skills the ID is None, so this returns false unless some skill has the ID
        /// None.
        /// </summary>
        public bool UseDefaultSkill(DAGameObject target, int step)
        {
            SkillID defaultSkillID = GetDefaultSkillID();
            return UseSkill(target, defaultSkillID, step);
        }

        public bool UseSkill(DAGameObject target, SkillID skillID, int skillStep)
        {
            ChrID targetChrID = ChrID.None;
            if (target != null)
            {
                targetChrID = (ChrID)target.GetComponent<GocAttribute>().ChrId;
            }
            // The entry describes the cast while it runs and is cleared before each return below,
            // including the early ones.
            ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameLogic, 0, string.Format("UseSkill : {0} to {1}. id{2}", this.GetOwnerGO().GetComponent<GocAttribute>().ChrId, targetChrID, skillID));

            // Dead owners cannot cast; this is checked only after the log entry is set.
            if (!GetOwnerGO().GetComponent<GocAttribute>().IsAlive)
            {
                ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic, 0);
                return false;
            }
            Skill skill = GetSkill(skillID);
            if (skill == null)
            {
                ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic, 0);
                return false;
            }
            bool result = skill.Execute(target, skillStep);
            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic, 0);
            return result;
        }

        public bool UseHiddenSkill(DAGameObject target, int skillStep)
        {
            if (m_hiddenSkillList.Count == 0)
            {
                return false;
            }

            // The target's ChrID is only used for the log text. A null target is allowed and is
            // logged as None.
            ChrID targetChrID = ChrID.None;
            if (target != null)
            {
                targetChrID = (ChrID)target.GetComponent<GocAttribute>().ChrId;
            }
            Skill skill = m_hiddenSkillList[0];
            if (skill == null)
            {
                return false;
            }
            // Unlike UseSkill, the entry is set only after a hidden skill is found, so the early
            // returns above leave nothing to clear.
            ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameLogic, 0, string.Format("UseHiddenSkill : {0} to {1}. id{2}", this.GetOwnerGO().GetComponent<GocAttribute>().ChrId, targetChrID, skill.Id));

            if (!GetOwnerGO().GetComponent<GocAttribute>().IsAlive)
            {
                ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic, 0);
                return false;
            }

            bool result = skill.Execute(target, skillStep);
            ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic, 0);
            return result;
        }

        /// <summary>
        /// Data record for a passive or leader skill, with up to three buff ID and level pairs
        /// stored in Secure wrappers. AddPassiveSkill assigns every field, so the None and 0
        /// initial values only remain on records built elsewhere.
        /// </summary>
        public class PassiveSkill
        {
            public SecureEnum<SkillID> Id = SkillID.None;
            public SecureEnum<LeaderSkillType> LeaderSkillType = global::LeaderSkillType.None;
            public SecureEnum<ElementalType> LeaderSkillElementalType = ElementalType.None;

            public SecureEnum<BuffID> BuffId = BuffID.None;
            public SecureInteger BuffLevel = 0;

            public SecureEnum<BuffID> BuffId1 = BuffID.None;
            public SecureInteger BuffLevel1 = 0;

            public SecureEnum<BuffID> BuffId2 = BuffID.None;
            public SecureInteger BuffLevel2 = 0;

        }
    }
}
