/*
 * A hover tooltip for one sacrifice requirement. It shows the character's name, up to three
 * take-hint lines, and a notice explaining why the player's copy is not usable at the altar rank.
 * SetUp shows the panel, then rebuilds the texts only when the character differs from the last one
 * shown. SetNotice picks the message from HeroAltarUtil.GetSacrificeResult.
 */
namespace ProjectRpg
{
    public class HeroAltarSlotTooltip : BaseUI
    {
        [UnityEngine.SerializeField]
        UnityEngine.UI.Text m_chrName;
        [UnityEngine.SerializeField]
        UnityEngine.UI.Text m_gainText;
        [UnityEngine.SerializeField]
        UnityEngine.UI.Text m_gainInfo1;
        [UnityEngine.SerializeField]
        UnityEngine.UI.Text m_gainInfo2;
        [UnityEngine.SerializeField]
        UnityEngine.UI.Text m_gainInfo3;
        [UnityEngine.SerializeField]
        UnityEngine.UI.Text m_notice;

        public ChrID CharacterID { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            // The heading text never changes, so it is set once here instead of on every SetUp.
            m_gainText.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroAltarTooltipTakeWay);
        }

        public void SetUp(CharacterData data, TakeHeroTextData takeHeroData, int rank)
        {
            if(data == null) { return; }
            
            SetActive(true);
            
            // Showing the same character again only reactivates the panel. The texts, including
            // the notice, keep their earlier values even if the rank passed differs.
            if(data.ID == this.CharacterID) { return; }
            
            this.CharacterID = data.ID;
            var characterData = Singleton<GameData>.Instance.GetCharacterData(this.CharacterID);
            
            // The name comes from data.Name, but it is blanked when the ID has no record in
            // GameData.
            m_chrName.text = characterData == null ? string.Empty : Singleton<GameData>.Instance.GetString(data.Name);

            // Without take-hint data, the three lines keep whatever text they held before.
            if (takeHeroData != null)
            {
                m_gainInfo1.text = Singleton<GameData>.Instance.GetString(takeHeroData.TakeHeroText01);
                m_gainInfo2.text = Singleton<GameData>.Instance.GetString(takeHeroData.TakeHeroText02);
                m_gainInfo3.text = Singleton<GameData>.Instance.GetString(takeHeroData.TakeHeroText03);
            }
            
            SetNotice(data, rank);
        }

        void SetNotice(CharacterData data, int rank)
        {
            var characterInfo = Singleton<GameCharacterManager>.Instance.GetInventoryCharacterInfo(data.ID);
            var sacrificeResult = HeroAltarUtil.GetSacrificeResult(characterInfo, rank);
            // EnoughAll sets nothing, so the notice keeps its previous text.
            switch (sacrificeResult)
            {
                case HeroAltarUtil.SacrificeResult.NotEnoughLevel:
                    m_notice.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroAltarTooltipNotLevelNotice);
                    break;
                case HeroAltarUtil.SacrificeResult.NotEnoughRank:
                    m_notice.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroAltarTooltipNotEvolutionNotice);
                    break;
                case HeroAltarUtil.SacrificeResult.NotEnoughStrengthen:
                    m_notice.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroAltarTooltipNotStrengthenNotice);
                    break;
                case HeroAltarUtil.SacrificeResult.NotExist:
                    
                    // No usable copy was returned for this ID. If a character with the data's
                    // OriginChr ID is in the inventory, the awaken notice is shown; otherwise the
                    // empty-hero notice is shown.
                    var exists = Singleton<GameCharacterManager>.Instance.IsExistCharInInventory(data.OriginChr);
                    if (exists)
                    {
                        m_notice.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroAltarTooltipNotAwakenNotice);
                    }
                    else
                    {
                        m_notice.text = Singleton<GameData>.Instance.GetString(StringID.UiPopupHeroAltarTooltipEmptyHeroNotice);
                    }
                    break;
            }
        }
    }
}
