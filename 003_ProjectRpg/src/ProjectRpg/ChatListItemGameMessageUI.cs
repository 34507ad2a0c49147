/*
 * Builds one chat list row for a game event from an integer parameter list, where the first entry
 * picks the message type and the later entries are read by position as IDs, ranks or levels.
 * SetGameMessage hands off to a builder for that type. Each builder loads child pieces under this
 * object through LoadChatPieceUI: a text piece, then a hero or equipment piece for most types.
 * Each loaded piece's measured width is added to m_width. LoadChatPieceUI records every piece so
 * OnWillBeClosed can destroy them, and routes clicks on hero and item pieces to OnEventClick.
 * Initialize must run first, because it fetches the flow layout group that SetGameMessage uses.
 */
using System;
using System.Collections.Generic;

namespace ProjectRpg
{
    internal class ChatListItemGameMessageUI : ChatListItemUI
    {
        /// <summary>
        /// Used both as the flow layout's spacing and as the gap AddSpacingToWidth adds between
        /// pieces, so the computed width matches the layout; at zero no gaps are added.
        /// </summary>
        private const float ChatPieceSpacing = 0f;

        private UnityEngine.UI.Extensions.FlowLayoutGroup m_flowLayoutGroup;
        private string m_nickname;
        private List<int> m_paramList;
        /// <summary>
        /// Running sum of piece widths, reset to zero at the start of each accepted SetGameMessage;
        /// GetWidth adds the base margin on top.
        /// </summary>
        private float m_width;
        /// <summary>
        /// Holds every piece LoadChatPieceUI loaded for this row; it is emptied only in
        /// OnWillBeClosed, after each piece is destroyed.
        /// </summary>
        private readonly List<BaseUI> m_chatPieceList = new List<BaseUI>();

        /// <summary>
        /// Raised with the stored nickname and the full parameter list when any hero or item piece
        /// of this row is clicked.
        /// </summary>
        public event Action<string, List<int>> OnActionClick;

        public override void Initialize()
        {
            base.Initialize();

            m_flowLayoutGroup = gameObject.GetComponent<UnityEngine.UI.Extensions.FlowLayoutGroup>();
        }

