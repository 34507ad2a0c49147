/*
 * Gathers three child lists (own characters, friend characters and summoned creatures) into one
 * panel for choosing a battle party, and re-raises their picks through its own events. Initialize
 * must run first. SetupCharacterList then passes the same deck info to each child and shows either
 * the arena group or the friend group. Select and SelectFriend apply a pick and then redraw the
 * disabled-slot images of both character lists. Character and friend handlers are attached in
 * OnChainActions, while the summon list receives its callback on each refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocol;

namespace ProjectRpg
{
	public class SelectBattleCharacterListUI : BaseUI
	{
		/// <summary>
		/// バトルで選択されたフレンドのUID
		/// </summary>
		public long SelectFriendID { get; private set; }

		[SerializeField] private SelectBattleCharacterCutomListUI m_characterlistUI;
		[SerializeField] private SelectBattleFriendCutomListUI m_friendListUI;
		[SerializeField] private SelectBattleSmonListSnap m_summonList;
		[SerializeField] private ArenaUserInfo m_arenaUserInfo;
		[SerializeField] private GameObject m_arenaGroup;
		[SerializeField] private GameObject m_friendGroup;

		[SerializeField] private Text m_friendListGroupText;

		SummonedCreatureID m_selectSmonId;

		/// <summary>
		/// キャラクター選択時
		/// </summary>
		public event Action<long> OnActionCharacterSelect;

		/// <summary>
		/// フレンドのキャラクター選択時
		/// </summary>
		public event Action<long, GameCharacterInfo> OnActionFriendCharacterSelect;

		/// <summary>
		/// スモン選択時
		/// </summary>
		public event Action<SummonedCreatureID> OnActionSmonSelect;

		public override void Initialize()
		{
			base.Initialize();
			m_summonList.Initialize();
			m_characterlistUI.Initialize();
			m_friendListUI.Initialize();
		}

		public void SetupUI(SelectBattleCharacterUI.BattleType battleType)
		{
			SetFriendListGroupText(battleType);
		}

		/// <summary>
		/// 所持キャラのリストをセットアップ
		/// </summary>
		/// <param name="characterInfos">キャラクター情報</param>
		/// <param name="deckInfo">デッキ情報</param>
		/// <param name="dungeonId">ダンジョンID</param>
        public void SetupCharacterList(
            IEnumerable<GameCharacterInfo> characterInfos, 
            CharacterDeckInfo deckInfo, 
            DungeonID dungeonId)
		{
			// The summon callback is passed here on every refresh, so summon picks reach
			// OnActionSmonSelect without any hookup in OnChainActions.
			m_summonList.RefreshSmonList(deckInfo, OnEventSmonSelect);
			m_characterlistUI.SetupUI(characterInfos, deckInfo, dungeonId);
			m_friendListUI.SetDeckInfo(deckInfo);

			GroupEnable(deckInfo.Type);

			// Resets the cached friend pick so that one from an earlier setup is not reported;
			// only SelectFriend sets it again.
			SelectFriendID = 0L;
		}

		/// <summary>
		/// フレンドの代表キャラクターをセットアップ
		/// </summary>
		/// <param name="representativeChrInfoList">フレンドの代表キャラ情報</param>
		public void SetFriendList(List<RepresentativeCharacterInfo> representativeChrInfoList, DungeonID dungeonId)
		{
			m_friendListUI.SetFriendList(representativeChrInfoList, dungeonId);
		}

		/// <summary>
		/// キャラを選択
		/// </summary>
		/// <param name="uid">キャラクターのUID</param>
		/// <param name="isSelect">true で選択</param>
		public void Select(long uid, bool isSelect)
		{
			m_characterlistUI.Select(uid, isSelect);
			// The slot images are redrawn after the pick is applied, so they reflect the new
			// selection on both lists.
			m_characterlistUI.RefreshDisableSlotImage();
			m_friendListUI.RefreshDisableSlotImage();
		}

		/// <summary>
		/// フレンドのキャラクターを選択
		/// </summary>
		/// <param name="friendUid">フレンドのUID</param>
		/// <param name="isSelect">true で選択</param>
		public void SelectFriend(long friendUid, bool isSelect)
		{
			m_friendListUI.SelectFriend(friendUid, isSelect);

			// Reads the friend list's own selected ID instead of storing friendUid, so this
			// property always matches what that list reports, including after a deselect.
			SelectFriendID = m_friendListUI.SelectFriendID;

			m_characterlistUI.RefreshDisableSlotImage();
			m_friendListUI.RefreshDisableSlotImage();
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();
			// The child lists are closed after the base close logic runs.
			m_characterlistUI.CloseUI();
			m_friendListUI.CloseUI();
		}

		protected override void OnChainActions()
		{
			base.OnChainActions();
			// These handlers are removed in OnUnchainActions, so each chain call must be paired
			// with an unchain to avoid double raising.
			m_characterlistUI.OnActionCharacterSelect += OnEventCharacterSelect;
			m_friendListUI.OnActionClickItem += OnEventFriendSelect;
		}

		protected override void OnUnchainActions()
		{
			base.OnUnchainActions();
			m_characterlistUI.OnActionCharacterSelect -= OnEventCharacterSelect;
			m_friendListUI.OnActionClickItem -= OnEventFriendSelect;
		}

		/// <summary>
		/// 自分のキャラクター選択
		/// </summary>
		void OnEventCharacterSelect(long uid)
		{
			// Raising the event without this check would throw when nothing has subscribed.
			if (OnActionCharacterSelect != null)
				OnActionCharacterSelect(uid);
		}

		/// <summary>
		/// フレンドのキャラクター選択
		/// </summary>
		void OnEventFriendSelect(long friendUid, GameCharacterInfo characterInfo)
		{
			if (OnActionFriendCharacterSelect != null)
				OnActionFriendCharacterSelect(friendUid, characterInfo);
		}

		/// <summary>
		/// スモン選択
		/// </summary>
		void OnEventSmonSelect(SummonedCreatureID smonId)
		{
			if (OnActionSmonSelect != null)
				OnActionSmonSelect(smonId);
		}

		void GroupEnable(DeckType deckType)
		{
			// Exactly one group is active: ArenaAttack shows the arena group, and every other deck
			// type shows the friend group.
			m_arenaGroup.SetActive(deckType == DeckType.ArenaAttack);
			m_friendGroup.SetActive(deckType != DeckType.ArenaAttack);

			if (deckType == DeckType.ArenaAttack)
				SetArenaInfo();
		}

		void SetFriendListGroupText(SelectBattleCharacterUI.BattleType battleType)
		{
			// For battle types other than these two cases, the header text is left as it was.
			switch (battleType)
			{
				case SelectBattleCharacterUI.BattleType.Battle_Dungeon:
					m_friendListGroupText.text = Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyFriendHeroList);
					break;
				case SelectBattleCharacterUI.BattleType.Battle_GuildDungeon:
					m_friendListGroupText.text = Singleton<GameData>.Instance.GetString(StringID.UiExplorationReadyGuildHeroList);
					break;
			}
		}

		void SetArenaInfo()
		{
			// The arena grade number is cast to ArenaGradeID to find grade data, and that data
			// selects the rank icon.
			ArenaGradeData data = Singleton<GameData>.Instance.GetArenaGradeData((ArenaGradeID)Singleton<ArenaInfoManager>.Instance.ArenaGrade);
			m_arenaUserInfo.m_RankImage.texture = Singleton<GameData>.Instance.GetArenaGradeIcon(data);
			// Ranking and score come from PlayerInfo rather than from the grade data.
			m_arenaUserInfo.m_rank.text = Singleton<PlayerInfo>.Instance.ArenaRanking.ToString();
			m_arenaUserInfo.m_score.text = Singleton<PlayerInfo>.Instance.ArenaScore.ToString();
		}

		/// <summary>
		/// Serializable lets Unity show these three fields as one nested group in the inspector.
		/// </summary>
		[Serializable]
		public class ArenaUserInfo
		{
			[SerializeField] public RawImage m_RankImage;
			[SerializeField] public Text m_score;
			[SerializeField] public Text m_rank;			
		}
	}
}
