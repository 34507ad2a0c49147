/*
 * Keeps a set of UIDs of characters flagged as new. Adding a UID that is already flagged changes
 * nothing, and clearing one removes only that flag.
 */
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    public class CharacterNewChecker
    {
        #region 필드

        private readonly HashSet<long> m_newCharacterCheckSet = new HashSet<long>();
        #endregion //필드


        #region 공개 메서드

        public void AddNewCharacter(PkCharacterInfo pkCharacterInfo)
        {
            // Only the packet's UID is kept.
            m_newCharacterCheckSet.Add(pkCharacterInfo.Uid);
        }

        public void ClearNewCharacterCheckSet()
        {
            m_newCharacterCheckSet.Clear();
        }

        public void ClearNewCharacterCheck(long characterUid)
        {
            m_newCharacterCheckSet.Remove(characterUid);
        }

        public bool IsExistNewCharacter()
        {
            return m_newCharacterCheckSet.Count > 0;
        }

        public bool IsNewCharacter(long uid)
        {
            return m_newCharacterCheckSet.Contains(uid);
        }
        #endregion //공개 메서드
    }
}
