/*
 * Holds a client-side snapshot of one guild: emblem, levels, master, member count, attendance
 * state and learned guild skills. Two packet types fill it. PkGuildInfo updates only the summary
 * fields, while PkResGuildInfo also sets the description, attendance values, ranking and skill
 * list. It also derives the master and member count from the member list. Clone gives a shallow
 * copy, and SetGuildSkill and the attendance setters patch individual values between refreshes.
 */
using System;
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    public class GuildInfo : ICloneable
    {
        #region Constructor
        public GuildInfo()
        {
            Clear();
        }

        public GuildInfo(PkGuildInfo pkGuildInfo)
        {
            RefreshInfo(pkGuildInfo);
        }

        public GuildInfo(PkResGuildInfo pkResGuildInfo)
        {
            RefreshInfo(pkResGuildInfo);
        }
        #endregion

        #region Properties
        public GuildEmblemBasicID	            EmblemBasicID           { get; private set; }
        public GuildEmblemPatternID	            EmblemPatternID         { get; private set; }
        public int					            EmblemBasicColorIdx     { get; private set; }
        public int					            EmblemPatternColorIdx   { get; private set; }
        public int								GuildMemberNum			{ get; private set; }
        public int					            MasterLv				{ get; private set; }
        public int					            GuildLv					{ get; private set; }
        public string				            MasterName				{ get; private set; }
        public string				            Name					{ get; private set; }
        public string				            Desc					{ get; private set; }
        public long					            Uid						{ get; private set; }
        public int                              MaxGuildMember          { get; private set; }
        public int                              Exp                     { get; private set; }  // 길드 경험치
        public bool                             IsAttendance            { get; private set; }
        public int                              YesterdayAttendanceNum  { get; private set; }
        public bool                             IsRecvAttendanceReward  { get; private set; }
        public int                              GuildSkillPoint         { get; private set; }
        public int                              Ranking                 { get; private set; }
        public GuildAttendanceID                GuildAttendanceRewardId { get; private set; }

        #endregion

        /// <summary>
        /// Only SetGuildSkill, RefreshInfo(PkResGuildInfo) and Clear change this list.
        /// </summary>
        readonly List<GuildSkillInfo> m_guildSkillInfoList = new List<GuildSkillInfo>();

        public object Clone()
        {
            // MemberwiseClone copies the reference to m_guildSkillInfoList, so a clone and its
            // original share one skill list and see each other's SetGuildSkill changes.
            return MemberwiseClone();
        }

        public void SetAttendance(bool isAttendance)
        {
            IsAttendance = isAttendance;
        }

        public void SetRecvAttendanceReward(bool isRecvReward)
        {
            IsRecvAttendanceReward = isRecvReward;
        }
        public int GetGuildSkillLv(GuildSkillID guildSkillId)
        {
            foreach (GuildSkillInfo info in m_guildSkillInfoList)
            {
                if (info.GuildSkillID == guildSkillId)
                {
                    // Returns the level of the first entry with that id; an absent skill reads as
                    // level 0.
                    return info.SkillLv;
                }
            }

            return 0;
        }

        public void SetGuildSkill(int skillId, int lv)
        {
            // Ids outside GuildSkillID are ignored, so server ids the client enum lacks leave the
            // list unchanged.
            if ( Enum.IsDefined(typeof(GuildSkillID), skillId) == false )
            {
                return;
            }

            GuildSkillID guildSkillId = (GuildSkillID) skillId;

            // A level of 0 is treated as not learned, so a new entry is appended before the loop
            // below applies lv to the first matching entry.
            if ( GetGuildSkillLv(guildSkillId) == 0 )
            {   // 스킬을 새로 배운 경우
                m_guildSkillInfoList.Add(new GuildSkillInfo(guildSkillId, lv));
            }

            foreach (GuildSkillInfo info in m_guildSkillInfoList)
            {
                if (info.GuildSkillID == guildSkillId)
                {
                    info.SetLevel(lv);
                    break;
                }
            }
        }

        public void RefreshInfo(PkGuildInfo pkGuildInfo)
        {
            // A null packet resets to the cleared state instead of keeping stale data.
            if (pkGuildInfo == null)
            {
                Clear();
                return;
            }

            // Desc, Exp, attendance values, skill points, ranking and the skill list are not in
            // this packet and keep their previous values.
            EmblemBasicID		= (GuildEmblemBasicID)pkGuildInfo.EmblemId1;
            EmblemPatternID		= (GuildEmblemPatternID)pkGuildInfo.EmblemId2;
            EmblemBasicColorIdx	= pkGuildInfo.Color1;
            EmblemPatternColorIdx = pkGuildInfo.Color2;
            GuildMemberNum		= pkGuildInfo.GuildMemberNum;
            MasterLv			= pkGuildInfo.MasterLv;
            MasterName			= pkGuildInfo.MasterName;
            Name				= pkGuildInfo.Name;
            Uid					= pkGuildInfo.Uid;
            GuildLv				= pkGuildInfo.Lv;
            MaxGuildMember      = pkGuildInfo.MaxGuildMember;
        }

        public void RefreshInfo(PkResGuildInfo pkResGuildInfo)
        {
            if (pkResGuildInfo == null)
            {
                Clear();
                return;
            }

            EmblemBasicID           = (GuildEmblemBasicID)pkResGuildInfo.EmblemId1;
            EmblemPatternID         = (GuildEmblemPatternID)pkResGuildInfo.EmblemId2;
            EmblemBasicColorIdx     = pkResGuildInfo.Color1;
            EmblemPatternColorIdx   = pkResGuildInfo.Color2;
            Name                    = pkResGuildInfo.Name;
            Uid                     = pkResGuildInfo.GuildUid;
            Desc                    = pkResGuildInfo.Desc;
            GuildLv                 = pkResGuildInfo.Lv;
            MaxGuildMember          = pkResGuildInfo.MaxGuildMember;
            Exp                     = pkResGuildInfo.Exp;
            GuildSkillPoint         = pkResGuildInfo.Sp;
            IsAttendance            = pkResGuildInfo.IsAttendance;
            YesterdayAttendanceNum  = pkResGuildInfo.YesterdayAttendanceNum;
            IsRecvAttendanceReward  = pkResGuildInfo.IsRecvAttendanceReward;
            Ranking                 = pkResGuildInfo.GuildRanking;

            // An undefined reward id leaves the previous GuildAttendanceRewardId in place.
            if (Enum.IsDefined(typeof(GuildAttendanceID), pkResGuildInfo.GuildAttendanceRewardId))
            {
                GuildAttendanceRewardId = (GuildAttendanceID)pkResGuildInfo.GuildAttendanceRewardId;
            }

            // The skill list is cleared and then filled from the packet.
            m_guildSkillInfoList.Clear();
            // Entries are appended one per packet item without merging, so duplicate ids in the
            // packet stay duplicated.
            SetGuildSkillInfo(pkResGuildInfo.GuildSkillList);
            // Overwrites MasterLv, MasterName and GuildMemberNum, which this packet does not carry
            // directly.
            SetGuildMemberInfo(pkResGuildInfo.MemberList);
        }

        public void Clear()
        {
            EmblemBasicID		    = GuildEmblemBasicID.None;
            EmblemPatternID		    = GuildEmblemPatternID.None;
            // Default emblem color indices used when no guild data is present.
            EmblemBasicColorIdx	    = 7;
            EmblemPatternColorIdx   = 9;
            GuildMemberNum		    = 0;
            MasterLv			    = 0;
            GuildLv				    = 0;
            GuildSkillPoint         = 0;
            MasterName			    = string.Empty;
            Name				    = string.Empty;
            Uid					    = 0;
            // Desc, Exp, MaxGuildMember, attendance values, ranking and GuildAttendanceRewardId
            // are not reset here and keep their values.
            m_guildSkillInfoList.Clear();
        }
        
        void SetGuildMemberInfo(List<PkGuildMemberInfo> memberInfos)
        {
            // Master info and count are reset first, so a null list leaves them at 0 and empty.
            MasterLv = 0;
            MasterName = string.Empty;
            GuildMemberNum = 0;

            if (memberInfos == null)
            {
                return;
            }

            // Every listed member counts, including the master.
            GuildMemberNum = memberInfos.Count;

            foreach (PkGuildMemberInfo memberInfo in memberInfos)
            {
                // If several members are flagged GuildMaster, the last one in the list wins; if
                // none is, the master fields stay empty.
                if (memberInfo.MemberClass == GuildMemberClass.GuildMaster)
                {
                    MasterLv = memberInfo.Lv;
                    MasterName = memberInfo.Name;
                }
            }
        }

        void SetGuildSkillInfo(List<PkGuildSkillInfo> pkSkillInfos)
        {
            // A null list leaves the skill list as it is, which is empty right after RefreshInfo
            // clears it.
            if (pkSkillInfos == null)
            {
                return;
            }

            foreach (PkGuildSkillInfo skillInfo in pkSkillInfos)
            {
                m_guildSkillInfoList.Add(new GuildSkillInfo(skillInfo));
            }
        }

    }
}
