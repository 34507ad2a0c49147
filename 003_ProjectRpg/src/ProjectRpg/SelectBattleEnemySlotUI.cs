/*
 * Fills one enemy slot on the battle-select screen, either from a dungeon respawn entry or from an
 * arena opponent's character info. SetCharacter first settles which character to show, using the
 * dungeon owner's secret-dungeon character in secret worlds. It then settles the rank and level,
 * which trial worlds replace with computed values. Both public entry points pass the result to
 * SetSlotInfo for the icon, frame, level, rank, strengthen text, boss mark and tooltip, and to
 * SetLeaderSkill for the leader-skill icon. ResetSlot clears every element when the arena entry
 * has no character to show.
 */
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace ProjectRpg
{
    /// <summary>
    /// 選択バトルキャラスロット
    /// </summary>
    public class SelectBattleEnemySlotUI : BaseUI
    {
        [SerializeField] private RawImage m_characterIcon;                    // キャラクター画像
        [SerializeField] private Image m_frameImage;                          // 属性枠
        [SerializeField] private Text m_levelText;                            // レベルテキスト
        /// <summary>
        /// Optional in the prefab: every write to it is guarded by a null check.
        /// </summary>
        [SerializeField] private Text m_strengthenLevelText;                  // 強化レベルテキスト
        [SerializeField] private RankIconUI m_rankIconUI;                     // 進化ランクUI
        [SerializeField] private GameObject m_bossMark;                       // ボスマーク
        /// <summary>
        /// Shown only for the leader slot when the character has a leader skill, and tinted by
        /// whether that skill applies to the dungeon's world type.
        /// </summary>
        [SerializeField] private RawImage m_leaderSkillIcon;                  // リーダースキルアイコン

        /// <summary>
        /// 敵情報設定
        /// </summary>
        /// <param name="respawnData"></param>
        public void SetCharacter(RespawnData respawnData, WorldData worldData, DungeonData dungeonData, bool isLeaderSlot)
        {
            // Starts from the respawn entry's character; in secret worlds it is replaced below
            // before any character data is looked up.
            ChrID chrId = respawnData.ChrId;
            if (worldData.WorldType == WorldType.Secret) {
                // シークレットはOwnerの秘密ダンジョン情報を参照する.
                SecretDungeonStateInfo secretDungeonStateInfo = Singleton<WorldInfoManager>.Instance.DimensionWorld.GetSecretDungeonStateInfo(Singleton<BattleInfo>.Instance.DungeonOwnerUid, (SecretDungeonID)Singleton<BattleInfo>.Instance.SecretDungeonId);
                // Without the owner's secret-dungeon state the method returns early and the slot
                // keeps whatever it showed before.
                if (secretDungeonStateInfo == null) {
                    DalnoTix.LogError("not found SecretDungeonInfo - OwnerUid : " + Singleton<BattleInfo>.Instance.DungeonOwnerUid);
                    return;
                }
                // In secret worlds the respawn entry's own character is dropped; the character
                // shown is the one named by the owner's secret dungeon.
                chrId = secretDungeonStateInfo.SecretDungeonChrID;
                CharacterData secretCharacterData = Singleton<GameData>.Instance.GetCharacterData(chrId);

                // シークレット敵の個体が入っており、開催キャラが覚醒状態のキャラの場合は覚醒シークレット敵の個体に置き換える.
                if (respawnData.ChrId == ChrID.SecretEnemyAwk || respawnData.ChrId == ChrID.SecretEnemyAwkBoss) {
                    // A secret character whose AwakenChr is None keeps its base form even for an
                    // awakened respawn entry.
                    if (secretCharacterData.AwakenChr != ChrID.None) {
                        chrId = secretCharacterData.AwakenChr;
                    }
                }
            }

            // Looked up again so that everything below uses the final, possibly awakened,
            // character.
            CharacterData characterData = Singleton<GameData>.Instance.GetCharacterData(chrId);
            if (characterData == null) {
                DalnoTix.LogError("not found character Data : " + chrId);
                return;
            }
            int level = respawnData.Lv;
            // The rank shown is the larger of birth rank and respawn rank. For example, birth rank
            // 3 with respawn rank 2 shows 3, and with respawn rank 5 shows 5.
            int rank = characterData.BirthRank;
            if (respawnData.Rank > rank) {
                rank = respawnData.Rank;
            }
            // Strengthen always comes from the respawn entry; trial worlds override only rank and
            // level.
            int strengthen = respawnData.Strengthen;
            // 深淵の階層の簡易Lv、Rankは上書きする.
            if (worldData.WorldType == WorldType.Trial) {
                // Trial info is keyed by dungeon level and world ID; if none is found, the respawn
                // rank and level stay in effect.
                TrialWorldInfo trialWorldInfo = Singleton<WorldInfoManager>.Instance.TrialWorld.GetTrialWorldInfo(dungeonData.Level, worldData.ID);
                if (trialWorldInfo != null) {
                    CharacterAttribute attribute;
                    // The second argument is true only when the dungeon level is 0.
                    TrialDungeonEnemyData enemyData = CharacterAttributeCalculator.CalcTrialDungeonData(trialWorldInfo.FloorLevelData.ID, dungeonData.Level == 0, out attribute);
                    // Boss entries take the boss rank and level and all others the regular enemy
                    // values, replacing the max-rank result computed above.
                    if (respawnData.IsBoss) {
                        // ボス.
                        rank = enemyData.BossRank;
                        level = enemyData.BossLv;
                    } else {
                        // 通常.
                        rank = enemyData.EnemyRank;
                        level = enemyData.EnemyLv;
                    }
                }
            }

            // Equipment is passed as null, so the tooltip gets no equipment for dungeon enemies;
            // the awakened state is derived from the character data.
            SetSlotInfo(characterData, rank, level, strengthen, GameData.IsAwaken(characterData), null, respawnData.IsBoss);
            SetLeaderSkill(characterData, dungeonData.ID, isLeaderSlot);
        }

        /// <summary>
        /// アリーナ敵情報設定
        /// </summary>
        /// <param name="characterInfo"></param>
        /// <param name="dungeonID"></param>
        /// <param name="isLeaderSlot"></param>
        public void SetArenaEnemy(GameCharacterInfo characterInfo, DungeonID dungeonID, bool isLeaderSlot)
        {
            // A null info resets the slot without logging. An info whose character data is missing
            // logs its character ID first, then resets.
            if (characterInfo == null || characterInfo.CharacterData == null) {
                if (characterInfo != null) {
                    DalnoTix.LogError("not found character Data : " + characterInfo.CharacterID);
                }
                ResetSlot();
                return;
            }

            // Arena opponents show their own rank, level and strengthen unchanged and never show
            // the boss mark.
            SetSlotInfo(characterInfo.CharacterData, characterInfo.Rank, characterInfo.Level, characterInfo.StrengthenLevel,
                        characterInfo.IsAwaken, null, false);
            SetLeaderSkill(characterInfo.CharacterData, dungeonID, isLeaderSlot);
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        private void ResetSlot()
        {
            // キャラクター画像.
            m_characterIcon.texture = null;
            // Hidden as well as cleared; SetSlotInfo switches it back on.
            m_characterIcon.gameObject.SetActive(false);
            // 属性枠.
            m_frameImage.sprite = ElementalType.None.GetCharacterSlotElementalFrame();
            // レベルテキスト.
            m_levelText.text = string.Empty;
            // 進化ランク.
            m_rankIconUI.ResetUI();

            // ボスマーク.
            m_bossMark.SetActive(false);

            // リーダスキルマーク.
            m_leaderSkillIcon.gameObject.SetActive(false);

            // 強化レベル.
            if (m_strengthenLevelText != null) {
                // Guarded because this text is optional in the prefab.
                m_strengthenLevelText.text = string.Empty;
            }

            // ツールチップ.
            TooltipUtil.SetTooltip(gameObject, null, 0, 0, 0, false, null);
        }

        /// <summary>
        /// キャラ情報設定.
        /// </summary>
        private void SetSlotInfo(CharacterData characterData, int rank, int level, int strengthenLevel,
                                 bool isAwaken, CharacterEquipmentData[] characterEquipmentDatas, bool isBoss)
        {
            // キャラクター画像.
            m_characterIcon.gameObject.SetActive(true);
            // Activated before the texture is set, undoing the hide done by ResetSlot.
            m_characterIcon.texture = GameData.GetCharacterIcon(characterData);

            // 属性枠.
            m_frameImage.sprite = GameData.GetElementType(characterData).GetCharacterSlotElementalFrame();

            // レベルテキスト.
            m_levelText.text = level.ToString();
            // 進化ランク.
            m_rankIconUI.RefreshCharRank(isAwaken, rank);

            // 強化レベル.
            if (m_strengthenLevelText != null) {
                // The color depends on both strengthen level and rank. The text reads "+3" for
                // level 3 and is blank for 0 or below.
                m_strengthenLevelText.color = GameConstant.CharacterStrengthenColor.GetColor(strengthenLevel, rank);
                m_strengthenLevelText.text = strengthenLevel > 0 ? string.Format("+{0}", strengthenLevel) : string.Empty;
            }

            // ボスマーク.
            m_bossMark.SetActive(isBoss);

            // ツールチップ.
            TooltipUtil.SetTooltip(gameObject, characterData, rank, level, strengthenLevel, isAwaken, characterEquipmentDatas);
        }

        /// <summary>
        /// リーダースキル情報設定.
        /// </summary>
        private void SetLeaderSkill(CharacterData characterData, DungeonID dungeonId, bool isLeaderSlot)
        {
            // The icon is hidden and given the enable color first, so a reused slot never keeps an
            // earlier character's icon or dimmed tint when a check below returns early.
            m_leaderSkillIcon.gameObject.SetActive(false);
            m_leaderSkillIcon.color = GameConstant.LeaderSkillIconColor.EnableColor;
            if (characterData == null || !isLeaderSlot) {
                return;
            }
            SkillData skillData = Singleton<GameData>.Instance.GetCharacterLeaderSkillData(characterData);
            if (skillData == null) {
                return;
            }
            m_leaderSkillIcon.gameObject.SetActive(true);
            SkillResourceData skillResourceData = Singleton<GameData>.Instance.GetSkillResourceData(skillData.Id);
            ModelData modelData = Singleton<GameData>.Instance.GetModelData(characterData.ModelDataID);
            // Missing model data falls back to ElementalType.None when choosing the icon variant.
            ElementalType elemental = modelData == null ? ElementalType.None : (ElementalType)modelData.Elemental;
            m_leaderSkillIcon.texture = Singleton<GameData>.Instance.GetSkillIcon(skillResourceData, elemental);
            WorldType worldType = Singleton<GameData>.Instance.GetWorldType(dungeonId);
            // The icon stays visible either way; if the skill type does not match the dungeon's
            // world type, the icon only gets the disable color.
            var isEnableLeaderSkill = CharacterAttributeCalculator.IsMatchLeaderSkillType(skillData.LeaderSkillType, worldType);
            var iconColor = isEnableLeaderSkill ? GameConstant.LeaderSkillIconColor.EnableColor : GameConstant.LeaderSkillIconColor.DisableColor;
            m_leaderSkillIcon.color = iconColor;
        }
    }
}
