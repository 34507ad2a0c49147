/*
 * Holds the player's mail in two lists, social-point mail and everything else, filled from
 * mail-list responses from GameRequest and pruned when gifts are received. OnEnable subscribes the
 * three response handlers, and OnDisable removes them unless the application is quitting. A
 * successful list response appends the mails, raises the new-mail count and re-sorts both lists by
 * descending MailUid. Successful receive responses remove mails by UID and raise the matching
 * removal event, while rejected ones open a system dialog. Callers can also set, add to or zero
 * NewAllMailCount directly.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
	class MailController : Singleton<MailController>
	{
		private List<MailInfo> m_mailInfoList = new List<MailInfo>();
		private List<MailInfo> m_socialInfoList = new List<MailInfo>();

		/// <summary>
		/// The highest MailUid seen in any list response; Initialize resets it to 0.
		/// </summary>
		public long LastMailUid
		{ get; private set; }

		public int NewAllMailCount
		{ get; private set; }

		public int MailCount
		{ get { return m_mailInfoList.Count; } }

		public int SocialCount
		{ get { return m_socialInfoList.Count; } }

		public event Action OnActionNewMailNotice = null;
		public event Action OnActionResMailList = null;
		public event Action<long> OnActionRecvMail = null;
		public event Action<long> OnActionRecvSocial = null;


		/// <summary>
		/// Does not clear either list.
		/// </summary>
		public void Initialize(int mailnum)
		{
			LastMailUid = 0;
			NewAllMailCount = mailnum;
		}

		public List<MailInfo> GetMailList()
		{
			return m_mailInfoList;
		}

		public List<MailInfo> GetSocialList()
		{
			return m_socialInfoList;
		}
		
		/// <summary>
		/// Searches regular mail first, then social mail, and returns null when neither holds the
		/// UID.
		/// </summary>
		public MailInfo GetMail(long mailUid)
		{
			foreach(MailInfo mail in m_mailInfoList)
			{
				if(mail.MailUid == mailUid)
				{
					return mail;
				}
			}

			return m_socialInfoList.FirstOrDefault(mailInfo => mailInfo.MailUid == mailUid);
		}

		public void RefreshInfo(int mailNum)
		{
			NewAllMailCount = mailNum;
			if (OnActionNewMailNotice != null)
			{
				OnActionNewMailNotice();
			}
		}

		public void AddRefreshInfo(int addmailNum)
		{
			NewAllMailCount += addmailNum;
			if(OnActionNewMailNotice != null)
			{
				OnActionNewMailNotice();
			}
		}

		public void RemoveNewNotice()
		{
			NewAllMailCount = 0;
		}

		/// <summary>
		/// After sorting, this is the highest UID in the social list; it is 0 when the list is
		/// empty.
		/// </summary>
		public long FirstSocialMailUid()
		{
			if(m_socialInfoList.Count == 0)
			{
				return 0;
			}
			return m_socialInfoList[0].MailUid;
		}

		/// <summary>
		/// After sorting, this is the lowest social UID; it is 0 when the list is empty.
		/// </summary>
		public long LastSocialMailUid()
		{
			if(m_socialInfoList.Count == 0)
			{
				return 0;
			}
			return m_socialInfoList[m_socialInfoList.Count - 1].MailUid;
		}

		/// <summary>
		/// Each mail counts as new, so three mails raise NewAllMailCount by three; a mail already
		/// held is appended again.
		/// </summary>
		private void AddMailList(List<PkMailInfo> mailList)
		{
			if(mailList == null || mailList.Count <= 0)
			{
				return;
			}

			foreach(PkMailInfo pkmailInfo in mailList)
			{
				if (pkmailInfo.Type == (int)MailType.SocialPoint)
				{					
					m_socialInfoList.Add(new MailInfo(pkmailInfo));		
				}
				else
				{
					m_mailInfoList.Add(new MailInfo(pkmailInfo));
				}

				if(LastMailUid < pkmailInfo.MailUid)
				{
					LastMailUid = pkmailInfo.MailUid;
				}
				NewAllMailCount++;
			}

			SortMailList();
		}

		private void SortMailList()
		{
			//  아래 부터 표시해야 되기 때문에 정렬을 시간 순으로 정렬함.
			m_socialInfoList.Sort(CompareEvent);
			m_mailInfoList.Sort(CompareEvent);
		}

		/// <summary>
		/// Orders by descending MailUid, so UIDs 5, 9 and 7 sort as 9, 7, 5; any negative return
		/// puts lhs first.
		/// </summary>
		private static int CompareEvent(MailInfo lhs, MailInfo rhs)
		{
			if (lhs.MailUid < rhs.MailUid)
			{
				return 1;
			}

			if(rhs.MailUid < lhs.MailUid)
			{
				return -11;
			}

			return 0;
		}

		/// <summary>
		/// Each removal inside a loop is followed at once by a return, so enumeration never
		/// continues over the changed list; an unknown UID changes nothing and raises no event.
		/// </summary>
		public void DelMail(long mailUid)
		{
			foreach(MailInfo mail in m_mailInfoList)
			{
				if(mail.MailUid == mailUid)
				{
					m_mailInfoList.Remove(mail);
					if(OnActionRecvMail != null)
					{
						OnActionRecvMail(mailUid);
					}

					return;
				}
			}

			foreach(MailInfo mail in m_socialInfoList)
			{
				if(mail.MailUid == mailUid)
				{
					m_socialInfoList.Remove(mail);
					if(OnActionRecvSocial != null)
					{
						OnActionRecvSocial(mailUid);
					}

					return;
				}
			}
		}

		void OnHandleResMailList(PkResMailList pkResMailList)
		{
			if(NetEventErrorHandler.CheckPacketResult(pkResMailList.Result, typeof(PkResMailList).ToString()) == true)
			{
				AddMailList(pkResMailList.MailList);

				if(OnActionResMailList != null)
				{
					OnActionResMailList();
				}
			}
		}

		/// <summary>
		/// On success the reward is applied before the mail is removed. On Rejected, the dialog
		/// depends on which list held the mail: social mail gets the social-point-full message and
		/// other mail the goods-full one. Other failure codes open no dialog in this method.
		/// </summary>
		void OnHandleResRecvMailGift(PkResRecvMailGift pkResRecvMailGift)
		{
			if(NetEventErrorHandler.CheckPacketResult(pkResRecvMailGift.Result, typeof(PkResRecvMailGift).ToString()) == true)
			{
				Singleton<PlayerInfo>.Instance.SetRewardResult(pkResRecvMailGift.RewardResultInfo);
				DelMail(pkResRecvMailGift.MailUid);
			}
			else
			{
				// Social Point가 맥스일때 에러처리
				if(pkResRecvMailGift.Result == PacketResultCode.Rejected)
				{
					if(IsContainSocialMail(pkResRecvMailGift.MailUid) == true)
					{
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSocialPointFull), null);
					}
					else
					{
						UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupGoodsFullMailReceive), null);
					}

				}
			}
		}

		/// <summary>
		/// On success, the friendship point total from the response is stored and each listed mail
		/// is deleted, which raises OnActionRecvSocial for the social ones.
		/// </summary>
		void OnHandleResRecvAllSocialPointMail(PkResRecvAllSocialPointMail pkResRecvAllSocialPointMail)
		{
			if(NetEventErrorHandler.CheckPacketResult(pkResRecvAllSocialPointMail.Result, typeof(PkResRecvAllSocialPointMail).ToString()) == true)
			{
				Singleton<PlayerInfo>.Instance.SetFriendShipPoint(pkResRecvAllSocialPointMail.FriendshipPoint);

				if(pkResRecvAllSocialPointMail.MailUidList != null)
				{
					foreach(long uid in pkResRecvAllSocialPointMail.MailUidList)
					{
						DelMail(uid);
					}
				}
			}
			else
			{
				// Social Point 맥스에 도달하였을 때 처리
				if(pkResRecvAllSocialPointMail.Result == PacketResultCode.Rejected)
				{
					UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupSocialPointFull), null);
				}
			}
		}
		
		private bool IsContainSocialMail(long mailUid)
		{
			foreach(MailInfo mail in m_socialInfoList)
			{
				if(mail.MailUid == mailUid)
				{
					return true;
				}
			}

			return false;
		}

		void OnEnable()
		{
			Singleton<GameRequest>.Instance.OnResMailList += OnHandleResMailList;
			Singleton<GameRequest>.Instance.OnResRecvMailGift += OnHandleResRecvMailGift;
			Singleton<GameRequest>.Instance.OnResRecvAllSocialPointMail += OnHandleResRecvAllSocialPointMail;
		}

		void OnDisable()
		{			
			if (Singleton<GameRequest>.IsApplicationIsQuitting == false)
			{
				Singleton<GameRequest>.Instance.OnResMailList -= OnHandleResMailList;
				Singleton<GameRequest>.Instance.OnResRecvMailGift -= OnHandleResRecvMailGift;
				Singleton<GameRequest>.Instance.OnResRecvAllSocialPointMail -= OnHandleResRecvAllSocialPointMail;
			}
		}
    }
}
