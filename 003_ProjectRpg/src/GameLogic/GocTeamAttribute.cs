/*
 * Team membership is a single IsNpc flag. GocTeamAttribute treats two objects as allies when their
 * flags match, and it consults GocAttribute to report NPC bosses. CharacterGroup keeps a team's
 * roster in insertion order together with up to two leaders, and Initialize empties it for reuse.
 */
using System;

namespace GameLogic
{
    //====================================================
    // 캐릭터의 팀을 가진 컴포넌트
    //====================================================
    [Serializable]
    public class GocTeamAttribute : DAComponent
    {
        public SecureBool IsNpc = (SecureBool)false;

        public bool IsNpcBoss()
        {
            var chrAtt = GetOwnerGO().GetComponent<GocAttribute>();
            if (chrAtt == null)
                return false;
            // Both conditions must hold, and an owner without a GocAttribute never counts as a
            // boss.
            return IsNpc && chrAtt.IsBoss;
        }

		public bool IsAlly(DAGameObject obj)
		{
            var teamAtt = obj.GetComponent<GocTeamAttribute>();
		    // obj must carry a GocTeamAttribute; a player character and an NPC are never allies.
		    bool bAlly = IsNpc == teamAtt.IsNpc;
            return bAlly;
        }
    }


    [Serializable]
    public class CharacterGroup
    {
        [UnityEngine.SerializeField]
        DAGameObject m_leader;
        
        [UnityEngine.SerializeField]
        DAGameObject m_leader2;
        
        [UnityEngine.SerializeField]
        System.Collections.Generic.List<DAGameObject> m_characterList = new System.Collections.Generic.List<DAGameObject>();


        public void Initialize()
        {
            m_characterList.Clear();
            m_leader = null;
            m_leader2 = null;
        }
        
        public void AddCharacter(DAGameObject chr, bool isLeader)
        {
            if (isLeader)
            {
                // Leaders fill m_leader first and then m_leader2; a third leader is only added to
                // the list.
                if (m_leader == null)
                {
                    m_leader = chr;
                }
                else if (m_leader2 == null)
                {
                    m_leader2 = chr;
                }
            }
            
            // Every character goes into the list whether or not it is a leader, and duplicates are
            // not checked.
            m_characterList.Add(chr);
        }


        public DAGameObject GetLeader()
        {
            return m_leader;
        }


        public DAGameObject GetLeader2()
        {
            return m_leader2;
        }

        public System.Collections.Generic.List<DAGameObject> GetCharacterList()
        {
            return m_characterList;
        }
    }
}
