/*
 * Fills a character information panel from CharacterData: a slot with element icon, name and rank,
 * a stat block, one slot per skill, and an optional review button. Setup always clears the panel
 * first and fills it only for non-null data. The single-argument and ID-based overloads use the
 * character's birth rank, level 1, strengthen level 0 and no equipment. The stored character ID
 * lets OnClickCharacterBoardButton open the board for the shown character, and ChrID.None marks an
 * empty panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;

namespace ProjectRpg
{
	public class CharacterInfoBaseUI : BaseUI
	{
		/// <summary>
		/// Serializable so its fields are assigned in the Unity inspector as part of the panel.
		/// </summary>
		[Serializable]
		public class CharSlotInfo
		{
			[SerializeField]
			CharacterBaseSlotUI m_slotUI;

			[SerializeField]
			Image m_elementalImage;

			[SerializeField]
			Text m_chrName;

			[SerializeField]
			RankIconUI m_rankIconUI;

			public void Clear()
			{
				m_slotUI.ResetUI();
				m_chrName.text = string.Empty;
				m_elementalImage.sprite = null;
				m_rankIconUI.ResetUI();
			}

			public void SetUP(CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken)
			{
				// Slot, element icon, localized name and rank icon are all filled from the same
				// arguments.
				m_slotUI.SetCharacterInfo(characterData, rank, level, strengthenLevel, isAwaken, false);

				m_elementalImage.sprite = GameData.GetElementalIcon(GameData.GetElementType(characterData));
				m_chrName.text = Singleton<GameData>.Instance.GetString(characterData.Name);

				m_rankIconUI.RefreshCharRank(isAwaken, rank);
			}
		}

		[Serializable]
		public class CharInfo
		{
			[SerializeField]
			Text m_maxLv;

			[SerializeField]
			Text m_hp;

			[SerializeField]
			Text m_def;

			[SerializeField]
			Text m_type;

			[SerializeField]
			Text m_att;

			[SerializeField]
			Text m_attSpeed;

			public void Clear()
			{
				m_maxLv.text = m_hp.text = m_def.text = m_type.text = m_att.text = m_attSpeed.text = string.Empty;
			}

			public void SetUP(CharacterData chrData, int rank, int level, int strengthenLevel, CharacterEquipmentData[] characterEquipmentDatas)
			{
				// Parses the rank's decimal text; Enum.Parse reads a numeric string as the
				// underlying value, so rank 3 becomes the value 3. If no rank data is found, the
				// max-level text stays empty from Clear.
				var characterRankData = Singleton<GameData>.Instance.GetCharacterRankData((CharacterRankID)Enum.Parse(typeof(CharacterRankID), rank.ToString()));
				if (characterRankData != null) 
				{
					m_maxLv.text = characterRankData.MaxLevel.ToString();
				}

				m_type.text = Singleton<GameData>.Instance.GetCharacterTypeString(GameData.GetCharacterType(chrData));

				// Base stats come from rank, level and strengthen level. Equipment bonuses are
				// added only when an equipment array is given, so the overloads without equipment
				// show base values.
				var characterAttribute = CharacterAttributeCalculator.CalcCharacterAttribute(chrData, rank, level, strengthenLevel);

				var hp = characterAttribute.MaxHp;
				var def = characterAttribute.Def;
				var atk = characterAttribute.Atk;
				var attSpeed = characterAttribute.AttackSpeed;
                if (characterEquipmentDatas != null)
                {
                    // The equipment calculation takes the base attribute and returns only the
                    // extra amounts, which are added field by field.
                    var addAttirbuteByEquipment = CharacterAttributeCalculator.CalcEquipmentCharacterAttribute(characterAttribute, characterEquipmentDatas);
                    hp = hp + addAttirbuteByEquipment.MaxHp;
                    def = def + addAttirbuteByEquipment.Def;
                    atk = atk + addAttirbuteByEquipment.Atk;
                    attSpeed = attSpeed + addAttirbuteByEquipment.AttackSpeed;
                }

				m_hp.text = hp.ToString();
				m_def.text = def.ToString();
				m_att.text = atk.ToString();
				m_attSpeed.text = attSpeed.ToString();
			}
		}

		[SerializeField]
		CharSlotInfo m_chrSlotInfo;

		[SerializeField]
		CharInfo m_charInfo;

		[SerializeField]
		CommonCharacterSkillSlotUI[] m_skillSlotUIs;

		[SerializeField]
		Button m_reviewButton;

		/// <summary>
		/// ID of the shown character; ClearInfo sets ChrID.None, which makes the board button
		/// handler return early.
		/// </summary>
		ChrID m_characterID;

		#region UI

		public override void Initialize()
		{
			base.Initialize();

			for(int i = 0; i < m_skillSlotUIs.Length; ++i)
			{
				m_skillSlotUIs[i].Initialize();
			}
		}

		public void Setup(CharacterData characterData, int rank, int level, int strengthenLevel, bool isAwaken, CharacterEquipmentData[] characterEquipmentDatas)
		{
			// Clearing first means null data leaves an empty panel instead of the previous
			// character's values.
			ClearInfo();

			if(null != characterData)
			{
				m_characterID = characterData.ID;

				m_chrSlotInfo.SetUP(characterData, rank, level, strengthenLevel, isAwaken);
				m_charInfo.SetUP(characterData, rank, level, strengthenLevel, characterEquipmentDatas);
				SetSkillInfos(characterData);

				if(m_reviewButton != null)
				{
					// The review button is optional in the layout and appears only for collectible
					// characters.
					m_reviewButton.gameObject.SetActive(characterData.IsCollectible);
				}
			}
		}

		public void Setup(CharacterData characterData)
		{
			if(characterData == null)
			{
				ClearInfo();
				return;
			}

			// Defaults: birth rank, level 1, strengthen level 0, awaken state from GameData, and
			// no equipment.
			Setup(characterData, characterData.BirthRank, 1, 0, GameData.IsAwaken(characterData), null);
		}

		public void Setup(ChrID chrID)
		{
			var characterData = Singleton<GameData>.Instance.GetCharacterData(chrID);
			Setup(characterData);
		}

		#endregion

		public void OnClickCharacterBoardButton()
		{
			if(ChrID.None == m_characterID) 
			{
				return;
			}

			// Looks the data up again from the stored ID and opens the board under this UI's root
			// layer.
			UIManager.Instance.OpenCharacterBoardUI(Singleton<GameData>.Instance.GetCharacterData(m_characterID), 0, GetRootUILayer());
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			for(int i = 0; i < m_skillSlotUIs.Length; ++i)
			{
				m_skillSlotUIs[i].CloseUI();
			}
		}

		void ClearInfo()
		{
			m_characterID = ChrID.None;

			m_chrSlotInfo.Clear();
			m_charInfo.Clear();

			// Every skill slot is reset and hidden; SetSkillInfos shows again only the slots that
			// have a skill.
			for(int i = 0; i < m_skillSlotUIs.Length; ++i)
			{
				m_skillSlotUIs[i].ResetUI();
				m_skillSlotUIs[i].SetActive(false);
			}

			if(m_reviewButton != null)
			{
				m_reviewButton.gameObject.SetActive(false);
			}
		}

		void SetSkillInfos(CharacterData characterData)
		{
			ModelData modelData = null;

			if(characterData != null)
			{
				modelData = Singleton<GameData>.Instance.GetModelData(characterData.ModelDataID);
			}

			for(int skillIdx = 0; skillIdx < m_skillSlotUIs.Length; ++skillIdx)
			{
				// The slot index doubles as the skill index. A slot is shown only when both a
				// skill ID and model data exist, and the skill's element comes from the model
				// data.
				var skillID = GameData.GetCharacterSkillID(modelData, skillIdx);
				
				if(SkillID.None != skillID && modelData != null)
				{
					m_skillSlotUIs[skillIdx].SetActive(true);
					
					m_skillSlotUIs[skillIdx].SetSkillSlotInfo(skillID, 0, modelData.Elemental);
				}
				else
				{
					m_skillSlotUIs[skillIdx].ResetUI();
					m_skillSlotUIs[skillIdx].SetActive(false);
				}
			}
		}
	}
}
