/*
 * Fills a character slot in the dungeon info popup from respawn data or secret dungeon data. The
 * two respawn-based methods follow the same steps. They look up the character, take the respawn
 * level and strengthen, and use the larger of the character's birth rank and the respawn rank.
 * They then set the slot's info, show it and attach a tooltip with the same values; they differ
 * only in where the character ID comes from.
 */
namespace ProjectRpg
{
    public class WorldMapSelectDungeonEnemySlot : CharacterBaseSlotUI
    {
        public void SetCharacter(RespawnData respawnData)
        {
            if (respawnData == null)
            {
                return;
            }

            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(respawnData.ChrId);
            if (characterData == null)
            {
                DalnoTix.LogError("not found character Data : " + respawnData.ChrId);
                return;
            }

            // The respawn rank can only raise the rank: birth rank 3 with respawn rank 2 stays 3,
            // while respawn rank 5 gives 5.
            int level = respawnData.Lv;
            int rank = characterData.BirthRank;
            if (respawnData.Rank > rank)
            {
                rank = respawnData.Rank;
            }

            int strengthen = respawnData.Strengthen;

            SetCharacterInfo(characterData, rank, level, strengthen, GameData.IsAwaken(characterData));

            SetActive(true);

            TooltipUtil.SetTooltip(this.gameObject, characterData, rank, level, strengthen, GameData.IsAwaken(characterData));
        }

        /// <summary>
        /// Takes level, rank and strengthen from the respawn entry but displays the character given
        /// by chrId, not respawnData.ChrId.
        /// </summary>
        public void SetSecretDungeonCharacter(RespawnData respawnData, ChrID chrId)
        {
            if (respawnData == null)
            {
                return;
            }

            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(chrId);
            if (characterData == null)
            {
                DalnoTix.LogError("not found character Data : " + chrId);
                return;
            }

            int level = respawnData.Lv;
            int rank = characterData.BirthRank;
            if (respawnData.Rank > rank)
            {
                rank = respawnData.Rank;
            }

            int strengthen = respawnData.Strengthen;

            SetCharacterInfo(characterData, rank, level, strengthen, GameData.IsAwaken(characterData));

            SetActive(true);

            TooltipUtil.SetTooltip(this.gameObject, characterData, rank, level, strengthen, GameData.IsAwaken(characterData));
        }

        /// <summary>
        /// Resolves the hero through the hero piece ID and resets the slot when either lookup
        /// fails. Unlike the other two methods, it neither calls SetActive nor attaches a tooltip,
        /// and it passes 0 for strengthen.
        /// </summary>
        public void SetSecretDungeonCharacter(SecretDungeonInfoData secretDungeonData)
        {
            var heroPieceData = Singleton<GameData>.Instance.GetHeroPieceData(secretDungeonData.HeroPieceID);
            if (heroPieceData == null)
            {
                ResetUI();
                return;
            }

            var charData = Singleton<GameData>.Instance.GetCharacterData(heroPieceData.HeroID);
            if (charData == null)
            {
                ResetUI();
                return;
            }

            SetCharacterInfo(charData, secretDungeonData.ChrRank, charData.BirthRank, 0, GameData.IsAwaken(charData));
        }
    }
}
