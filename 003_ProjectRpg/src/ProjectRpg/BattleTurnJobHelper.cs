/*
 * Records the handles of the objects that take part in a turn, meaning the owners and targets of
 * its commands. It can then list every other battle object and hide or show them together.
 * BattleTurnJobSkill uses it to hide bystanders while a skill camera is active.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLogic;

namespace ProjectRpg
{
	class BattleTurnJobHelper
	{
		readonly List<int> m_actorHandles = new List<int> ();
		readonly List<BattleObjectComponent> m_hideObjList = new List<BattleObjectComponent> ();

		public BattleTurnJobHelper()
		{
		}

		public int HideObjectCount { get { return m_hideObjList.Count; } }

		public void Clear()
		{
			m_hideObjList.Clear ();
			m_actorHandles.Clear ();
		}

		public void AddActorHandle(CommandInfo info)
		{
			AddActorHandle (info.OwnerHandle);
			AddActorHandle (info.TargetHandle);
		}

		public void BuildHideObjectList(IEnumerable<BattleObjectComponent> objectEnumerable)
		{
			// The list is rebuilt from scratch on each call, so objects that later join the actor
			// set are left out.
			m_hideObjList.Clear ();

			foreach ( var obj in objectEnumerable )
			{
				if ( m_actorHandles.Contains (obj.Handle) )
				{
					continue;
				}
				m_hideObjList.Add (obj);
			}
		}

		public void SetHideObjects(bool isHide)
		{
			foreach ( var obj in m_hideObjList )
			{
				// Passing true hides the objects; passing false shows them again.
				obj.ShowObject (!isHide);
			}
		}

		void AddActorHandle(int handle)
		{
			// Negative handles, which mean no owner or no target, are ignored, and duplicate
			// handles are added only once.
			if ( handle < 0 || m_actorHandles.Contains (handle) )
			{
				return;
			}

			m_actorHandles.Add (handle);
		}
	}
}
