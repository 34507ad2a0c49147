/*
 * Turns a friend-search response from the server into a read-only view. The constructor copies the
 * nested friend record into a new FriendInfo, copies the arena rank, points, attack and defence
 * win/lose/draw counts and the two friendship flags, and converts the defence deck ids into ChrID
 * values. All properties have private setters, so after construction only the deck list's contents
 * can still change.
 */
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace ProjectRpg
{
    /// ------------------------------------------------------------------------------------------------
    /// <summary>
    /// 친구 검색 정보입니다.
    /// </summary>
    /// ------------------------------------------------------------------------------------------------
    public class FindFriendInfo
    {
        private readonly List<ChrID> m_defenceDeckChrIdList;

        //---------------------------------------------------------------------------------------------
        public FindFriendInfo(PkResFindFriend pkResFindFriend)
        {
            // A new FriendInfo is built from the nested record rather than keeping the protocol
            // object.
            FriendInfo = new FriendInfo(pkResFindFriend.FriendInfo);

            ArenaRank = pkResFindFriend.ArenaRank;
            ArenaPoint = pkResFindFriend.ArenaPoint;
            ArenaWin = pkResFindFriend.ArenaWin;
            ArenaLose = pkResFindFriend.ArenaLose;
            ArenaDraw = pkResFindFriend.ArenaDraw;
            ArenaDefenceWin = pkResFindFriend.ArenaDefenceWin;
            ArenaDefenceLose = pkResFindFriend.ArenaDefenceLose;
            ArenaDefenceDraw = pkResFindFriend.ArenaDefenceDraw;
            IsFriend = pkResFindFriend.IsFriend;
            IsFriendRequest = pkResFindFriend.IsFriendRequest;

            //---------------------------
            if (pkResFindFriend.DefenceDeckCharacterIdList != null)
            {
                // The list is sized to the response count, and each id is cast to ChrID without
                // checking that the value names a declared member, so unknown ids from the server
                // pass through unchanged.
                m_defenceDeckChrIdList = new List<ChrID>(pkResFindFriend.DefenceDeckCharacterIdList.Count);
                foreach (var chrIdFromProtocol in pkResFindFriend.DefenceDeckCharacterIdList)
                    m_defenceDeckChrIdList.Add((ChrID)chrIdFromProtocol);
            }
            else
            {
                // A missing list becomes an empty one, so DefenceDeckChrIdList is never null and
                // callers can iterate without a check.
                m_defenceDeckChrIdList = new List<ChrID>();
            }
        }

        //---------------------------------------------------------------------------------------------
        public FriendInfo FriendInfo { get; private set; }

        //---------------------------------------------------------------------------------------------
        public int ArenaRank { get; private set; } // 랭킹 0이면 순위없음

        //---------------------------------------------------------------------------------------------
        public int ArenaPoint { get; private set; }

        //---------------------------------------------------------------------------------------------
        public int ArenaWin { get; private set; } // 승리

        //---------------------------------------------------------------------------------------------
        public int ArenaLose { get; private set; } // 패배

        //---------------------------------------------------------------------------------------------
        public int ArenaDraw { get; private set; } // 무승부

        //---------------------------------------------------------------------------------------------
        public int ArenaDefenceWin { get; private set; } // 수비 성공

        //---------------------------------------------------------------------------------------------
        public int ArenaDefenceLose { get; private set; } // 수비 실패

        //---------------------------------------------------------------------------------------------
        public int ArenaDefenceDraw { get; private set; } // 수비 비김

        //---------------------------------------------------------------------------------------------
        public bool IsFriend { get; private set; }

        //---------------------------------------------------------------------------------------------
        public bool IsFriendRequest { get; private set; }


        //---------------------------------------------------------------------------------------------
        public IList<ChrID> DefenceDeckChrIdList
        {
            // Returns the instance's own list, not a copy, so changes made through the IList are
            // seen by every holder of this FriendInfo.
            get { return (m_defenceDeckChrIdList); }
        }
    }
}
