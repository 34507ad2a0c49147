/*
 * Shows another player's profile popup (name, level, arena grade and representative character) and
 * sets up the action buttons that fit where it was opened. SetupUI must be called first. It stores
 * the FindFriendInfo that every click handler reads, picks a button group, and caches that group's
 * buttons in the four Button fields. Chat users get request, visit, defence-deck and block
 * buttons, while search results get only the request button and the other three fields are left
 * null. Clicks hand work to FriendManager, VisitPlayerInfo, UIManager and ChatManager, and
 * closing, going back or blocking destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    public class CommonUserInfoUI : PopupBaseUI
    {

        /// <summary>
        /// Selects the layout in SetupButtonGroup: ChatUser uses ButtonGroup1 and FindFriend uses
        /// ButtonGroup2.
        /// </summary>
        public enum UiType
        {
            ChatUser,
            FindFriend,
        }

        [System.Serializable]
        class ButtonGroup1
        {
            [SerializeField] GameObject m_rootObject = null;
            [SerializeField] Button m_reqFriendButton = null;
            [SerializeField] Button m_visitButton = null;
            [SerializeField] Button m_defenceDeckButton = null;
            [SerializeField] Button m_blockButton = null;

            public void SetupButton(out Button reqFriend,out Button visit,out Button defenceDeck,out Button block)
            {
                m_rootObject.SetActive(true);

                reqFriend = m_reqFriendButton;
                visit = m_visitButton;
                defenceDeck = m_defenceDeckButton;
                block = m_blockButton;                          
            }

            public void Deactive()
            {
                m_rootObject.SetActive(false);
            }
        }


        [System.Serializable]
        class ButtonGroup2
        {
            [SerializeField] GameObject m_rootObject = null;
            [SerializeField] Button m_reqFriendButton = null;
            

            public void SetupButton(out Button reqFriend, out Button visit, out Button defenceDeck, out Button block)
            {
                m_rootObject.SetActive(true);

                reqFriend = m_reqFriendButton;
                visit = null;
                defenceDeck = null;
                block = null;
            }

            public void Deactive()
            {
                m_rootObject.SetActive(false);
            }
        }


        [SerializeField] CharacterBaseSlotUI m_slotUI = null;
        [SerializeField] Text m_levelText = null;
        [SerializeField] Text m_nameText = null;
        [SerializeField] RawImage m_arenaGradeIcon = null;
        [SerializeField] Text m_arenaGradeText = null;
        [SerializeField] ButtonGroup1 m_buttonGroup1 = null;
        [SerializeField] ButtonGroup2 m_buttonGroup2 = null;


        /// <summary>
        /// Filled by SetupButtonGroup from whichever group is active; a field is null when that
        /// group has no such button.
        /// </summary>
        Button m_reqFriendButton = null;
        Button m_visitButton = null;
        Button m_defenceDeckButton = null;
        Button m_blockButton = null;

        /// <summary>
        /// Set by SetupUI; the click handlers return early while it is still null.
        /// </summary>
        FindFriendInfo m_findFriendInfo = null;

        


        /// <summary>
        /// findFriendInfo and its FriendInfo are dereferenced at once, so neither may be null. The
        /// level text is the localized label followed by the level formatted with N0, e.g. 1234
        /// shows as "1,234" in cultures that group with commas.
        /// </summary>
        public void SetupUI(UiType uiType,FindFriendInfo findFriendInfo)
        {
            m_findFriendInfo = findFriendInfo;

            //닉네임
            m_nameText.text = findFriendInfo.FriendInfo.Name;

            //레벨

            m_levelText.text = String.Format("{0}{1:N0}", Singleton<GameData>.Instance.GetString(StringID.UiCommonLv), findFriendInfo.FriendInfo.Lv);

            //투기장 등급
            if (ArenaGradeID.None != findFriendInfo.FriendInfo.ArenaGrade)
            {
                // The grade lookup runs only for a real grade; for None the else branch hides the
                // icon and shows a no-info string instead.
                var arenaGradeData = Singleton<GameData>.Instance.GetArenaGradeData(findFriendInfo.FriendInfo.ArenaGrade);

                m_arenaGradeIcon.gameObject.SetActive(true);
                m_arenaGradeIcon.texture = Singleton<GameData>.Instance.GetArenaGradeIcon(arenaGradeData);
                m_arenaGradeText.text = Singleton<GameData>.Instance.GetString(arenaGradeData.GradeName);

            }
            else
            {
                m_arenaGradeIcon.gameObject.SetActive(false);
                m_arenaGradeText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupUserInfoArenaNoInfo);
            }


            //캐릭터슬롯

            var chrInfo = findFriendInfo.FriendInfo.RepresentativeCharacterInfo;

            // With no representative character the slot is reset, so a character from an earlier
            // setup does not stay visible.
            if (null == chrInfo)
            {
                m_slotUI.ResetUI();
            }
            else
            {
                m_slotUI.SetCharacterInfo(chrInfo.CharacterData, chrInfo.Rank, chrInfo.Level, chrInfo.StrengthenLevel,chrInfo.IsAwaken,false);
            }


            //버튼셋업
            SetupButtonGroup(uiType);
            // Must run after SetupButtonGroup, because that call is what assigns
            // m_reqFriendButton.
            RefreshReqFriendButton();
            
        }


        public void OnClickCloseButton()
        {
            DestroyUI();
        }

        public void OnClickReqFriendButton()
        {
            if(null == m_findFriendInfo)
            {
                return;
            }

            Singleton<FriendManager>.Instance.RequestFriend(m_findFriendInfo.FriendInfo.FriendUid);
        }


        public void OnClickVisitButton()
        {
            // A visit also needs a current scene UI; without one the click does nothing.
            if(null == m_findFriendInfo || null == UIManager.Instance.CurrentSceneUi)
            {
                return;
            }

            Singleton<VisitPlayerInfo>.Instance.ReqVisit(m_findFriendInfo.FriendInfo.FriendUid);
        }

        public void OnClickDefenceDeckButton()
        {
         

            if (null == m_findFriendInfo)
            {
                return;
            }

            // Opens the defence-deck popup on this popup's root layer and passes the deck
            // character ids, arena rank and point, and the win/lose/draw totals for both attacking
            // and defending.
            var ui = UIManager.Instance.LoadUI<CommonArenaDefenceInfoUI>(GetRootUILayer());

            if(null != ui)
            {
                ui.SetupUI(m_findFriendInfo.DefenceDeckChrIdList, m_findFriendInfo.ArenaRank, m_findFriendInfo.ArenaPoint, 
                    m_findFriendInfo.ArenaWin, m_findFriendInfo.ArenaLose, m_findFriendInfo.ArenaDraw, 
                    m_findFriendInfo.ArenaDefenceWin, m_findFriendInfo.ArenaDefenceLose, m_findFriendInfo.ArenaDefenceDraw);
            }
        }

        public void OnClickBlockButton()
        {
            if (null == m_findFriendInfo)
            {
                return;
            }

            // Asks for confirmation first; UserBlock is passed as the dialog callback, so the
            // block happens only through that dialog.
            UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupChattingBlock),UserBlock,null,GetRootUILayer());
        }



        protected override void OnEventBackButton()
        {
            DestroyUI();
        }




        void SetupButtonGroup(UiType uiType)
        {
            // Any other UiType changes neither group and leaves the cached buttons as they were.
            switch (uiType)
            {
                case UiType.ChatUser:
                {
                    m_buttonGroup1.SetupButton(out m_reqFriendButton, out m_visitButton, out m_defenceDeckButton, out m_blockButton);
                    m_buttonGroup2.Deactive();
                }
                break;

                case UiType.FindFriend:
                {
                    m_buttonGroup1.Deactive();
                    m_buttonGroup2.SetupButton(out m_reqFriendButton, out m_visitButton, out m_defenceDeckButton, out m_blockButton);
                }
                break;
            }

            // The button is null when ButtonGroup2 is active, so this only applies to the chat
            // layout; it is enabled only if VisitPlayerInfo allows a visit in the current scene.
            if(null != m_visitButton)
            {
                m_visitButton.interactable = Singleton<VisitPlayerInfo>.Instance.CanVisitInCurrentScene();
            }
        }
        

        void RefreshReqFriendButton()
        {
            if(null == m_reqFriendButton)
            {
                return;
            }

            // Disabled when the player is already a friend.
            m_reqFriendButton.interactable = !m_findFriendInfo.IsFriend;
        }


        void UserBlock()
        {
            if(null == m_findFriendInfo)
            {
                return;
            }

            // Blocks by name rather than uid, then closes the popup.
            Singleton<ChatManager>.Instance.AddBlockUser(m_findFriendInfo.FriendInfo.Name);
            DestroyUI();
        }
    }
}
