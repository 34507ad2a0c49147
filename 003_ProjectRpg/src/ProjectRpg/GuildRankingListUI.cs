using System.Linq;
using System.Collections.Generic;

namespace ProjectRpg
{
    public class GuildRankingListUI : CustomScrollListBoxUI<long, GuildRankingListItemUI>
    {
        private readonly Dictionary<long, Protocol.PkGuildRankingInfo> m_rankingInfos = new Dictionary<long, Protocol.PkGuildRankingInfo>();

        public override void Initialize()
        {
            base.Initialize();
            m_rankingInfos.Clear();
        }

        public void Setup(Protocol.PkResTopGuildList guildRankList)
        {
            // UI 데이터 리스트 초기화.
            m_rankingInfos.Clear();

            // 정보 리스트가 없으면 UI 데이터 리스트를 초기화하고 새로고침 실시
            if (guildRankList.GuildRankingInfoList == null || guildRankList.GuildRankingInfoList.Count <= 0)
            {
                RemoveAll();
                return;
            }

            // EntityList -> Dictionary
            foreach (var rankingInfo in guildRankList.GuildRankingInfoList)
            {
                // Dictionary.Add throws on a repeated guild uid, so every ranking entry needs a
                // distinct Uid.
                m_rankingInfos.Add(rankingInfo.Uid, rankingInfo);
            }

            // CustomScrollListBoxUI 아이템 리스트(GuildUID 리스트)갱신.
            // List View를 새로고침할 때 자동으로 호출되는 'SetItemData'에서 필요한 데이터를 읽어들인다.
            this.SetDataListAsync(m_rankingInfos.Values.Select(x => x.Uid));
        }

        // 리스트 뷰가 새로고침 될때마다 호출된다. ListBox에 넣어줄 필요는 없음.
        protected override void SetItemData(long guildUid, GuildRankingListItemUI item)
        {
            Protocol.PkGuildRankingInfo rakingInfo;
            // A uid missing from the dictionary gives the item a null ranking entry.
            m_rankingInfos.TryGetValue(guildUid, out rakingInfo);

            if (item != null)
            {
                item.Setup(rakingInfo);
            }
        }
    }
}
