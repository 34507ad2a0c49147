/*
 * Tracks two kinds of wish, general and high-class, each with a free-use count and a server time
 * when its free wish next becomes available. Initialize reads the limit and the high-class price
 * from game data and queues an info request; the handlers subscribed in OnEnable fill in counts
 * and end times from server responses. ReqWish decides free or paid from that state, asks the
 * player to confirm, and only then sends the request. The use response updates the same state and
 * is forwarded to listeners.
 */
using System;
using Protocol;
using UnityEngine;

namespace ProjectRpg
{
	public class WishSpringManager : Singleton<WishSpringManager>
	{
		#region Fields

		/// <summary>
		/// Raised after each successful info response.
		/// </summary>
		public event Action OnActionRefreshWishInfo;
		/// <summary>
		/// Raised for every use response, success or failure, carrying the result code so listeners
		/// can tell them apart.
		/// </summary>
		public event Action<WishSpringID, int, PkItemInfo, PkRewardResultInfo, PacketResultCode> OnActionResUseWishSpring;

		/// <summary>
		/// Absolute server time when the general free wish becomes available; the remaining time is
		/// recomputed on each read.
		/// </summary>
		private DateTime m_genaralFreeWishTime;
		private DateTime m_highClassFreeWishTime;

		#endregion

		// Properties :

		public TimeSpan GeneralFreeWishRemainTime
		{
			get { return Singleton<ServerTime>.Instance.GetRemainTime(m_genaralFreeWishTime, true); }
		}

		public TimeSpan HighClassFreeWishRemainTime
		{
			get { return Singleton<ServerTime>.Instance.GetRemainTime(m_highClassFreeWishTime, true); }
		}

		public int GeneralFreeWishRemainAmount { get; private set; }

		public int HighClassFreeWishRemainAmount { get; private set; }

		/// <summary>
		/// WishNumber from the general wish data; stays 0 when that data is missing.
		/// </summary>
		public int MaxReminNum { get; private set; }

		public int HighClassWishCostValue { get; private set; }

		public bool IsGenaralFreeWishRemain
		{
			// True once the end time has passed; the count is checked separately in HaveFreeWish.
			get { return GeneralFreeWishRemainTime <= TimeSpan.Zero; }
		}

		public bool IsHighClassFreeWishRemain
		{
			get { return HighClassFreeWishRemainTime <= TimeSpan.Zero; }
		}

		// Methods :

		public void Initialize()
		{
			WishSpringData generalWishSpringData = Singleton<GameData>.Instance.GetWishSpringData(WishSpringID.GeneralWish);
			if (generalWishSpringData != null)
				MaxReminNum = generalWishSpringData.WishNumber;

			WishSpringData highclassWishSpringData = Singleton<GameData>.Instance.GetWishSpringData(WishSpringID.HighclassWish);
			if (highclassWishSpringData != null)
			{
				HighClassWishCostValue = highclassWishSpringData.WishPriceValue;
			}

			GeneralFreeWishRemainAmount = 0;
			HighClassFreeWishRemainAmount = 0;

			// Counts stay 0 until the queued info response arrives.
			Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetWishSpringInfo);
		}

		/// <summary>
		/// A general wish with no count left only shows an alert, and otherwise is always sent as
		/// free. A high-class wish with no free count goes to a paid confirmation showing
		/// HighClassWishCostValue; otherwise it is free only when its timer has run out. Any other
		/// ID is sent as not free with the default message.
		/// </summary>
		public void ReqWish(WishSpringID wishSpringID, Action<bool> onResWish)
		{
			bool isFree = false;
			switch (wishSpringID)
			{
				case WishSpringID.GeneralWish:
					if (GeneralFreeWishRemainAmount == 0)
					{
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupWishSpringWishAlertDesc), null, UILayer.None);
						return;
					}

					isFree = true;
					break;
				case WishSpringID.HighclassWish:
					if (HighClassFreeWishRemainAmount == 0)
					{
						string message = string.Format(Singleton<GameData>.Instance.GetString(StringID.UiPopupWishSpringHighClassWishDesc), HighClassWishCostValue);
						ReqWish(message, false, (int)wishSpringID, onResWish);
						return;
					}

