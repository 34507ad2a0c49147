/*
 * Keeps a client-side copy of the golden cart shop's slots, sends the shop's requests to the
 * server, and applies the server's replies. Request methods send a packet and set m_bWaitResult.
 * While that flag is set, further refresh, buy and open requests are dropped until a response
 * handler clears it. Handlers subscribed in OnEnable update the slot dictionary through
 * RefreshGoldenCartShop, OpenCartShopSlot, BuyGoldenCartProduct and LockGoldenCartProduct. They
 * also raise the events so the UI can redraw each affected slot. Each GoldenCartProductInfo holds
 * one slot's item, price and Disable/Lock/Open/SlodOut state.
 */
using System;
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    /// <summary>
    /// 황금 마차 관리자
    /// </summary>
    public class GoldenCartManager : Singleton<GoldenCartManager>
    {
        /// <summary>
        /// Raised with the slot key whenever that slot's stored info changes, whether from a
        /// product, a lock setup or a purchase.
        /// </summary>
        public event Action<int> OnActionRefreshGoldenCartProduct;  // 제품 UI 갱신
        public event Action OnActionRefreshGoldenCartRefreshTime;   // 리스트 갱신시간 UI 갱신
        /// <summary>
        /// Receives the slot key computed in OpenCartShopSlot, not the server's open-slot count.
        /// </summary>
        public event Action<int> OnActionOpenGoldenCartProduct;     // 슬롯 오픈시
        public event Action OnActionBuyGoldenCartProduct;           // 제품 구입

        /// <summary>
        /// 최대 슬롯 수는 시작 슬롯 수 + 오픈 슬롯 수
        /// </summary>
        public const int MaxGodenCartProductCount = 12;     // 오픈 슬롯 수는 MaxGodenCartProductCount - DefaultGodenCartProductCount
        public const int DefaultGodenCartProductCount = 3;  // DefaultGodenCartProductCount 만큼 슬롯이 미리 열림


        /// <summary>
        /// Keyed by slot index; Initialize creates keys 0 to 11, so ContainsKey checks elsewhere
        /// accept only those indices unless a longer product list added more.
        /// </summary>
        readonly Dictionary<int, GoldenCartProductInfo> m_productDictionary = new Dictionary<int, GoldenCartProductInfo>();
        
        /// <summary>
        /// Count of extra slots opened so far, as reported by the server; the list-refresh response
        /// carries none, so the stored value is reused there.
        /// </summary>
        int m_openSlotNum;
        /// <summary>
        /// Set when a refresh, buy or open request is sent and cleared by every response handler,
        /// on success and on failure alike.
        /// </summary>
        bool m_bWaitResult;
        /// <summary>
        /// Forces IsGoldenCartRefresh to report true regardless of the timer; cleared by a
        /// successful list request or an applied refresh.
        /// </summary>
        bool m_isGoldenCartRefresh;
        /// <summary>
        /// End time of the current product list; stays DateTime.MaxValue until the first list or
        /// refresh response is applied.
        /// </summary>
        DateTime m_refreshTime = DateTime.MaxValue;

        #region Network

        void OnEnableNetEventAction()
        {
            //황금마차 제품 정보
            Singleton<GameRequest>.Instance.OnResCartShop += OnResCartShop;
            //황금마차 리스트 새로고침
            Singleton<GameRequest>.Instance.OnResRefreshCartShop += OnResRefreshCartShop;
            //황금마차 제품 슬롯 오픈
            Singleton<GameRequest>.Instance.OnResOpenCartShopSlot += OnResOpenCartShopSlot;
            //황금 마차 제품 구매
            Singleton<GameRequest>.Instance.OnResBuyCartShop += OnResBuyCartShop;
        }

        void OnDisableNetEventAction()
        {
            // When the GameRequest singleton reports the application is quitting, this returns
            // before touching Instance, so the handlers are not detached.
            if (Singleton<GameRequest>.IsApplicationIsQuitting)
            {
                return;
            }

            Singleton<GameRequest>.Instance.OnResCartShop -= OnResCartShop;
            Singleton<GameRequest>.Instance.OnResRefreshCartShop -= OnResRefreshCartShop;
            Singleton<GameRequest>.Instance.OnResOpenCartShopSlot -= OnResOpenCartShopSlot;
            Singleton<GameRequest>.Instance.OnResBuyCartShop -= OnResBuyCartShop;
        }
        
        void OnResCartShop(PkResCartShop pkResCartShop)
        {
            // Only this handler shows a connection-error dialog on failure; the other handlers
            // just clear the wait flag.
            if (NetEventErrorHandler.CheckPacketResult(pkResCartShop.Result, typeof(PkResCartShop).ToString()))
            {
                RefreshGoldenCartShop(pkResCartShop.OpenSlotNum, pkResCartShop.ProductList, pkResCartShop.RemainTime);
            }
            else
            {
                UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupServerConnectionError), null);
            }
            m_bWaitResult = false;
        }
        
        void OnResRefreshCartShop(PkResRefreshCartShop pkResRefreshCartShop)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResRefreshCartShop.Result, typeof(PkResRefreshCartShop).ToString()))
            {
                Singleton<PlayerInfo>.Instance.SetCash(pkResRefreshCartShop.Cash);
                // Passes the stored m_openSlotNum so the open-slot count stays as last set.
                RefreshGoldenCartShop(m_openSlotNum, pkResRefreshCartShop.ProductList, pkResRefreshCartShop.RemainTime);
            }
            m_bWaitResult = false;
        }

        void OnResOpenCartShopSlot(PkResOpenCartShopSlot pkResOpenCartShopSlot)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResOpenCartShopSlot.Result, typeof(PkResOpenCartShopSlot).ToString()))
            {
                OpenCartShopSlot(pkResOpenCartShopSlot.OpenSlotNum, pkResOpenCartShopSlot.NewProduct);
                // Slot opening can be paid in different currencies, so the packet's money type
                // selects which balance is overwritten.
                Singleton<PlayerInfo>.Instance.SetPlayerMoney((ItemType)pkResOpenCartShopSlot.MoneyType, pkResOpenCartShopSlot.MoneyValue);
            }
            m_bWaitResult = false;
        }

        void OnResBuyCartShop(PkResBuyCartShop pkResBuyCartShop)
        {
            if (NetEventErrorHandler.CheckPacketResult(pkResBuyCartShop.Result, typeof(PkResBuyCartShop).ToString()))
            {
                // Marks the slot sold out and notifies the UI before the reward and gold balances
                // are applied.
                BuyGoldenCartProduct(pkResBuyCartShop.Index);
                Singleton<PlayerInfo>.Instance.SetRewardResult(pkResBuyCartShop.RewardResultInfo);
                Singleton<PlayerInfo>.Instance.SetGold(pkResBuyCartShop.Gold);
            }
            m_bWaitResult = false;
        }

        #endregion

        #region General

        public void Initialize(bool isGoldenCartRefresh)
        {
            // Rebuilds all twelve slots as Disable entries, discarding any data from a previous
            // session.
            m_productDictionary.Clear();
            for (int i = 0; i < MaxGodenCartProductCount; i++)
            {
                m_productDictionary.Add(i, new GoldenCartProductInfo());
            }
            m_bWaitResult = false;
            m_isGoldenCartRefresh = isGoldenCartRefresh;
        }

        public bool IsGoldenCartRefresh()
        {
            if (m_isGoldenCartRefresh)
            {
                return true;
            }

            // Before any response is applied, m_refreshTime is DateTime.MaxValue, so this branch
            // depends only on what GetRemainTime returns for it.
            return Singleton<ServerTime>.Instance.GetRemainTime(m_refreshTime, true) <= TimeSpan.Zero;
        }
        
        public TimeSpan GetRemainRefreshTimeSpan()
        {
            return Singleton<ServerTime>.Instance.GetRemainTime(m_refreshTime, true);
        }

	    /// <summary>
	    /// 제품 정보 가져오기
	    /// </summary>
	    /// <returns>없으면 null반환</returns>
	    public GoldenCartProductInfo GetCartProductInfo(int slotNum)
	    {
		    GoldenCartProductInfo info;
		    // TryGetValue leaves info as null for an unknown slot key, which gives the documented
		    // null result.
		    m_productDictionary.TryGetValue(slotNum, out info);
		    return info;
	    }
	    
		/// <summary>
		/// 오픈 된 제품 슬롯 가져오기
		/// </summary>
		/// <returns>없으면 -1 반환</returns>
	    public int GetOpenedProductSlot()
	    {
			// Returns the first key the dictionary enumeration yields with Open state, not
			// necessarily the lowest index.
			foreach (var key in m_productDictionary.Keys)
			{
				if (m_productDictionary[key].ProductState == GoldenCartProductInfo.GoldenCartProductState.Open)
				{
					return key;
				}
			}
		    return -1;
	    }

        #endregion

        #region UI

	    /// <summary>
	    /// 황금 마차 리스트 요청
	    /// </summary>
	    /// <returns>성공 여부</returns>
	    public bool ReqGoldenCartList()
		{
			// The flag is cleared only when GetCartShop reports the request as sent; this path
			// does not consult or set m_bWaitResult.
			var ret = Singleton<GameRequest>.Instance.GetCartShop();

			// 새로 갱신됨
			if (ret)
			{
				m_isGoldenCartRefresh = false;
			}

			return ret;
		}

		/// <summary>
		/// 황금 마차 리스트 새로 고침 요청
		/// </summary>
		public void ReqRefreshGoldenCartShop()
		{
			if (m_bWaitResult)
			{
				return;
			}

			Singleton<GameRequest>.Instance.RefreshCartShop();
			m_bWaitResult = true;
		}

	    /// <summary>
	    /// 제품 구매 요청
	    /// </summary>
		public void ReqBuyGoldenCartProduct(int slotNum)
	    {
		    if (m_bWaitResult)
		    {
			    return;
		    }
		   
		    var pkReqBuyCartShop = new PkReqBuyCartShop
			{
				Index = slotNum
		    };
            Singleton<GameRequest>.Instance.BuyCartShop(pkReqBuyCartShop);
		    m_bWaitResult = true;
	    }

		/// <summary>
		/// 제품 슬롯 열기 요청
		/// </summary>
		public void ReqOpenGoldenCartProduct(int slotNum)
		{
			if (m_bWaitResult)
			{
				return;
			}

			// The slot number is only checked for existence; the request carries no slot, and the
			// response's OpenSlotNum decides which slot opens.
			if (m_productDictionary.ContainsKey(slotNum))
			{
				Singleton<GameRequest>.Instance.OpenCartShopSlot();
				m_bWaitResult = true;
			} 
		}

	    /// <summary>
	    ///  황금 마차 제품 새로고침
	    /// </summary>
	    void RefreshGoldenCartShop(int openSlotNum, List<PkCartShopProductInfo> productInfoList, TimeSpan remainTime)
	    {
			// Product i goes into slot i, so slots 0 to Count-1 become Open or SlodOut in list
			// order.
			for (int slotNum = 0; slotNum < productInfoList.Count; slotNum++)
		    {
			    RefreshGoldenCartProduct(slotNum, productInfoList[slotNum]);
		    }

		    // 제품 렉 설정
		    for (int slotNum = productInfoList.Count; slotNum < MaxGodenCartProductCount; slotNum++)
		    {
			    // Only the first slot after the products becomes unlockable (Lock); later ones are
			    // Disable. With 5 products, slots 0 to 4 hold items, slot 5 is Lock, and slots 6
			    // to 11 are Disable.
			    bool canUnLock = slotNum == productInfoList.Count;
				LockGoldenCartProduct(slotNum, canUnLock);
		    }

			m_openSlotNum = openSlotNum;
			// Converts the server's remaining duration into an absolute end time, which
			// IsGoldenCartRefresh and GetRemainRefreshTimeSpan compare against.
			m_refreshTime = ServerTime.Instance.GetEndTime(remainTime);
			m_isGoldenCartRefresh = false;

			if (OnActionRefreshGoldenCartRefreshTime != null)
			{
				OnActionRefreshGoldenCartRefreshTime();
			}
	    }

		/// <summary>
		/// 황금마차 제품 슬롯 열림
		/// </summary>
		void OpenCartShopSlot(int openSlotNum, PkCartShopProductInfo productInfo)
		{
			m_openSlotNum = openSlotNum;

			// Open-slot count n maps to slot n + 2 because the three default slots occupy 0 to 2.
			// For example, openSlotNum 1 gives slot 3, and the maximum count 9 gives slot 11.
			var slotNum = (int)openSlotNum + DefaultGodenCartProductCount - 1;
			RefreshGoldenCartProduct(slotNum, productInfo);

			var nextSlotNum = slotNum + 1;
			// After slot 11 opens, nextSlotNum is 12, which is not a key, so LockGoldenCartProduct
			// does nothing there.
			LockGoldenCartProduct(nextSlotNum, true);

			if (OnActionOpenGoldenCartProduct != null)
			{
				OnActionOpenGoldenCartProduct(slotNum);
			}
		}

		/// <summary>
		/// 황금 마차 제품 갱신
		/// </summary>
		void RefreshGoldenCartProduct(int slotNum, PkCartShopProductInfo productInfo)
		{
            if (m_productDictionary.ContainsKey(slotNum))
            {
                m_productDictionary[slotNum].SetProductInfo(productInfo);
            }
            else
            {
                // Reached only for a slot index outside the keys Initialize created, such as a
                // product list longer than twelve entries.
                m_productDictionary.Add(slotNum, new GoldenCartProductInfo(productInfo));
            }

			if (OnActionRefreshGoldenCartProduct != null)
			{
				OnActionRefreshGoldenCartProduct(slotNum);
			}
		}

		/// <summary>
		/// 구입품 구입
		/// </summary>
		void BuyGoldenCartProduct(int slotNum)
		{
            if (m_productDictionary.ContainsKey(slotNum))
            {
                m_productDictionary[slotNum].BuyProduct();

                if (OnActionRefreshGoldenCartProduct != null)
                {
                    OnActionRefreshGoldenCartProduct(slotNum);
                }

                if (OnActionBuyGoldenCartProduct != null)
                {
                    OnActionBuyGoldenCartProduct();
                }
            }
		}

		/// <summary>
		/// 제품 슬롯 잠금
		/// </summary>
		/// <param name="slotNum">슬롯 번호</param>
		/// <param name="canUnLock">해금할 수 있는지 여부</param>
		void LockGoldenCartProduct(int slotNum, bool canUnLock)
		{
            if (m_productDictionary.ContainsKey(slotNum))
            {
                // Inverse of the mapping in OpenCartShopSlot: slot 3 uses cost id 1, slot 4 uses
                // id 2, and so on up to slot 11 with id 9.
                var id = slotNum - DefaultGodenCartProductCount + 1;
                
                // 데이터 확인
                GoldenAddSlotCostData data = Singleton<GameData>.Instance.GetGoldenAddSlotCostData((GoldenAddSlotID)id);
                // Without cost data the slot keeps its previous state and no UI event fires.
                if (data == null)
                {
                    return;
                }

                // Sets only price and state; the item type, id and equipment info of the slot's
                // previous product are left in place.
                m_productDictionary[slotNum].SetProductInfo(data, canUnLock);
                if (OnActionRefreshGoldenCartProduct != null)
                {
                    OnActionRefreshGoldenCartProduct(slotNum);
                }
            }
		}
        #endregion

        void OnEnable()
        {
            OnEnableNetEventAction();
        }

        void OnDisable()
        {
            OnDisableNetEventAction();
        }
    }

    // 황금 마차 제품
    public class GoldenCartProductInfo
    {
        #region enum

        /// <summary>
        /// 제품 슬롯 상태
        /// </summary>
        public enum GoldenCartProductState
        {
            /// <summary>
            /// Disable covers cleared slots and locked slots beyond the next unlockable one; Lock
            /// marks the single slot that can be opened next.
            /// </summary>
            Disable = 0,
            Lock = 1,
            Open = 2,
            SlodOut = 3
        }

        #endregion

        #region property

        /// <summary>
        /// 상태타입
        /// </summary>
        public GoldenCartProductState ProductState { get; private set; }

        /// <summary>
        /// 아이템 타입
        /// </summary>
        public ItemType ItemType { get; private set; }

        /// <summary>
        /// 아이템 ID
        /// </summary>
        public int ItemId { get; private set; }

        /// <summary>
        /// 가격 타입
        /// </summary>
        public ItemType PriceType { get; private set; }

        /// <summary>
        /// 가격
        /// </summary>
        public int Price { get; private set; }

        /// <summary>
        /// 장비 아이템 정보. Null이면 장비 아이템 아님
        /// </summary>
        public EquipmentInfo EquipmentInfo { get; private set; }

        #endregion

        /// <summary>
        /// 생성자
        /// </summary>
        public GoldenCartProductInfo()
        {
            // A new slot starts empty: no item, zero price, Disable state.
            Refresh();
        }

        public GoldenCartProductInfo(PkCartShopProductInfo info)
        {
            SetProductInfo(info);
        }

        /// <summary>
        /// 구입 처리
        /// </summary>
        public void BuyProduct()
        {
            // SlodOut is final until the server sends new product data for this slot.
            ProductState = GoldenCartProductState.SlodOut;
        }
        
        /// <summary>
        /// 잠긴상태로 설정
        /// </summary>
        public void LockProduct()
        {
            ProductState = GoldenCartProductState.Lock;
        }

        /// <summary>
        /// 갱신
        /// </summary>
        public void Refresh()
        {
            ItemType = ItemType.None;
            ItemId = 0;
            PriceType = ItemType.None;
            Price = 0;
            ProductState = GoldenCartProductState.Disable;
            EquipmentInfo = null;
        }

        /// <summary>
        /// 제품 정보 설정
        /// </summary>
        public void SetProductInfo(PkCartShopProductInfo info)
        {
            ItemType = (ItemType)info.ItemType;
            ItemId = info.ItemId;
            // Products bought from the cart are always priced in gold, whatever the packet
            // contains.
            PriceType = ItemType.Gold;
            Price = info.Price;

            if (info.EquipItemInfo != null)
            {
                EquipmentInfo = new EquipmentInfo(info.EquipItemInfo);
            }
            else
            {
                EquipmentInfo = null;
            }

            // Product data never yields Lock or Disable; only the cost-data overload below does.
            ProductState = info.IsBuy ? GoldenCartProductState.SlodOut : GoldenCartProductState.Open;
        }

        /// <summary>
        /// 잠금 정보 값 설정
        /// </summary>
        public void SetProductInfo(GoldenAddSlotCostData data, bool canUnLock)
        {
            PriceType = data.CostType;
            Price = data.Cost;
            // canUnLock true gives Lock, meaning purchasable next; false gives Disable.
            ProductState = canUnLock ? GoldenCartProductState.Lock : GoldenCartProductState.Disable;
        }
    }
}
