/*
 * Decides whether an owned character can be sacrificed at a given rank. It must reach that rank,
 * that rank's max level, and a strengthen level of at least the rank.
 */
namespace ProjectRpg
{
    public class HeroAltarUtil
    {
        public enum SacrificeResult
        {
            EnoughAll,
            NotEnoughRank,
            NotEnoughLevel,
            NotEnoughStrengthen,
            NotExist,
        }
        
        /// <summary>
        /// A null info fails, and a higher rank passes without the level and strengthen checks.
        /// Example with a rank-3 max level of 40: rank 3, level 40, strengthen 2 fails; strengthen
        /// 3 passes; rank 4 at level 1 passes.
        /// </summary>
        public static bool IsEnoughToSacrifice(GameCharacterInfo characterInfo, int rank)
        {
            if (characterInfo == null)
                return false;
            
            var characterRankData = Singleton<GameData>.Instance.GetCharacterRankData((CharacterRankID)rank);
            
            if(characterInfo.Rank > rank)

                return true;
            
            if(characterInfo.Rank < rank)
                return false;
            
            if(characterInfo.Level < characterRankData.MaxLevel)
                return false;
            
            if (characterInfo.StrengthenLevel < rank)
                return false;
            
            return true;
        }

        /// <summary>
        /// Reports the first failing check in the order rank, level, strengthen. A higher rank
        /// still goes through the level and strengthen checks here.
        /// </summary>
        public static SacrificeResult GetSacrificeResult(GameCharacterInfo characterInfo, int rank)
        {
            if (characterInfo == null)
                return SacrificeResult.NotExist;
            
            var characterRankData = Singleton<GameData>.Instance.GetCharacterRankData((CharacterRankID)rank);
            
            if(characterInfo.Rank < rank)
                return SacrificeResult.NotEnoughRank;
            
            if(characterInfo.Level < characterRankData.MaxLevel)
                return SacrificeResult.NotEnoughLevel;
            
            if (characterInfo.StrengthenLevel < rank)
                return SacrificeResult.NotEnoughStrengthen;

            return SacrificeResult.EnoughAll;
        }
    }
}
