using System;
using TouchScript;
using TouchScript.Gestures;
using UnityEngine;

namespace ProjectRpg {
	/// <summary> 게임 옵션 정보 </summary>
	public class GameOptionInfo : Singleton<GameOptionInfo> {
		/// <summary> 게임 옵션 단계 </summary>
		public enum EnumGameOption { Low, High }

		/// <summary> PlayerPrefs Key : Language </summary>
		public const string OptionKeyLanguage = "Language";
		/// <summary> PlayerPrefs Key : SelectedServerName </summary>
		public const string OptionServerName = "ServerName";
		/// <summary> PlayerPrefs Key : TimeScale </summary>
		public const string OptionKeyBattleTimeScale = "BattleTimeScale";
		/// <summary> PlayerPrefs Key : GraphicQuality </summary>
		public const string OptionGraphicQuality = "GraphicQualityEx3";
		/// <summary> PlayerPrefs Key : GameFrame </summary>
		public const string OptionGameFrame = "GameFrame3";
		/// <summary> PlayerPrefs Key : Character 효과음 Option </summary>
		public const string OptionCharacterSfx = "CharacterSfx";
		/// <summary> 캐릭터 효과음 : 기본값 </summary>
		public const int DefaultOptionCharacterSfx = 1;
		/// <summary> PlayerPrefs Key : Auto Close </summary>
		public const string OptionScreenAutoClose = "AutoClose";
		/// <summary> PlayerPrefs Key : Battle End Alarm </summary>
		public const string OptionBattleEndAlarm = "BattleEndAlarm";
		/// <summary> 전투종료 알람 : 기본값 </summary>
		public const int DefaultBattleEndAlarm = 0;
		/// <summary> PlayerPrefs Key : Mute Bgm </summary>
		public const string OptionMuteBgm = "MuteBgm";
		/// <summary> PlayerPrefs Key : Mute SfxSound </summary>
		public const string OptionMuteSfxSound = "MuteSfxSound";
		/// <summary> PlayerPrefs Key : Last Play DungeonId </summary>
		public const string OptionLastPlayDungeonId = "LastPlayDungeonId";
		/// <summary> PlayerPrefs Key : Battle Fail Guide Day </summary>
		public const string OptionBattleFailGuideDay = "BattleFailGuideDay";
		/// <summary> PlayerPrefs Key : 마지막으로 접속한 상대 Arena Uid </summary>
		public const string OptionLastArenaDefenceUid = "LastArenaDefenceUid";
		/// <summary> PlayerPrefs Key : Notice Seq </summary>
		public const string OptionNoticeSeq = "NoticeSeq";
		/// <summary> PlayerPrefs Key : 아레나 드로우 자동 on,off </summary>
		public const string OptionAutoArenaDraw = "AutoArenaDraw";
		/// <summary> PlayerPrefs Key : Enable Game Local Push </summary>
		public const string OptionEnableGameLocalPush = "EnableGameLocalPush";
		/// <summary> 로컬 푸시 알림 : 기본값 </summary>
		public const int DefaultEnableGameLocalPush = 1;
		/// <summary> PlayerPrefs Key : 스페셜 뽑기 다음 만료일 </summary>
		public const string OptionSpecialGachaNextExpireDay = "SpecialGachaNextExpireDay";
		/// <summary> PlayerPrefs Key : 현재 년/월 Yyyymm 숫자형으로 적용함 </summary>
		public const string OptionSpecialGachaCurrentYear = "SpecialGachaCurrentYear";
		/// <summary> Stove MemberNo, PlayerPrefs는 플랫폼 사용시에만 있어서 exists로 확인함 </summary>
		public const string StoveMemberNo = "MemberNo";

