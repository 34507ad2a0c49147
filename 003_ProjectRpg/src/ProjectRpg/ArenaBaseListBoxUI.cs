/*
 * Shows one opponent row in an arena list and starts a battle from it. SetUpPlayerInfo stores the
 * rival's level, name, user id and defence id, while only derived classes can assign the match
 * type and rival data id. A click checks the arena ticket cost, then either passes all four values
 * to OnActionSelectArenaBattle or offers the cash shop when tickets are short. Closing the row
 * drops every subscriber.
 */
using System;
using Protocol;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;

namespace ProjectRpg
{
    public class ArenaBaseListBoxUI : BaseUI
    {
        /// <summary>
        /// Guild label with a two-layer emblem: a background texture and a pattern texture, each
        /// tinted on its own.
        /// </summary>
        [Serializable]
        public class GuildInfo
        {
            [SerializeField] private RawImage m_emblemBg;
            [SerializeField] private RawImage m_emblemIcon;
            [SerializeField] private Text m_guildName;

            public void SetGuildInfo(string guildName, int emblemId1, int emblemId2, int color1, int color2)
            {
                // A null or empty name clears the label and hides both emblem layers, so no emblem
                // textures or colors are looked up.
                if (string.IsNullOrEmpty(guildName))
                {
                    m_guildName.text = string.Empty;
                    m_emblemBg.gameObject.SetActive(false);
                    m_emblemIcon.gameObject.SetActive(false);
                }
                else
                {
                    m_guildName.text = guildName;
                    m_emblemBg.gameObject.SetActive(true);
                    m_emblemIcon.gameObject.SetActive(true);
                    // The int ids are cast straight to the emblem enums; color1 tints the
                    // background and color2 the pattern.
                    m_emblemBg.texture = GameData.Instance.GetGuildEmblemBasicIcon((GuildEmblemBasicID)emblemId1);
                    m_emblemIcon.texture = GameData.Instance.GetGuildEmblemPatternIcon((GuildEmblemPatternID)emblemId2);
                    m_emblemBg.color = GameConstant.GetEmblemColor(color1);
                    m_emblemIcon.color = GameConstant.GetEmblemColor(color2);
                }
            }
        }

        public ArenaMatchType ArenaMatchType { get; protected set; }
        public long UserID { get; protected set; }
        public int RivalDataID { get; protected set; }
        public long DefenceUid { get; protected set; }

        [SerializeField] protected Text m_lv;
        [SerializeField] protected Text m_name;
        [SerializeField] protected RawImage m_chrIcon;

        public event Action<ArenaMatchType, long, int, long> OnActionSelectArenaBattle;

        /// <summary>
        /// -1 marks the cost as not yet read.
        /// </summary>
        private int m_needArenaTicket = -1;
        public int NeedArenaTicket
        {
            get
            {
                // Reads the float constant on first access and truncates it to int, e.g. 2.0
                // becomes 2; later calls return the cached value.
                if (m_needArenaTicket < 0)
                {
                    m_needArenaTicket = (int)GameData.Instance.GetConstantValue(FloatConstantID.NeedArenaTicketForArenaBattle);
                }

                return m_needArenaTicket;
            }
        }

        public void SetUpPlayerInfo(string name, int lv, long userId, long defenceUid = 0L)
        {
            m_lv.text = lv.ToString();
            m_name.text = name;

            UserID = userId;
            DefenceUid = defenceUid;
        }

        public void OnClickArenaBattle()
        {
            // Friend matches pass without tickets; every other match type needs at least
            // NeedArenaTicket.
            if(EnoughArenaTicket())
            {
                if (OnActionSelectArenaBattle != null)
                    OnActionSelectArenaBattle(ArenaMatchType, UserID, RivalDataID, DefenceUid);
            }
            else
            {
                if(PlayerInfo.Instance.ArenaTicket < NeedArenaTicket)
                {
                    // Shows the ticket-shortage alert, whose confirm action opens the cash shop.
                    UIManager.Instance.OpenSystemDialog(GameData.Instance.GetString(StringID.UiAlertPopupArenaTicketLack), () => UIManager.Instance.OpenShopUI(ShopType.CashShop), null, UILayer.None);
                }
            }
        }

        protected override void OnWillBeClosed()
        {
            base.OnWillBeClosed();
            // Clearing the event releases the list's handler, so a closed row can no longer start
            // a battle.
            OnActionSelectArenaBattle = null;
        }

        private bool EnoughArenaTicket()
        {
            if (ArenaMatchType == ArenaMatchType.Friend)
            {
                return true;
            }

            return PlayerInfo.Instance.ArenaTicket >= NeedArenaTicket;
        }

        protected int GetGainHonorPoint()
        {
            // Honor awarded for a win at the player's current arena grade.
            return Singleton<ArenaInfoManager>.Instance.GetArenaVictoryHonorAmount(Singleton<ArenaInfoManager>.Instance.ArenaGrade);
        }
    }
}