        /// <summary>
        /// Returns false for a null or empty list, an unknown type, or missing game data. Layout of
        /// the list: [0] type. For Summon, Evolution and Synthesis: [1] character ID, [2] rank. For
        /// Equipment: [1] equipment ID, [2] strengthen level, [3] and [4] raw rank and rarity. For
        /// SecretDungeon: [1] dungeon ID. For TrialAllClear: [1] optional level.
        /// </summary>
        public bool SetGameMessage(int id, string nickname, List<int> param)
        {
            m_nickname = nickname;
            m_paramList = param;
            // Nickname and list are stored before this check, so a rejected call still replaces
            // the values a later click would report.
            if (param == null || param.Count == 0)
                return false;

            SetItemID(id);
            m_flowLayoutGroup.Spacing = ChatPieceSpacing;
            m_width = 0f;

            ChatProtocol.GameMessageType type = (ChatProtocol.GameMessageType)param[0];
            switch (type)
            {
                case ChatProtocol.GameMessageType.Summon:
                    return SetCharacterInfoMessage(type, nickname, (ChrID)param[1], param[2], GameConstant.ChatColor.SummonGameMessage);
                case ChatProtocol.GameMessageType.Evolution:
                    return SetCharacterInfoMessage(type, nickname, (ChrID)param[1], param[2], GameConstant.ChatColor.EvolutionGameMessage);
                case ChatProtocol.GameMessageType.Synthesis:
                    return SetCharacterInfoMessage(type, nickname, (ChrID)param[1], param[2], GameConstant.ChatColor.SynthesisGameMessage);
                case ChatProtocol.GameMessageType.Equipment:
                    EquipmentID equipID = (EquipmentID)param[1];
                    int strlv = param[2];
                    // Rank and rarity shown are computed from the equipment ID together with the
                    // raw entries, not taken straight from the list.
                    int equipRank = GameLogic.CharacterAttributeCalculator.GetRank(equipID, param[3]);
                    RarityType rarity = GameLogic.CharacterAttributeCalculator.GetRarityType(equipID, (RarityType)param[4]);
                    return SetEquipmentInfoMessage(nickname, equipID, strlv, equipRank, rarity, GameConstant.ChatColor.EquipStrengthenMessage);
                case ChatProtocol.GameMessageType.SecretDungeon:
                    return SetSecretDungeonInfoMessage(nickname, (SecretDungeonID)param[1], GameConstant.ChatColor.SecretDungeonGameMessage);
                case ChatProtocol.GameMessageType.TrialAllClear:
                    // Only this case allows a one-entry list. For example, [TrialAllClear] gives
                    // level 0, shown as normal, while [TrialAllClear, 2] gives level 2, shown as
                    // hard.
                    int level = param.Count >= 2 ? param[1] : 0;
                    return SetTrialAllClearMessage(nickname, level, GameConstant.ChatColor.TrialAllClearGameMessage);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Row width is the summed piece widths plus ExtraWidthMargin; for example, text 180 plus
        /// hero 150 plus 20 gives 350.
        /// </summary>
        public float GetWidth()
        {
            return m_width + ExtraWidthMargin;
        }

        /// <summary>
        /// Clears subscribers and the stored list, then destroys every piece this row loaded, so
        /// none of them outlives the row or keeps calling OnEventClick.
        /// </summary>
        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();

            OnActionClick = null;
            m_paramList = null;

            foreach (BaseUI chatPiece in m_chatPieceList)
                chatPiece.DestroyUI();
            m_chatPieceList.Clear();
        }

        /// <summary>
        /// One shared handler for all clickable pieces of the row; it forwards the context stored
        /// by SetGameMessage.
        /// </summary>
        private void OnEventClick()
        {
            if (OnActionClick != null)
                OnActionClick(m_nickname, m_paramList);
        }

        /// <summary>
        /// Adds spacing only once something has been measured, so the first piece adds none and n
        /// pieces add n-1 gaps.
        /// </summary>
        private void AddSpacingToWidth()
        {
            if (m_width > 0.0f)
                m_width += ChatPieceSpacing;
        }

        /// <summary>
        /// The character is checked before any piece is loaded, so a false return leaves no pieces
        /// behind. The localized format receives nickname as {0} and rank as {1}. A piece that
        /// fails to load is skipped and adds no width, yet the method still returns true.
        /// </summary>
        private bool SetCharacterInfoMessage(ChatProtocol.GameMessageType type, string chatNick, ChrID chrID, int rank, UnityEngine.Color color)
        {
            CharacterData chrData = Singleton<GameData>.Instance.GetCharacterData(chrID);
            if (chrData == null || chrID == ChrID.Unset)
                return false;

            ChatPieceTextUI textUI = LoadChatPieceUI<ChatPieceTextUI>();
            if (textUI)
            {
                switch (type)
                {
                    case ChatProtocol.GameMessageType.Summon:
                        textUI.SetText(string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChattingNoticeSummon), chatNick, rank), color);
                        AddSpacingToWidth();
                        m_width += textUI.GetTextWidth();
                        break;
                    case ChatProtocol.GameMessageType.Evolution:
                        textUI.SetText(string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChattingNoticeEvolution), chatNick, rank), color);
                        AddSpacingToWidth();
                        m_width += textUI.GetTextWidth();
                        break;
                    case ChatProtocol.GameMessageType.Synthesis:
                        textUI.SetText(string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChattingNoticeMix), chatNick, rank), color);
                        AddSpacingToWidth();
                        m_width += textUI.GetTextWidth();
                        break;
                }
            }

            ChatPieceHeroInfoUI characterUI = LoadChatPieceUI<ChatPieceHeroInfoUI>();
            if (characterUI)
            {
                characterUI.SetHeroInfo(chrData, rank);
                AddSpacingToWidth();
                m_width += characterUI.GetWidth();
            }

            return true;
        }

        /// <summary>
        /// Same pattern as the character message: the format receives nickname and strengthen
        /// level, and the item piece shows the equipment name with the computed rank. It returns
        /// true even if a piece fails to load.
        /// </summary>
        private bool SetEquipmentInfoMessage(string chatNick, EquipmentID equipID, int strengthenLv, int rank, RarityType rarity, UnityEngine.Color color)
        {
            EquipmentData equipData = Singleton<GameData>.Instance.GetEquipmentData(equipID);
            if (equipData == null)
                return false;

            ChatPieceTextUI textUI = LoadChatPieceUI<ChatPieceTextUI>();
            if (textUI)
            {
                textUI.SetText(string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChattingNoticeItemEnchant), chatNick, strengthenLv), color);
                AddSpacingToWidth();
                m_width += textUI.GetTextWidth();
            }

            ChatPieceItemInfoUI equipUI = LoadChatPieceUI<ChatPieceItemInfoUI>();
            if (equipUI)
            {
                equipUI.SetEquipmentInfo(equipData, rank, rarity);
                AddSpacingToWidth();
                m_width += equipUI.GetWidth();
            }

            return true;
        }

        /// <summary>
        /// The hero is found through the dungeon ID and is shown with its BirthRank, since the
        /// parameter list carries no rank for this type.
        /// </summary>
        private bool SetSecretDungeonInfoMessage(string chatNick, SecretDungeonID secretDungeonID, UnityEngine.Color color)
        {
            ChrID chrID = Singleton<GameData>.Instance.GetHeroChrID(secretDungeonID);
            CharacterData chrData = Singleton<GameData>.Instance.GetCharacterData(chrID);
            if (chrData == null || chrID == ChrID.Unset)
                return false;

            ChatPieceTextUI textUI = LoadChatPieceUI<ChatPieceTextUI>();
            if (textUI)
            {
                textUI.SetText(string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChattingNoticeDungeon), chatNick), color);
                AddSpacingToWidth();
                m_width += textUI.GetTextWidth();
            }

            ChatPieceHeroInfoUI characterUI = LoadChatPieceUI<ChatPieceHeroInfoUI>();
            if (characterUI)
            {
                characterUI.SetHeroInfo(chrData, chrData.BirthRank);
                AddSpacingToWidth();
                m_width += characterUI.GetWidth();
            }

            return true;
        }

        /// <summary>
        /// Loads only a text piece, so this message has no clickable part and never raises
        /// OnActionClick. A level above zero reads as hard; zero or below reads as normal. This
        /// method never returns false.
        /// </summary>
        private bool SetTrialAllClearMessage(string chatNick, int dungeonLevel, UnityEngine.Color color)
        {
            ChatPieceTextUI textUI = LoadChatPieceUI<ChatPieceTextUI>();
            if (textUI)
            {
                string mode = dungeonLevel > 0 ? Singleton<GameData>.Instance.GetString(StringID.UiCommonHard) : Singleton<GameData>.Instance.GetString(StringID.UiCommonNormal);

                textUI.SetText(string.Format(Singleton<GameData>.Instance.GetString(StringID.UiChattingNoticeTrialCaveClear), chatNick, mode), color);
                AddSpacingToWidth();
                m_width += textUI.GetTextWidth();
            }

            return true;
        }

        /// <summary>
        /// Loads a T as a child of this game object and returns null on failure without recording
        /// anything. Hero and item pieces get their click hooked to OnEventClick, and every loaded
        /// piece is recorded for destruction on close.
        /// </summary>
        private T LoadChatPieceUI<T>() where T : BaseUI
        {
            T chatPieceUI = UIManager.Instance.LoadBaseUIToParent<T>(gameObject);
            if (chatPieceUI == null)
                return null;

            ChatPieceHeroInfoUI heroInfoUI = chatPieceUI as ChatPieceHeroInfoUI;
            if (heroInfoUI)
            {
                heroInfoUI.OnActionClick += OnEventClick;
            }
            ChatPieceItemInfoUI itemInfoUI = chatPieceUI as ChatPieceItemInfoUI;
            if (itemInfoUI)
            {
                itemInfoUI.OnActionClick += OnEventClick;
            }

            m_chatPieceList.Add(chatPieceUI);
            return chatPieceUI;
        }
    }
}
