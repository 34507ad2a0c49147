/*
 * Holds a uid, nickname, remaining time and an optional GameCharacterInfo. The second constructor
 * reads these from a PkFriendRepresentativeCharacterInfo packet and forwards them to the first.
 */
using System;
using Protocol;

namespace ProjectRpg
{
    public class RepresentativeCharacterInfo
    {
        public RepresentativeCharacterInfo(long uid, string nick, TimeSpan remainTime, PkCharacterInfo pkCharacterInfo)
        {
            Uid = uid;
            Nickname = nick;
            RemainTime = remainTime;
            // A null packet character gives a null CharacterInfo rather than a wrapped empty one.
            CharacterInfo = null != pkCharacterInfo ? new GameCharacterInfo(pkCharacterInfo) : null;
        }

        public RepresentativeCharacterInfo(PkFriendRepresentativeCharacterInfo pkInfo)
            : this(pkInfo.FriendUid, pkInfo.Nickname, pkInfo.RemainTime, pkInfo.RepresentativeCharacterInfo)
        {
        }

        public long Uid { get; private set; }
        public string Nickname { get; private set; }
        public TimeSpan RemainTime { get; private set; }
        public GameCharacterInfo CharacterInfo { get; private set; }
    }
}