					isFree = HighClassFreeWishRemainTime <= TimeSpan.Zero;
					break;
			}

			ReqWish(Singleton<GameData>.Instance.GetString(StringID.UiPopupWishSpringWishDesc), isFree, (int)wishSpringID, onResWish);
		}

		public void ReqWishSpringInfo()
		{
			Singleton<GameRequest>.Instance.EnqueueRequest(Singleton<GameRequest>.Instance.GetWishSpringInfo);
		}

		public bool HaveFreeWish()
		{
			// Either kind needs both a nonzero count and an expired timer.
			if (GeneralFreeWishRemainAmount != 0 && IsGenaralFreeWishRemain)
			{
				return true;
			}

			if (HighClassFreeWishRemainAmount != 0 && IsHighClassFreeWishRemain)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The packet is built and sent only inside the dialog callback, so onResWish runs, with
		/// UseWishSpring's return value, only if that callback fires.
		/// </summary>
		private void ReqWish(string message, bool isFree, int wishSpringId, Action<bool> onResWish)
		{
			UIManager.Instance.OpenSystemDialog(message, () =>
			{
				PkReqUseWishSpring pkReqUseWishSpring = new PkReqUseWishSpring();
				pkReqUseWishSpring.IsFree = isFree;
				pkReqUseWishSpring.WishSpringId = wishSpringId;

				bool isRequested = Singleton<GameRequest>.Instance.UseWishSpring(pkReqUseWishSpring);
				onResWish(isRequested);
			}, null, UILayer.None);
		}

		private void OnResWishSpringInfo(PkResWishSpringInfo pkResWishSpringInfo)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResWishSpringInfo.Result, pkResWishSpringInfo.GetType().Name))
			{
				// Index 0 is the general wish and index 1 the high-class wish in both lists.
				GeneralFreeWishRemainAmount = pkResWishSpringInfo.RemainNumList[0];
				HighClassFreeWishRemainAmount = pkResWishSpringInfo.RemainNumList[1];

				TimeSpan generalTime = pkResWishSpringInfo.RemainTimeList[0];
				// Negative spans are clamped to zero, so the end time becomes the current server
				// time and the free wish reads as available.
				if (generalTime < TimeSpan.Zero)
				{
					generalTime = TimeSpan.Zero;
				}
				TimeSpan highClassTime = pkResWishSpringInfo.RemainTimeList[1];
				if (highClassTime < TimeSpan.Zero)
				{
					highClassTime = TimeSpan.Zero;
				}

				m_genaralFreeWishTime = Singleton<ServerTime>.Instance.GetEndTime(generalTime);
				m_highClassFreeWishTime = Singleton<ServerTime>.Instance.GetEndTime(highClassTime);

				// UI 갱신
				if (OnActionRefreshWishInfo != null)
				{
					OnActionRefreshWishInfo();
				}
			}
		}

		private void OnResUseWishSpring(PkResUseWishSpring pkResUseWishSpring)
		{
			if (NetEventErrorHandler.CheckPacketResult(pkResUseWishSpring.Result, pkResUseWishSpring.GetType().Name))
			{
				Singleton<PlayerInfo>.Instance.SetRewardResult(pkResUseWishSpring.RewardResultInfo);

				// Any ID other than the general wish updates the high-class state.
				if (pkResUseWishSpring.WishSpringId == (int)WishSpringID.GeneralWish)
				{
					GeneralFreeWishRemainAmount = pkResUseWishSpring.RemainNum;
					m_genaralFreeWishTime = Singleton<ServerTime>.Instance.GetEndTime(pkResUseWishSpring.RemainTime);
				}
				else
				{
					HighClassFreeWishRemainAmount = pkResUseWishSpring.RemainNum;
					m_highClassFreeWishTime = Singleton<ServerTime>.Instance.GetEndTime(pkResUseWishSpring.RemainTime);
				}
			}
			else
			{
				switch (pkResUseWishSpring.Result)
				{
					case PacketResultCode.AlreadyUseFreeWish:
						// Confirming this dialog calls ReqWishSpringInfo to reload counts and
						// times.
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupWishSpringRenewDesc), ReqWishSpringInfo, UILayer.None);
						break;
					case PacketResultCode.NotEnoughFreeWish:
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiPopupWishSpringWishAlertDesc), null, UILayer.None);
						break;
				}
			}

			if (OnActionResUseWishSpring != null)
			{
				OnActionResUseWishSpring((WishSpringID)pkResUseWishSpring.WishSpringId, pkResUseWishSpring.SelectMenuId, pkResUseWishSpring.RecvItemInfo,
					pkResUseWishSpring.RewardResultInfo, pkResUseWishSpring.Result);
			}
		}

		private void OnEnable()
		{
			// Responses are handled only while this component is enabled; OnDisable detaches them
			// unless the application is quitting.
			Singleton<GameRequest>.Instance.OnResWishSpringInfo += OnResWishSpringInfo;
			Singleton<GameRequest>.Instance.OnResUseWishSpring += OnResUseWishSpring;
		}

		private void OnDisable()
		{
			if (!Singleton<GameRequest>.IsApplicationIsQuitting)
			{
				Singleton<GameRequest>.Instance.OnResWishSpringInfo -= OnResWishSpringInfo;
				Singleton<GameRequest>.Instance.OnResUseWishSpring -= OnResUseWishSpring;
			}
		}
	}
}
