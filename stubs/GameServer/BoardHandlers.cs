// Stand-in for the game's server: the character boards (a board a hero, players' posts on it, their recommendations),
// kept in memory for all players.
using System.Collections.Generic;
using System.Linq;
using Protocol;

namespace GameServer
{
    /// <summary>One post on a hero's board.</summary>
    public sealed class BoardPost
    {
        public PkCharacterBoardContentInfo Info;
        public int CharacterId;
        public long WriterPlayerUid;
        public long CharacterUid;
        public readonly HashSet<long> Recommenders = new HashSet<long>();
    }

    public static partial class GameHandlers
    {
        const int BoardPageSize = 20, BoardBestCount = 3;
        static readonly List<BoardPost> s_boardPosts = new List<BoardPost>();

        /// <summary>A post of the text sent, shown with the writer's own copy of the hero when it is one of theirs and asked for.</summary>
        static PkResCharacterBoardWrite WriteCharacterBoard(Call c, PkReqCharacterBoardWrite req)
        {
            var p = c.Player;
            if (string.IsNullOrEmpty(req.Content) || req.CharacterId == 0 || (req.CharacterUid != 0 && !p.Characters.ContainsKey(req.CharacterUid)))
                return new PkResCharacterBoardWrite { Result = PacketResultCode.NoData };
            s_boardPosts.Add(new BoardPost
            {
                Info = new PkCharacterBoardContentInfo { ContentUid = c.State.NextUid(), Lv = p.Info.Lv, Nickname = p.Nickname, Content = req.Content, IsOpenCharacter = req.IsOpenCharacter && req.CharacterUid != 0 },
                CharacterId = req.CharacterId,
                WriterPlayerUid = p.PlayerUid,
                CharacterUid = req.CharacterUid,
            });
            return new PkResCharacterBoardWrite();
        }

        /// <summary>A page of a hero's posts, newest or most recommended first, after the last one sent; the most recommended ones apart.</summary>
        static PkResCharacterBoardList GetCharacterBoardList(Call c, PkReqCharacterBoardList req)
        {
            var posts = s_boardPosts.Where(b => b.CharacterId == req.CharacterId).ToList();
            var ordered = (req.ListType == CharacterBoardListType.Recommend
                ? posts.OrderByDescending(b => b.Info.RecommendNum).ThenByDescending(b => b.Info.ContentUid)
                : posts.OrderByDescending(b => b.Info.ContentUid)).ToList();
            int start = req.LastContentUid == 0 ? 0 : ordered.FindIndex(b => b.Info.ContentUid == req.LastContentUid) + 1;
            var res = new PkResCharacterBoardList { MinContentUid = posts.Count == 0 ? 0 : ordered.Last().Info.ContentUid };
            res.ContentList.AddRange(ordered.Skip(start).Take(BoardPageSize).Select(b => b.Info));
            if (req.LastContentUid == 0)
                res.BestContentList.AddRange(posts.Where(b => b.Info.RecommendNum > 0).OrderByDescending(b => b.Info.RecommendNum).Take(BoardBestCount).Select(b => b.Info));
            return res;
        }

        /// <summary>One recommendation a player for a post (not their own).</summary>
        static PkResCharacterBoardRecommend RecommendCharacterBoard(Call c, PkReqCharacterBoardRecommend req)
        {
            var post = s_boardPosts.FirstOrDefault(b => b.Info.ContentUid == req.ContentUid);
            if (post == null) return new PkResCharacterBoardRecommend { Result = PacketResultCode.NoData };
            if (post.WriterPlayerUid == c.Player.PlayerUid || !post.Recommenders.Add(c.Player.PlayerUid))
                return new PkResCharacterBoardRecommend { Result = PacketResultCode.AlreadyAction, ContentUid = req.ContentUid, RecommendNum = post.Info.RecommendNum };
            post.Info.RecommendNum++;
            return new PkResCharacterBoardRecommend { ContentUid = req.ContentUid, RecommendNum = post.Info.RecommendNum };
        }

        /// <summary>The writer and the copy of the hero a post shows, while the writer still holds it.</summary>
        static PkResCharacterBoardCharacterInfo GetCharacterBoardCharacterInfo(Call c, PkReqCharacterBoardCharacterInfo req)
        {
            var post = s_boardPosts.FirstOrDefault(b => b.Info.ContentUid == req.ContentUid);
            var writer = post == null || !post.Info.IsOpenCharacter ? null : c.State.Accounts.Select(a => a.Player).FirstOrDefault(pl => pl != null && pl.PlayerUid == post.WriterPlayerUid);
            PkCharacterInfo character = null;
            if (writer == null || !writer.Characters.TryGetValue(post.CharacterUid, out character))
                return new PkResCharacterBoardCharacterInfo { Result = PacketResultCode.NoData, ContentUid = req.ContentUid };
            return new PkResCharacterBoardCharacterInfo { ContentUid = req.ContentUid, Lv = writer.Info.Lv, Nickname = writer.Nickname, CharacterInfo = character };
        }
    }
}
