/*
 * Handles the guild-creation tab. It takes a name and a description from two input fields, checks
 * each when its field reports done, and keeps only input that passes. A name that passes also
 * starts a server duplicate-name check right away, and the answer arrives through GameRequest's
 * OnResCheckGuildName. Choosing an emblem opens GuildEmblemUI, whose selection event feeds
 * SetEmblem. OnClickCreateGuild checks the player level and the name again, then sends the stored
 * name, description, emblem IDs and colors in one ReqCreateGuild call.
 */
using UnityEngine;
using Protocol;
using UnityEngine.UI;

namespace ProjectRpg
{
	public class GuildCreateTabUI : BaseUI
	{
		[SerializeField] private CustomInputFieldUI		m_guildNameInputFieldUI;
		[SerializeField] private CustomInputFieldUI		m_guildDescInputFieldUI;
		[SerializeField] private RawImage				m_emblemBg;
		[SerializeField] private RawImage				m_emblemIcon;

		[SerializeField] private Text					m_reqLv;
		[SerializeField] private Text					m_cost;

		private bool									m_isDuplicated;
		/// <summary>
		/// Holds a name only after it passed the length and banned-word checks. It is emptied at
		/// the start of each name input and when the tab closes.
		/// </summary>
		private string									m_inputGuildName;
		/// <summary>
		/// Holds the banned-word-filtered version of the description, not the raw input.
		/// </summary>
		private string									m_inputGuildDesc;

		/// <summary>
		/// The emblem IDs and color indexes are always the last values given to SetEmblem.
		/// ReqCreateGuild sends them as ints.
		/// </summary>
		private GuildEmblemBasicID						m_emblemBgID;
		private GuildEmblemPatternID					m_emblemIconID;

		private int										m_basicEmblemColorIdx;
		private int										m_patternEmblemColorIdx;

		public override void	Initialize()
		{
			base.Initialize();

			m_guildNameInputFieldUI.Initialize();
			m_guildNameInputFieldUI.SetupUI(TouchInputType.GuildName);
			m_guildDescInputFieldUI.Initialize();
			m_guildDescInputFieldUI.SetupUI(TouchInputType.GuildDesc);

			m_inputGuildName = string.Empty;
			m_inputGuildDesc = string.Empty;

			m_emblemBg.texture = null;
			m_emblemIcon.texture = null;

			m_emblemBgID		= GuildEmblemBasicID.GuildEmblemBasic01;
			m_emblemIconID		= GuildEmblemPatternID.GuildEmblemPattern01;

			// The "N0" format adds group separators with no decimals, so a cost of 100000 shows as
			// "100,000" in a culture that uses commas.
			m_cost.text		= string.Format("{0:N0}", Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GoldCostForCreateGuild));

