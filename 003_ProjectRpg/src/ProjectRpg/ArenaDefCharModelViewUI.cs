/*
 * Model view for one arena defence slot that remembers the character uid and id it shows and
 * reports them on click. ClearModel resets the uid to 0, which ArenaDefenceUI treats as an empty
 * slot and ignores.
 */
using System;

namespace ProjectRpg
{
    internal class ArenaDefCharModelViewUI : CharacterModelViewBaseUI
    {
        private long m_uid = 0L;
        private ChrID m_chrID = ChrID.None;

        /// <summary> 모델뷰 클릭시 알림 </summary>
        public event Action<long, ChrID> OnActionClickModel;

        /// <summary> 캐릭터 모델 세팅 </summary>
        public void SetModel(long uid, CharacterData characterData)
        {
            // The uid is kept even when characterData is null; in that case the model is hidden
            // and the id falls back to None.
            m_uid = uid;

            if (characterData != null)
            {
                m_chrID = characterData.ID;
                m_isShowModel = true;
                LoadModel(characterData);
            }
            else
            {
                m_isShowModel = false;
                m_chrID = ChrID.None;
            }
        }

        /// <summary> 모델 지우기 </summary>
        public void ClearModel()
        {
            ResetUI();
            m_uid = 0L;
            m_chrID = ChrID.None;
        }

        /// <summary> 모델뷰 클릭함수 </summary>
        public void OnClickModel()
        {
            if (OnActionClickModel != null)
                OnActionClickModel(m_uid, m_chrID);
        }
    }
}