		/// <summary>전투속도 : 공용으로 오리지날 유저 옵션과 리플레이 옵션보기에서 쓰임</summary>
		public readonly float[] BattleTimeScales = { 1f, 1.2f, 1.4f };
		/// <summary>전투속도 : 오리지날 유저 옵션에서 쓰임 </summary>
		public int BattleTimeScaleIndex { get; private set; }
		/// <summary> 전투속도 : 리플레이 옵션보기에서 쓰임 </summary>
		public int ReplayTimeScaleIndex { get; private set; }
		/// <summary> 마지막으로 진입한 Dungeon ID(GlobalDungeonId) </summary>
		public int LastPlayDungeonId { get; private set; }
		/// <summary> 유저 옵션 제공 : 그래픽 </summary>
		public int GraphicQuality { get; private set; }
		/// <summary> 유저 옵션 제공 : 프레임 </summary>
		public int GameFrameOption { get; private set; }
		/// <summary> 유저 옵션 제공 : 캐릭터 효과음 </summary>
		public int CharacterSfxOption { get; private set; }
		/// <summary> 캐릭터 효과음 </summary>
		public bool IsCharacterSfxOption { get { return (true == Application.isEditor) || 1 == CharacterSfxOption; } }
		/// <summary> 유저 옵션 제공 : 자동 화면 닫기 </summary>
		public int ScreenAutoClose { get; private set; }
		/// <summary> 유저 옵션 제공 : BGM </summary>
		public int BgmMute { get; private set; }
		/// <summary> 유저 옵션 제공 : SFX </summary>
		public int SfxSoundMute { get; private set; }
		/// <summary> 유저 옵션 제공 : 전투종료 시 알람 </summary>
		public int BattleEndAlarm { get; private set; }
		/// <summary> 전투종료 시 알람 </summary>
		public bool IsBattleEndAlarm { get { return 1 == BattleEndAlarm; } }
		/// <summary> BGM OFF</summary>
		public bool IsBgmMute { get { return 1 == BgmMute; } }
		/// <summary> 전투 실패 발생</summary>
		public int BattleFailGuideDay { get; private set; }
		/// <summary> 서버이름 : 스토브 플랫폼용 </summary>
		public string ServerName { get; private set; }
		/// <summary> 마지막으로 대결한 아레나 상대 유저 Uid</summary>
		public long LastArenaDefenceUid { get; private set; }
		/// <summary> 첫 실행시에만 공지 열도록 공지 Seq 저장 </summary>
		public int NoticeSeq { get; private set; }
		/// <summary> 아레나 로드 시 자동 or 수동 뽑기 한번이라도 했는지 여부 </summary>
		public int AutoArenaDrawFlag { get; private set; }
		/// <summary> 아레나 드로우 자동 설정 체크 여부 </summary>
		public bool IsAutoArenaDraw { get { return 1 == AutoArenaDrawFlag; } }
		/// <summary> 로컬 푸시 알림 </summary>
		public int EnableGameLocalPush { get; private set; }
		/// <summary> 로컬 푸시 체크 여부 </summary>
		public bool IsEnableGameLocalPush { get { return 1 == EnableGameLocalPush; } }
		/// <summary> 스페셜 뽑기 다음 만료일 </summary>
		public int SpecialGachaNextExpireDay { get; private set; }
		/// <summary> 스페셜 뽑기 현재 등록된 년/월 Yyyymm 숫자형으로 적용함 </summary>
		public int SpecialGachaCurrentYear { get; private set; }
		/// <summary> Boss전투 오토전투입력 초기값 선택 정보 </summary>
		private readonly BossBattleOptionInfo m_bossBattleOptionInfo = new BossBattleOptionInfo();
		/// <summary> 공지 팝업 노출 정보 </summary>
		public NoticePopupInfo NoticePopupInfo { get { return m_noticePopupInfo; } }
		/// <summary>
		/// Loaded together with the other options in LoadOptionInfos.
		/// </summary>
		private NoticePopupInfo m_noticePopupInfo = new NoticePopupInfo();
		/// <summary> 로컬저장정보 불러온 적이 있는지 </summary>
		private bool m_isLoadedInfos;

