/*
 * Holds the client's copy of one friend entry, built from a PkFriendInfo packet: the arena grade
 * is cast to ArenaGradeID and the representative character is wrapped in a GameCharacterInfo when
 * present. The constructor also builds the StrLastLogin text once, from the server time at that
 * moment, so the text does not change while the object lives. After construction, only
 * GiftRemainTime can change, through RefreshGiftRemainTime.
 */
using System;
using Protocol;

namespace ProjectRpg
{
    public class FriendInfo
    {
        /// <summary>
        /// Leaves every property at its default value, including a null Name and a zero FriendUid.
        /// </summary>
        public FriendInfo()
        {
            RepresentativeCharacterInfo = null;
        }

        public FriendInfo(PkFriendInfo pkFriendInfo)
        {
            FriendUid = pkFriendInfo.FriendUid;
            Name = pkFriendInfo.Name;
            Lv = pkFriendInfo.Lv;
            LastLoginTime = pkFriendInfo.LastLoginTime;
            GiftRemainTime = pkFriendInfo.GiftRemainTime;
            ArenaPoint = pkFriendInfo.ArenaPoint;
            ArenaGrade = (ArenaGradeID)pkFriendInfo.ArenaGrade;

            if (null != pkFriendInfo.RepresentativeCharacterInfo)
                RepresentativeCharacterInfo = new GameCharacterInfo(pkFriendInfo.RepresentativeCharacterInfo);
            else
                RepresentativeCharacterInfo = null;

            SetLastLogin();
        }

        public long FriendUid { get; private set; }
        public string Name { get; private set; }
        public int Lv { get; private set; }
        public DateTime LastLoginTime { get; private set; }
        public string StrLastLogin { get; private set; }
        public int ArenaPoint { get; private set; }
        public ArenaGradeID ArenaGrade { get; private set; }
        public TimeSpan GiftRemainTime { get; private set; }
        public GameCharacterInfo RepresentativeCharacterInfo { get; private set; }       

        public void RefreshGiftRemainTime(TimeSpan giftRemainTime)
        {
            GiftRemainTime = giftRemainTime;
        }

        /// <summary>
        /// Chooses the coarsest unit that applies. For example, 120 days gives the over-100 string,
        /// 3 days 5 hours gives the day string with 3, 0 days 5 hours gives the hour string with 5,
        /// and 40 minutes gives the moment string. A LastLoginTime later than server time makes the
        /// span negative, so Days and Hours are not positive and the moment string is chosen.
        /// </summary>
        void SetLastLogin()
        {
            TimeSpan ts = Singleton<ServerTime>.Instance.CurServerTime - LastLoginTime;

            if (100 <= ts.Days)
                StrLastLogin = Singleton<GameData>.Instance.GetString(StringID.UiCommonBefore100);
            else if (0 < ts.Days)
                StrLastLogin = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonBeforeDay), ts.Days);
            else if (0 < ts.Hours)
                StrLastLogin = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiCommonBeforeTime), ts.Hours);
            else
                StrLastLogin = Singleton<GameData>.Instance.GetString(StringID.UiCommonBeforeMoment);
        }

    }   

}