			float needLevel = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.NeedLevelForCreateGuild);
			// The guide string receives the required level as its {0} argument. OnClickCreateGuild
			// shows the same text when the player's level is too low.
			m_reqLv.text	= string.Format(Singleton<GameData>.Instance.GetString(StringID.UiGuildFoundationGuide), needLevel);
		}

		public void		Setup()
		{
			SetActive(true);

			// Resets the preview and the stored choice to basic emblem 01 with pattern 01,
			// background color index 0 and pattern color index 1.
			SetEmblem(GuildEmblemBasicID.GuildEmblemBasic01, GuildEmblemPatternID.GuildEmblemPattern01, 0, 1);
			m_guildNameInputFieldUI.ClearText();
			m_guildDescInputFieldUI.ClearText();
		}

		protected override void	OnWillBeClosed()
		{
			base.OnWillBeClosed();
			m_guildNameInputFieldUI.CloseUI();
			m_guildDescInputFieldUI.CloseUI();
			// Clears stored input so a reopened tab cannot submit text from an earlier visit.
			m_inputGuildName = string.Empty;
			m_inputGuildDesc = string.Empty;
		}

		protected override void	OnChainActions()
		{
			base.OnChainActions();
			Singleton<GameRequest>.Instance.OnResCheckGuildName += OnResCheckGuildName;
			m_guildNameInputFieldUI.OnActionDone += OnDoneInputGuildName;
			m_guildDescInputFieldUI.OnActionDone += OnDoneInputGuildDesc;
		}

		protected override void	OnUnchainActions()
		{
			base.OnUnchainActions();
			// The GameRequest unsubscribe is skipped during application quit. The input-field
			// handlers are always removed.
			if (!Singleton<GameRequest>.IsApplicationIsQuitting)
			{
				Singleton<GameRequest>.Instance.OnResCheckGuildName -= OnResCheckGuildName;
			}
			m_guildNameInputFieldUI.OnActionDone -= OnDoneInputGuildName;
			m_guildDescInputFieldUI.OnActionDone -= OnDoneInputGuildDesc;
		}

		private void 	OnResCheckGuildName(PkResCheckGuildName pkResCheckGuildName)
		{
			// When CheckPacketResult passes, the name is reported usable. A
			// PacketResultCode.GuildName result instead shows the duplicate-name message.
			if (NetEventErrorHandler.CheckPacketResult(pkResCheckGuildName.Result, typeof(PkResCheckGuildName).ToString()))
			{
				// 사용가능한 이름입니다.
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildMakingNameOK));
			}
			else if (pkResCheckGuildName.Result == PacketResultCode.GuildName)
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildMakingNameOverlap));
			}
		}

		private void	SetEmblem(GuildEmblemBasicID emblemBasic, GuildEmblemPatternID emblemPattern, int basicColorIdx, int patternColorIdx)
		{
			m_emblemBg.texture		= Singleton<GameData>.Instance.GetGuildEmblemBasicIcon(emblemBasic);
			m_emblemIcon.texture	= Singleton<GameData>.Instance.GetGuildEmblemPatternIcon(emblemPattern);

			m_emblemBg.color = GameConstant.GetEmblemColor(basicColorIdx);
			m_emblemIcon.color = GameConstant.GetEmblemColor(patternColorIdx);

			m_emblemBgID			= emblemBasic;
			m_emblemIconID			= emblemPattern;
			m_basicEmblemColorIdx	= basicColorIdx;
			m_patternEmblemColorIdx	= patternColorIdx;
		}

		private void	OnDoneInputGuildName(TouchInputType inputType, string message)
		{
			// The stored name is cleared first, so an empty or rejected input leaves no earlier
			// name behind.
			m_inputGuildName = string.Empty;

			if (string.IsNullOrEmpty(message) == true)
			{
				return;
			}

			// Length is checked before banned words. Each failure clears the field and shows its
			// own dialog.
			if (false == StringExtention.IsValidLengthForGuildName(message))
			{
				m_guildNameInputFieldUI.ClearText();
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildNameCreationInvisibility));
				return;
			}
			if (false == BanWordFilter.IsValidName(message))
			{
				m_guildNameInputFieldUI.ClearText();
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupNotUseWord));
				return;
			}

			m_inputGuildName = message;
			// A name that passed both checks goes straight to the server duplicate check, with no
			// separate button press.
			OnClickRedundancyCheck();
		}

		private void		OnDoneInputGuildDesc(TouchInputType inputType, string message)
		{
			// The stored description is cleared first, so any rejected input leaves it empty,
			// which the create request then sends.
			m_inputGuildDesc = string.Empty;

			if (string.IsNullOrEmpty(message) == true)
			{
				return;
			}

			if (false == StringExtention.IsValidLengthForDesc(message))
			{
				m_guildDescInputFieldUI.ClearText();
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupOverText));
				return;
			}

			string	filterdText;
			// The filtered text, not the typed message, is what gets stored and later sent.
			if (false == BanWordFilter.TryGetFilterdValidText(message, out filterdText))
			{
				m_guildDescInputFieldUI.ClearText();
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupNotUseWord));
				return;
			}

			m_inputGuildDesc = filterdText;
		}

		public void		OnClickRedundancyCheck()
		{
			// The name is empty here when nothing valid has been entered since the last reset.
			if (string.IsNullOrEmpty(m_inputGuildName))
			{
				// 유효한 이름을 넣어주세요.
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildMakingNameEmpty));
			}
			else
			{
				Singleton<GameRequest>.Instance.CheckGuildName(
					new PkReqCheckGuildName { GuildName = m_inputGuildName });
			}
		}

		public void	OnClickEmeblemChoice()
		{
			GuildEmblemUI guildEmblemUI = UIManager.Instance.LoadUI<GuildEmblemUI>();
			// SetEmblem is subscribed to the picker's selection event, so the chosen IDs and
			// colors update both the preview and the stored fields.
			guildEmblemUI.OnActionSelectEmblem += SetEmblem;
		}

		public void OnClickCreateGuild()
		{
			float needLevel = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.NeedLevelForCreateGuild);
			// The player level is compared against a float constant. For example, level 9 against
			// 10.0 is refused with the guide message.
			if (Singleton<PlayerInfo>.Instance.Level < needLevel)
			{
				UIManager.Instance.OpenSystemDialog(string.Format(Singleton<GameData>.Instance.GetString(StringID.UiGuildFoundationGuide),
				                                                  needLevel));
				return;
			}

			// The name is checked again here because the stored value is the only one sent. The
			// order is empty, then length, then banned words.
			if (string.IsNullOrEmpty(m_inputGuildName))
			{
				// 유효한 이름을 넣어주세요.
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildMakingNameEmpty));
				return;
			}
			if (false == StringExtention.IsValidLengthForGuildName(m_inputGuildName))
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGuildNameCreationInvisibility));
				return;
			}
			if (false == BanWordFilter.IsValidName(m_inputGuildName))
			{
				UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupNotUseWord));
				return;
			}

			// The emblem enum IDs are cast to int for the request. The description may be empty.
			Singleton<GuildManager>.Instance.ReqCreateGuild(m_inputGuildName, m_inputGuildDesc, (int)m_emblemBgID, (int)m_emblemIconID, m_basicEmblemColorIdx, m_patternEmblemColorIdx);
		}
	}
}