		/// <summary> 최초 로비 들어 갈 때 기본 셋팅 </summary>
		public void Initialize() {
			// Loads from PlayerPrefs only once; later calls reapply the values already in memory.
			if (false == m_isLoadedInfos)
				LoadOptionInfos();
			
			// Pushes the loaded graphics, frame rate, sleep and sound settings to the engine.
			ApplyOption();
			// Replay speed is not persisted and starts at the first speed on each Initialize.
			ReplayTimeScaleIndex = 0;
		}
		/// <summary> 초기 로컬 설정 </summary>
		public void SetDefaultOptionInfo() {
			// Clears per-world boss AI keys for DayOfWeek and Devil worlds.
			m_bossBattleOptionInfo.ResetOption();

			//전투속도
			BattleTimeScaleIndex = 0;
			PlayerPrefs.SetInt(OptionKeyBattleTimeScale, BattleTimeScaleIndex);
			//마지막으로 진입한 Dungeon ID
			LastPlayDungeonId = 0;
			PlayerPrefs.SetInt(OptionLastPlayDungeonId, LastPlayDungeonId);
			//그래픽
			if (SystemInfo.systemMemorySize >= 2000) {
				// Devices with at least 2000 MB of system memory default to High graphics and 60
				// fps, others to Low and 30 fps.
				GraphicQuality = (int)EnumGameOption.High;
				GameFrameOption = (int)EnumGameOption.High;
			} else {
				GraphicQuality = (int)EnumGameOption.Low;
				GameFrameOption = (int)EnumGameOption.Low;
			}
			// Writes values only; nothing here applies them to the engine.
			PlayerPrefs.SetInt(OptionGraphicQuality, GraphicQuality);
			// 프레임
			PlayerPrefs.SetInt(OptionGameFrame, GameFrameOption);
			CharacterSfxOption = DefaultOptionCharacterSfx;
			PlayerPrefs.SetInt(OptionCharacterSfx, CharacterSfxOption);
			// 자동 화면 닫기
			ScreenAutoClose = 0;
			PlayerPrefs.SetInt(OptionScreenAutoClose, ScreenAutoClose);
			BattleEndAlarm = DefaultBattleEndAlarm;
			PlayerPrefs.SetInt(OptionBattleEndAlarm, BattleEndAlarm);
			// BGM
			BgmMute = 0;
			PlayerPrefs.SetInt(OptionMuteBgm, BgmMute);
			// SFX
			SfxSoundMute = 0;
			PlayerPrefs.SetInt(OptionMuteSfxSound, SfxSoundMute);

			// -1 means the battle fail guide was never turned off, so IsBattleFailGuideOn returns
			// true.
			BattleFailGuideDay = -1;
			PlayerPrefs.SetInt(OptionBattleFailGuideDay, BattleFailGuideDay);
			LastArenaDefenceUid = 0;
			// The uid is stored as a string because it is a long.
			PlayerPrefs.SetString(OptionLastArenaDefenceUid, LastArenaDefenceUid.ToString());
			NoticeSeq = 0;
			PlayerPrefs.SetInt(OptionNoticeSeq, NoticeSeq);
			AutoArenaDrawFlag = 0;
			PlayerPrefs.SetInt(OptionAutoArenaDraw, AutoArenaDrawFlag);
			EnableGameLocalPush = DefaultEnableGameLocalPush;
			PlayerPrefs.SetInt(OptionEnableGameLocalPush, EnableGameLocalPush);
			SpecialGachaNextExpireDay = 0;
			PlayerPrefs.SetInt(OptionSpecialGachaNextExpireDay, SpecialGachaNextExpireDay);
			SpecialGachaCurrentYear = 0;
			PlayerPrefs.SetInt(OptionSpecialGachaCurrentYear, SpecialGachaCurrentYear);

			// Also resets list sorting, then one Save flushes everything written above.
			GameListSortInfo.ResetInfos();
			PlayerPrefs.Save();
		}
		/// <summary> 로컬 설정 불러오기 </summary>
		public void LoadOptionInfos() {
			//전투속도
			BattleTimeScaleIndex = PlayerPrefs.GetInt(OptionKeyBattleTimeScale, 0);
			//마지막으로 진입한 Dungeon ID
			LastPlayDungeonId = PlayerPrefs.GetInt(OptionLastPlayDungeonId, 0);
			//그래픽
			if (SystemInfo.systemMemorySize >= 2000) {
				// Defaults of 1 and 0 match High and Low, mirroring SetDefaultOptionInfo's memory
				// threshold for first runs.
				GraphicQuality = PlayerPrefs.GetInt(OptionGraphicQuality, 1);
				GameFrameOption = PlayerPrefs.GetInt(OptionGameFrame, 1);
			} else {
				GraphicQuality = PlayerPrefs.GetInt(OptionGraphicQuality, 0);
				GameFrameOption = PlayerPrefs.GetInt(OptionGameFrame, 0);
			}
			//캐릭터 효과음 On Off
			CharacterSfxOption = PlayerPrefs.GetInt(OptionCharacterSfx, DefaultOptionCharacterSfx);
			// 자동 화면 닫기
			ScreenAutoClose = PlayerPrefs.GetInt(OptionScreenAutoClose, 0);
			// Missing keys fall back to the same defaults SetDefaultOptionInfo writes.
			BattleEndAlarm = PlayerPrefs.GetInt(OptionBattleEndAlarm, DefaultBattleEndAlarm);
			// BGM
			BgmMute = PlayerPrefs.GetInt(OptionMuteBgm, 0);
			// SFX
			SfxSoundMute = PlayerPrefs.GetInt(OptionMuteSfxSound, 0);
			// Battle
			BattleFailGuideDay = PlayerPrefs.GetInt(OptionBattleFailGuideDay, -1);
			// Server
			ServerName = PlayerPrefs.GetString(OptionServerName, string.Empty);
			// 마지막으로 대결한 아레나 상대 uid
			string tempUid = PlayerPrefs.GetString(OptionLastArenaDefenceUid, string.Empty);
			// An empty string loads as 0; a non-numeric stored value makes Convert.ToInt64 throw.
			LastArenaDefenceUid = string.IsNullOrEmpty(tempUid) ? 0L : Convert.ToInt64(tempUid);
			// 로그인 시에만 공지 팝업 띄우기
			NoticeSeq = PlayerPrefs.GetInt(OptionNoticeSeq, 0);
			// 아레나 로드 시 자동 or 수동 뽑기 한번이라도 했는지
			AutoArenaDrawFlag = PlayerPrefs.GetInt(OptionAutoArenaDraw, 0);
			// 로컬 푸시 Enable Local Push
			EnableGameLocalPush = PlayerPrefs.GetInt(OptionEnableGameLocalPush, 1);
			// 스페셜 뽑기 바로 사용 할 수 있는 날짜
			SpecialGachaNextExpireDay = PlayerPrefs.GetInt(OptionSpecialGachaNextExpireDay, 0);
			// Stored as a yyyymm number, per the key's comment.
			SpecialGachaCurrentYear = PlayerPrefs.GetInt(OptionSpecialGachaCurrentYear, 0);

			// Sort and notice info load with the options so m_isLoadedInfos covers all of them.
			GameListSortInfo.LoadInfos();
			m_noticePopupInfo.LoadInfos();
			// Set last, so a throw above leaves the flag false and Initialize retries the load.
			m_isLoadedInfos = true;
		}
		/// <summary> 그래픽 품질 설정 </summary>
		public void SetGraphicQuality(EnumGameOption option, bool isApplyImmediately) {
			// Always records the choice; the engine quality changes only when isApplyImmediately
			// is true.
			GraphicQuality = (int)option;
			if (isApplyImmediately) {
				DalnoTix.Log("Apply GraphicQuality : " + GraphicQuality);
				ChangeGraphicOption(GraphicQuality);
			}
		}
		/// <summary> 게임 프레임 설정 </summary>
		public void SetFrameOption(EnumGameOption option) {
			GameFrameOption = (int)option;
			switch (option) {
			// Low is 30 fps, High is 60 fps; other enum values set nothing.
			case EnumGameOption.Low: Application.targetFrameRate = 30; break;
			case EnumGameOption.High: Application.targetFrameRate = 60; break;
			}
		}
		/// <summary> Character 효과음 설정 </summary>
		public void SetCharacterSfxOption(bool isOn) {
			// Stored only in memory; SaveOptionInfos writes it on quit.
			CharacterSfxOption = isOn ? 1 : 0;
		}
		/// <summary> 자동 닫기 설정 </summary>
		public void SetAutoClose(bool isOn) {
			ScreenAutoClose = isOn ? 1 : 0;
			RefreshScreenAutoCloseOption();
		}
		/// <summary> 자동 닫기 설정값 갱신 </summary>
		public void RefreshScreenAutoCloseOption() {
			// 1 lets the screen sleep by system settings; any other value keeps it awake.
			Screen.sleepTimeout = 1 == ScreenAutoClose ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
		}
		/// <summary> 전투종료 시 알람 설정 </summary>
		public void SetBattleEndAlarm(bool isOn) {
			BattleEndAlarm = isOn ? 1 : 0;
		}
		/// <summary> Bgm On Off 설정 </summary>
		public void SetBgmMute(bool isMute) {
			BgmMute = isMute ? 1 : 0;
			// Applies immediately; the saved flag is written only by SaveOptionInfos.
			SoundManager.MuteMusic(isMute);
		}
		/// <summary> SFX On Off 설정 </summary>
		public void SetSfxSoundMute(bool isMute) {
			SfxSoundMute = isMute ? 1 : 0;
			SoundManager.MuteSFX(isMute);
		}
		/// <summary> 앱 종료시 설정중인값 로컬 저장 </summary>
		public void SaveOptionInfos() {
			// Runs on application quit and writes every option held only in memory, including the
			// language from LanguageInfo.
			DalnoTix.Log("Save All GameOptions!!");
			//전투속도
			PlayerPrefs.SetInt(OptionKeyBattleTimeScale, BattleTimeScaleIndex);
			//언어
			PlayerPrefs.SetInt(GameOptionInfo.OptionKeyLanguage, (int)LanguageInfo.LanguageType);
			//마지막으로 진입한 Dungeon ID
			PlayerPrefs.SetInt(OptionLastPlayDungeonId, LastPlayDungeonId);
			//그래픽
			PlayerPrefs.SetInt(OptionGraphicQuality, GraphicQuality);
			//프레임
			PlayerPrefs.SetInt(OptionGameFrame, GameFrameOption);
			// 캐릭터 효과음
			PlayerPrefs.SetInt(OptionCharacterSfx, CharacterSfxOption);
			// 자동 화면 닫기
			PlayerPrefs.SetInt(OptionScreenAutoClose, ScreenAutoClose);
			// 전투 종료 시 알람
			PlayerPrefs.SetInt(OptionBattleEndAlarm, BattleEndAlarm);
			// BGM
			PlayerPrefs.SetInt(OptionMuteBgm, BgmMute);
			// SFX
			PlayerPrefs.SetInt(OptionMuteSfxSound, SfxSoundMute);
			// Battle
			PlayerPrefs.SetInt(OptionBattleFailGuideDay, BattleFailGuideDay);
			// Notice seq, arena draw flag and gacha days are saved when changed, not here.
			PlayerPrefs.SetInt(OptionEnableGameLocalPush, EnableGameLocalPush);
			PlayerPrefs.Save();
		}
		/// <summary> 저장된 전투 속도 인덱스 값 받아오기 </summary>
		public void SetBattleTimeScaleIndex(int index) {
			// Out-of-range indices are ignored, keeping the current speed.
			if (index < 0 || index >= BattleTimeScales.Length)
				return;

			BattleTimeScaleIndex = index;
			PlayerPrefs.SetInt(OptionKeyBattleTimeScale, BattleTimeScaleIndex);
			PlayerPrefs.Save();
		}
		/// <summary> 저장된 언어 타입 설정 </summary>
		public void SetLanguageType(int languageType) {
			PlayerPrefs.SetInt(OptionKeyLanguage, languageType);
			PlayerPrefs.Save();
		}
		/// <summary> 저장된 언어 타입 값 얻기 </summary>
		public int GetLanguageType() {
			// -1 means no language has been saved yet.
			int idx = PlayerPrefs.GetInt(OptionKeyLanguage, -1);
			return idx;
		}
		/// <summary> 저장된 전투 속도 값 얻기 </summary>
		public float GetBattleTimeScale() {
			// Repairs a bad stored index to 0 and saves it before reading the array.
			if (BattleTimeScaleIndex < 0 || BattleTimeScaleIndex >= BattleTimeScales.Length) {
				SetBattleTimeScaleIndex(0);
			}
			// With BattleTimeScales {1, 1.2, 1.4}, index 2 returns 1.4.
			return BattleTimeScales[BattleTimeScaleIndex];
		}
		/// <summary> 저장된 전투 속도 값 패치 하고 다음 전투 속도 값 얻기 </summary>
		public float SetNextBattleTimeScale() {
			// Cycles 0→1→2→0, saving each step; e.g. at 2 the next speed is 1.
			BattleTimeScaleIndex++;

			if (BattleTimeScaleIndex >= BattleTimeScales.Length)
				BattleTimeScaleIndex = 0;

			SetBattleTimeScaleIndex(BattleTimeScaleIndex);

			return GetBattleTimeScale();
		}
		/// <summary> [리플레이 옵션] 저장된 전투 속도 값 변경 </summary>
		public void SetReplayTimeScaleIndex(int index) {
			if (index < 0 || index >= BattleTimeScales.Length)
				return;

			ReplayTimeScaleIndex = index;
		}
		/// <summary> [리플레이 옵션] 저장된 전투 속도 값 얻기 </summary>
		public float GetReplayTimeScale() {
			// Replay index is memory only; a bad value resets to 0.
			if (ReplayTimeScaleIndex < 0 || ReplayTimeScaleIndex >= BattleTimeScales.Length) {
				SetReplayTimeScaleIndex(0);
			}
			return BattleTimeScales[ReplayTimeScaleIndex];
		}
		/// <summary> [리플레이 옵션] 저장된 전투 속도 값 패치 하고 다음 전투 속도 값 얻기 </summary>
		public float SetNextReplayTimeScale() {
			// Same 0→1→2→0 cycle as battle speed, without saving.
			ReplayTimeScaleIndex++;

			if (ReplayTimeScaleIndex >= BattleTimeScales.Length)
				ReplayTimeScaleIndex = 0;

			SetReplayTimeScaleIndex(ReplayTimeScaleIndex);

			return GetReplayTimeScale();
		}
		public void SetLastPlayDungenId(int dungeonId) {
			// Writes and flushes only when the id changes.
			if (LastPlayDungeonId != dungeonId) {
				LastPlayDungeonId = dungeonId;
				PlayerPrefs.SetInt(OptionLastPlayDungeonId, LastPlayDungeonId);
				PlayerPrefs.Save();
			}
		}
		/// <summary> 전투 실패 발생 시 퀵옵션 On/Off 여부, false 이면 Off 상태</summary>
		public bool IsBattleFailGuideOn() {
			// A negative day means the guide was never switched off.
			if (BattleFailGuideDay < 0)
				return true;

            // Compares only the day of month, so turning it off on day 5 also keeps it off on day
            // 5 of a later month.
            return BattleFailGuideDay != DateTime.Now.Day;
		}
		/// <summary> 전투 실패 발생 시 퀵옵션 On/Off 설정 </summary>
		public void SetBattleFailGuideOff(bool isOff) {
			// Off stores today's day of month, so it turns back on when the day changes; on stores
			// -1.
			BattleFailGuideDay = isOff ? DateTime.Now.Day : -1;
			PlayerPrefs.SetInt(OptionBattleFailGuideDay, BattleFailGuideDay);
			PlayerPrefs.Save();
		}
		/// <summary> 저장된 서버이름 설정 </summary>
		public void SetServerName(string serverName) {
			// Null or empty names are ignored and the previous name is kept.
			if (string.IsNullOrEmpty(serverName))
				return;

			// Stored lowercase, so names differing only in case are saved as the same.
			ServerName = serverName.ToLower();

			// 서버가 변경될 때마다 저장(연계정보 플로우 개선)
			PlayerPrefs.SetString(OptionServerName, ServerName);
			PlayerPrefs.Save();
		}
		/// <summary> 마지막으로 대결한 상대 Uid 설정 </summary>
		public void SetLastArenaDefenceUid(long lastArenaDefenceUid) {
			LastArenaDefenceUid = lastArenaDefenceUid;
			PlayerPrefs.SetString(OptionLastArenaDefenceUid, lastArenaDefenceUid.ToString());
			PlayerPrefs.Save();
		}
		/// <summary>공지 Seq 설정</summary>
		public void SetGameNoticeSeq(int noticeSeq) {
			// Written without Save; it is flushed by the next Save call elsewhere.
			if (NoticeSeq != noticeSeq) {
				NoticeSeq = noticeSeq;
				PlayerPrefs.SetInt(OptionNoticeSeq, NoticeSeq);
			}
		}
		/// <summary> 로비 팝업 상태 초기화 </summary>
		public void ResetOption() {
			//전투 속도 설정
			BattleTimeScaleIndex = 0;
			// Unlike SetDefaultOptionInfo, this leaves graphics, frame, sound, push, fail-guide
			// and gacha values unchanged.
			LastPlayDungeonId = 0;
			ScreenAutoClose = 0;
			BattleEndAlarm = 0;
			LastArenaDefenceUid = 0;
			NoticeSeq = 0;
			AutoArenaDrawFlag = 0;
			// Clears stored boss AI keys for DayOfWeek and Devil worlds only.
			m_bossBattleOptionInfo.ResetOption();

			PlayerPrefs.SetInt(OptionKeyBattleTimeScale, BattleTimeScaleIndex);
			PlayerPrefs.SetInt(OptionLastPlayDungeonId, LastPlayDungeonId);
			PlayerPrefs.SetInt(OptionScreenAutoClose, ScreenAutoClose);
			PlayerPrefs.SetInt(OptionBattleEndAlarm, BattleEndAlarm);
			// Repeats the write of the dungeon id above.
			PlayerPrefs.SetInt(OptionLastPlayDungeonId, LastPlayDungeonId);
			PlayerPrefs.SetString(OptionLastArenaDefenceUid, LastArenaDefenceUid.ToString());
			PlayerPrefs.SetInt(OptionNoticeSeq, NoticeSeq);
			PlayerPrefs.SetInt(OptionAutoArenaDraw, AutoArenaDrawFlag);

			// Also resets list sorting before the single Save.
			GameListSortInfo.ResetInfos();
			PlayerPrefs.Save();
		}
		/// <summary> 보스전투 '오토'버튼 누르고 띄우는 선택 팝업에 대한 설정 가능 여부 </summary>
		/// <param name="worldType">월드 타입</param>
		/// <returns>설정 여부</returns>
		public bool IsCanSetBossBattleAi(WorldType worldType) {
			return m_bossBattleOptionInfo.IsCanSetBossBattleAi(worldType);
		}
		/// <summary> 보스전투 '오토'버튼 누르고 띄우는 선택 팝업에 반영되는 AI 정보 리턴 </summary>
		/// <param name="worldID">월드 ID</param>
		/// <returns>보스 전투 AI 정보</returns>
		public BossBattleOptionInfo.BossBattleAI GetBossBattleAi(WorldID worldID) {
			return m_bossBattleOptionInfo.GetOrLoadInfo(worldID);
		}
		/// <summary> 보스전투 '오토'버튼 누르고 띄우는 선택 팝업의 AI 정보 저장 </summary>
		/// <param name="worldID">월드 ID</param>
		/// <param name="bossBattleAi">보스 전투 AI 정보</param>
		public void SaveBossBattleAi(WorldID worldID, BossBattleOptionInfo.BossBattleAI bossBattleAi) {
			m_bossBattleOptionInfo.SaveInfo(worldID, bossBattleAi);
		}
		/// <summary> 아레나 오토 드로우 여부 저장 </summary>
		/// <param name="isOn">오토 드로우 여부</param>
		public void SaveAutoArenaDrawFlag(bool isOn) {
			// Writes and flushes only on change.
			if (IsAutoArenaDraw != isOn) {
				AutoArenaDrawFlag = isOn ? 1 : 0;
				PlayerPrefs.SetInt(OptionAutoArenaDraw, AutoArenaDrawFlag);
				PlayerPrefs.Save();
			}
		}
		/// <summary> 로컬 푸시 알림 설정 </summary>
		public void SetEnableGameLocalPush(bool isEnable) {
			// Memory only until SaveOptionInfos on quit.
			EnableGameLocalPush = isEnable ? 1 : 0;
		}
		/// <summary> 스페셜 뽑기 다음 만료일 저장하기 </summary>
		/// <param name="expireDay">다음 만료일</param>
		/// <param name="currentYear">현재 등록회차</param>
		public void SaveSpecialGachaNextExpireDay(int expireDay, int currentYear) {
			// Each value is written only if changed, and Save runs once at most.
			bool needToSave = false;
			if (expireDay != SpecialGachaNextExpireDay) {
				SpecialGachaNextExpireDay = expireDay;
				PlayerPrefs.SetInt(OptionSpecialGachaNextExpireDay, SpecialGachaNextExpireDay);
				needToSave = true;
			}
			if (currentYear != SpecialGachaCurrentYear) {
				SpecialGachaCurrentYear = currentYear;
				PlayerPrefs.SetInt(OptionSpecialGachaCurrentYear, SpecialGachaCurrentYear);
				needToSave = true;
			}
			if (needToSave) {
				PlayerPrefs.Save();
			}
		}

