/*
 * Shows a character's model with an optional completion callback and initial visibility, and
 * resets the view when the data is null.
 */
using UnityEngine;

namespace ProjectRpg
{
	internal class CharacterModelViewUI : CharacterModelViewBaseUI
	{
		#region ModelVeiew Logic

        public void SetTargetInfo(CharacterData characterData, System.Action onCompleted = null, bool isShowModel = true)
		{
			if(null == characterData)
			{
				ResetUI();
				return;
			}

           OnActionCompletedLoadModel = onCompleted;
           m_isShowModel = isShowModel;

			LoadModel(characterData);
		}

		#endregion
	}
}
