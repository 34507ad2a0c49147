/*
 * Shows a quest dialog with the NPC image and name from OderNpcfile and OderNpcname. It uses the
 * clear dialog when the state is Complete and the start dialog for every other state, and the base
 * SetDialog splits the text into pages and types it.
 */
using UnityEngine;

namespace ProjectRpg
{
    /// <summary>
    /// 의뢰 퀘스트 대화창
    /// </summary>
    public class QuestDialogUI : DialogUI
    {
        public void SetDialog(QuestData data, ClientQuestState questState)
        {
            Texture2D charImage = Singleton<GameData>.Instance.GetImage(data.OderNpcfile);
            string charName = Singleton<GameData>.Instance.GetString(data.OderNpcname);

            string dialog;
            if (questState == ClientQuestState.Complete)
            {
                dialog = Singleton<GameData>.Instance.GetString(data.QuestClearDialogID);
            }
            else
            {
                dialog = Singleton<GameData>.Instance.GetString(data.QuestStartDialogID);
            }

            SetDialog(charImage, charName, dialog);
        }
    }
}