		#region private

		private void ApplyOption() {
			// Graphics quality is pushed to the engine only when ApplicationStartCount.Count is 1;
			// otherwise only the value is recorded.
			SetGraphicQuality((EnumGameOption)GraphicQuality, GlobalVariable.ApplicationStartCount.Count == 1);
			SetFrameOption((EnumGameOption)GameFrameOption);
			// Setters also apply to the engine: frame rate, sleep timeout and sound mute.
			SetAutoClose(1 == ScreenAutoClose);
			SetBgmMute(1 == BgmMute);
			SetSfxSoundMute(1 == SfxSoundMute);
		}
		private void ChangeGraphicOption(int idx) {
			// Indices map directly onto quality levels, so exactly two levels (Low, High) are
			// required.
			if (QualitySettings.names.Length != 2) {
				DalnoTix.LogError("GraphicOption Count is Different From Quality Count.");
				return;
			}
			// Under 550 MB of memory Low is forced whatever the stored choice; the stored
			// GraphicQuality itself is not changed.
			if (SystemInfo.systemMemorySize < 550) {
				idx = (int)EnumGameOption.Low;
			}
			// SetQualityLevel only runs when the level differs, avoiding a needless switch.
			if (QualitySettings.GetQualityLevel() != idx) {
				QualitySettings.SetQualityLevel(idx, true);
			}
			if ((int)GlobalShaderParameter.GraphicOption != idx) {
				GlobalShaderParameter.GraphicOption = (GlobalShaderParameter.Option)idx;
			}
		}

		#endregion
		protected override void OnApplicationQuit() {
			// Saves options before sort info; both write PlayerPrefs and each flushes with Save.
			base.OnApplicationQuit();
			SaveOptionInfos();
			GameListSortInfo.SaveAll();
		}
	}
}
