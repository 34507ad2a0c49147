using System;
using UnityEngine;

namespace ProjectRpg {
	/// <summary> 게임 내 리스트 정렬 정보 </summary>
	public static class GameListSortInfo {
		/// <summary> PlayerPrefs Key : Character Box Hero SortType </summary>
		public const string PlayerPrefsKeyCharacterBoxHeroSortType = "CharacterBoxHeroSortType";
		/// <summary> PlayerPrefs Key : Character Box Hero Ascending Order </summary>
		public const string PlayerPrefsKeyCharacterBoxHeroAscendingOrder = "CharacterBoxHeroAscendingOrder";
		/// <summary> PlayerPrefs Key : Character Storage Sort Type </summary>
		public const string PlayerPrefsKeyCharacterStorageSortType = "CharacterStorageSortType";
		/// <summary> PlayerPrefs Key : Character Storage Ascending Order </summary>
		public const string PlayerPrefsKeyCharacterStorageAscendingOrder = "CharacterStorageAscendingOrder";
		/// <summary> 정렬정보 : 캐릭터박스 주인공 정렬타입 </summary>
		private static int s_characterBoxHeroSortType;
		/// <summary> 정렬정보 : 캐릭터박스 주인공 오름/내림차순 </summary>
		private static int s_characterBoxHeroAscendingOrder;
		/// <summary> 정렬정보 : 캐릭터저장공간 주인공 정렬타입 </summary>
		private static int s_characterStorageSortType;
		/// <summary> 정렬정보 : 캐릭터저장공간 주인공 오름/내림차순 </summary>
		private static int s_characterStorageAscendingOrder;
		/// <summary> 정렬 정보 불러오기 </summary>
		public static void LoadInfos() {
			// Missing keys load as 0, matching the values ResetInfos sets.
			s_characterBoxHeroSortType = PlayerPrefs.GetInt(PlayerPrefsKeyCharacterBoxHeroSortType, 0);
			s_characterBoxHeroAscendingOrder = PlayerPrefs.GetInt(PlayerPrefsKeyCharacterBoxHeroAscendingOrder, 0);
			s_characterStorageSortType = PlayerPrefs.GetInt(PlayerPrefsKeyCharacterStorageSortType, 0);
			s_characterStorageAscendingOrder = PlayerPrefs.GetInt(PlayerPrefsKeyCharacterStorageAscendingOrder, 0);
		}
		/// <summary> 정렬 정보 초기화 </summary>		
		public static void ResetInfos() {
			// Clears both the cached values and the stored keys so a later LoadInfos also reads 0.
			s_characterBoxHeroSortType = 0;
			s_characterBoxHeroAscendingOrder = 0;
			PlayerPrefs.DeleteKey(PlayerPrefsKeyCharacterBoxHeroSortType);
			PlayerPrefs.DeleteKey(PlayerPrefsKeyCharacterBoxHeroAscendingOrder);
			s_characterStorageSortType = 0;
			s_characterStorageAscendingOrder = 0;
			PlayerPrefs.DeleteKey(PlayerPrefsKeyCharacterStorageSortType);
			PlayerPrefs.DeleteKey(PlayerPrefsKeyCharacterStorageAscendingOrder);
		}
		/// <summary> 개별 정렬 정보 값 얻기 </summary>
		public static int GetValue(string playerPrefsKey) {
			// Only the four key constants are valid; any other key logs an error and returns 0.
			switch (playerPrefsKey) {
			case PlayerPrefsKeyCharacterBoxHeroSortType: return s_characterBoxHeroSortType;
			case PlayerPrefsKeyCharacterBoxHeroAscendingOrder: return s_characterBoxHeroAscendingOrder;
			case PlayerPrefsKeyCharacterStorageSortType: return s_characterStorageSortType;
			case PlayerPrefsKeyCharacterStorageAscendingOrder: return s_characterStorageAscendingOrder;
			// The log text names this method as the caller.
			default: DalnoTix.LogError("failed GameListSortInfo.GetValue( " + playerPrefsKey + " ) : unknown key."); break;
			}
			return 0;
		}
		/// <summary> 개별 정렬 정보 값 설정 </summary>
		public static void SetInfo(string playerPrefsKey, int value) {
			// Unknown keys log and return before anything is written to PlayerPrefs.
			switch (playerPrefsKey) {
			case PlayerPrefsKeyCharacterBoxHeroSortType: s_characterBoxHeroSortType = value; break;
			case PlayerPrefsKeyCharacterBoxHeroAscendingOrder: s_characterBoxHeroAscendingOrder = value; break;
			case PlayerPrefsKeyCharacterStorageSortType: s_characterStorageSortType = value; break;
			case PlayerPrefsKeyCharacterStorageAscendingOrder: s_characterStorageAscendingOrder = value; break;
			default: DalnoTix.LogError("failed GameListSortInfo.SaveInfo( " + playerPrefsKey + " ) : unknown key."); return;
			}
			// Written to PlayerPrefs but not flushed; SaveAll on quit calls PlayerPrefs.Save.
			PlayerPrefs.SetInt(playerPrefsKey, value);
		}
		/// <summary> 게임 종료시 모든 정보 저장하기 </summary>
		public static void SaveAll() {
			PlayerPrefs.SetInt(PlayerPrefsKeyCharacterBoxHeroSortType, s_characterBoxHeroSortType);
			PlayerPrefs.SetInt(PlayerPrefsKeyCharacterBoxHeroAscendingOrder, s_characterBoxHeroAscendingOrder);
			PlayerPrefs.SetInt(PlayerPrefsKeyCharacterStorageSortType, s_characterStorageSortType);
			PlayerPrefs.SetInt(PlayerPrefsKeyCharacterStorageAscendingOrder, s_characterStorageAscendingOrder);
			// Called on application quit after GameOptionInfo saves its own options.
			PlayerPrefs.Save();
		}
	}
}
