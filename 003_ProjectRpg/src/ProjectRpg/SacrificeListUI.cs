/*
 * A scroll list of the player's copies of one character that meet the altar's rank requirement,
 * keyed by UID. Setup fills the list and preselects the slot's current pick. A click is checked by
 * TrySacrificeCharacter, which either explains the refusal in a dialog or highlights the copy and
 * raises OnActionSelectSacrificeCharacter.
 */
using System.Linq;

namespace ProjectRpg
{
    public class SacrificeListUI : ScrollListBoxUI<long, SelectSacrificeSlotItemUI>
    {
        public event System.Action<ChrID, long> OnActionSelectSacrificeCharacter;
        
        long m_selectChrID;
        
        public override void Initialize()
        {
            base.Initialize();
            m_selectChrID = 0;
        }

        public void Setup(AltarData altarData, ChrID chrID, long selectUid)
        {
            var characterData = Singleton<GameData>.Instance.GetCharacterData(altarData.ID);
            if(characterData == null) { return; }
             
            var characterInfos = Singleton<GameCharacterManager>.Instance.GetInventoryCharacterInfos(chrID);
            // Eligibility uses the summoned hero's birth rank, the same rank HeroAltarInfoUI
            // checks, so only copies that would fill the requirement are listed.
            var enoughCharacterInfos = characterInfos.Where(c => HeroAltarUtil.IsEnoughToSacrifice(c, characterData.BirthRank));
            
            foreach(var characterInfo in enoughCharacterInfos)
            {
                var item = AddListItem(characterInfo.UID, m_listRoot);
                item.SetUp(characterInfo);
                item.OnActionClicSlot += OnSelectSacrificeCharacter;
            }

            // A UID of 0 means the slot had no pick, so nothing is preselected.
            if (selectUid != 0)
            {
                Select(selectUid);
            }
        }

        void Select(long uid)
        {
            // The item keyed by m_selectChrID is unhighlighted before the new one is highlighted.
            // A key with no item returns null and is skipped.
            var currentItem = GetListItem(m_selectChrID);
            if (currentItem != null)
            {
                currentItem.SetSelect(false);
            }
            
            var newItem = GetListItem(uid);
            if (newItem != null)
            {
                newItem.SetSelect(true);
            }
        }

        void OnSelectSacrificeCharacter(ChrID chrID, long uid)
        {
            if(m_selectChrID == uid) { return; }
            
            var resultCode = TrySacrificeCharacter(uid);
            // Each refusal opens its dialog and leaves the selection unchanged. Codes without a
            // case, such as NotExistCharacter, do nothing.
            switch (resultCode)
            {
                case GameResultCode.RepresentativeCharacter:
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupStrengthenRepresentative));
                    break;
                case GameResultCode.LockCharacter:
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupStrengthenLock));
                    break;
                case GameResultCode.ExistInDeck:
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupStrengthenDefense));
                    break;
                case GameResultCode.Full:
                    UIManager.Instance.OpenSystemDialog(Singleton<GameData>.Instance.GetString(StringID.UiAlertPopupChaMaterialFull));
                    break;
                case GameResultCode.Success:
                    Select(uid);
                    OnActionSelectSacrificeCharacter?.Invoke(chrID, uid);
                    break;
            }
        }

        GameResultCode TrySacrificeCharacter(long uid)
        {
            // The checks run in a fixed order: missing, representative (own or guild), defense
            // deck, then lock. A locked representative therefore reports as representative.
            var cInfo = Singleton<GameCharacterManager>.Instance.GetCharacterInfo(uid);
            if (cInfo == null)
                return GameResultCode.NotExistCharacter;

            if (Singleton<GameCharacterManager>.Instance.IsRepresentativeCharacter(uid) ||
                Singleton<GameCharacterManager>.Instance.IsGuildRepresentativeCharacter(uid))
                return GameResultCode.RepresentativeCharacter;

            if (Singleton<GameCharacterManager>.Instance.IsExistInDefenceDeck(uid))
                return GameResultCode.ExistInDeck;

            if (cInfo.IsLock)
                return GameResultCode.LockCharacter;

            return GameResultCode.Success;
        }
    }
}
