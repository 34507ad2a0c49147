/*
 * Base for friend rows. It fills the shared level, name, last-login, arena point and character
 * icon widgets from a FriendInfo and keeps that info for the derived rows' button handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public abstract class ItemFriendBase : BaseUI
    {
        [SerializeField] protected RawImage m_charIcon       = null;
        [SerializeField] protected Text     m_strLv          = null;
	    [SerializeField] protected Text     m_strName        = null;
        [SerializeField] protected Text     m_strLogin       = null;
        [SerializeField] protected Text     m_strArena       = null;
        
        public long FriendID { get; protected set; }

        protected FriendInfo m_friendInfo;
        
        public virtual void SetData(FriendInfo info)
        {
            m_friendInfo = info;

            // Each text widget is set only when assigned, so row prefabs may leave any of them
            // out; the icon is always set.
            if( m_strLv != null )
                m_strLv.text = info.Lv.ToString();
            if( m_strName != null )
                m_strName.text = info.Name;
            if( m_strLogin != null )
                m_strLogin.text = info.StrLastLogin;
            if( m_strArena != null )
                m_strArena.text = info.ArenaPoint.ToString();
            FriendID = info.FriendUid;

            // A friend with no representative character passes null to GetCharacterIcon.
            CharacterData data = info.RepresentativeCharacterInfo == null ? null : info.RepresentativeCharacterInfo.CharacterData;
            m_charIcon.texture = GameData.GetCharacterIcon(data);
        }
    }
}
