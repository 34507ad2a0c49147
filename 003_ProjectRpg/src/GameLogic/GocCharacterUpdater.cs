/*
 * Runs a character's turn steps by forwarding to sibling components on the owner object. Before a
 * turn, skills tick before status; after a turn and on buff expiry, only status is called.
 * ProcessDeath uses IsDeath to decide whether to tell the behaviour component that the character
 * died.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    [Serializable]
    public class GocCharacterUpdater : DAComponent
    {

        public void ProcessPreTurnPhase()
        {
            GetOwnerGO().GetComponent<GocSkill>().ProcessPreTurnPhase();
            GetOwnerGO().GetComponent<GocStatus>().ProcessPreTurnPhase();
        }


        public void ProcessPostTurnPhase()
        {
            GetOwnerGO().GetComponent<GocStatus>().ProcessPostTurnPhase();
        }

        public bool ProcessDeath()
        {
            DAGameObject owner = GetOwnerGO();
            GocAttribute attribute = GetOwnerGO().GetComponent<GocAttribute>();
            if (IsDeath())
            {
                owner.GetComponent<GocBehaviour>().Dead();
                return true;
            }
            return false;
        }

        public bool IsDeath()
        {
            GocAttribute attribute = GetOwnerGO().GetComponent<GocAttribute>();
            // A character counts as newly dead only while Hp is zero or less and IsAlive still
            // holds.
            if (attribute.Hp <= 0 && attribute.IsAlive)
            {
                return true;
            }
            return false;
        }

        public void ProcessBuffExpire()
        {
            GocStatus ocStatus = GetOwnerGO().GetComponent<GocStatus>();
            ocStatus.ProcessExpireBuff();
        }
    }
}
