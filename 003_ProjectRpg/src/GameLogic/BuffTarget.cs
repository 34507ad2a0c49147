/*
 * Decides which battle objects a buff affects relative to its owner. Each BuffTarget subclass
 * answers IsRelatedBuff for one owner and target pair, and Buff.IsRelatedBuff calls it with the
 * buff's owner.
 */
using System;
using UnityEngine;

namespace GameLogic
{
    [Serializable]
    abstract public class BuffTarget
    {
        [SerializeField]
        protected BuffTargetParam m_targetParam;

        abstract public bool IsRelatedBuff(DAGameObject owner, DAGameObject target);

        public void SetTargetParam(BuffTargetParam targetParam)
        {
            m_targetParam = targetParam;
        }
    }

    public class BuffTargetParam
    {
        public SecureEnum<ElementalType> ElementalType;
        public SecureFloat Param1;
        public SecureFloat Param2;
        public SecureFloat Param3;
    }

    public class BuffTargetNone : BuffTarget
    {
        public override bool IsRelatedBuff(DAGameObject owner, DAGameObject target)
        {
            // Self only: the match is by handle, so the owner relates to itself and to nothing
            // else.
            return owner.GetHandle() == target.GetHandle();
        }
    }

    public class BuffTargetAll : BuffTarget
    {
        public override bool IsRelatedBuff(DAGameObject owner, DAGameObject target)
        {
            return true;
        }
    }

    public class BuffTargetAllyAll : BuffTarget
    {
        public override bool IsRelatedBuff(DAGameObject owner, DAGameObject target)
        {
            // Requires a GocTeamAttribute on the owner, and the ally test is left to that
            // component.
            return owner.GetComponent<GocTeamAttribute>().IsAlly(target);
        }
    }

    public class BuffTargetEnemyAll : BuffTarget
    {
        public override bool IsRelatedBuff(DAGameObject owner, DAGameObject target)
        {
            // Exact complement of BuffTargetAllyAll for the same owner and target.
            return !owner.GetComponent<GocTeamAttribute>().IsAlly(target);
        }
    }

    public class BuffTargetAllyAllExceptMe : BuffTarget
    {
        public override bool IsRelatedBuff(DAGameObject owner, DAGameObject target)
        {
            // The owner is excluded by handle before the ally test, so it never qualifies.
            if (owner.GetHandle() == target.GetHandle())
            {
                return false;
            }
            return owner.GetComponent<GocTeamAttribute>().IsAlly(target);
        }
    }

    public class BuffTargetBossAll : BuffTarget
    {
        public override bool IsRelatedBuff(DAGameObject owner, DAGameObject target)
        {
            // Only allies of the owner qualify, and among them only those whose GocAttribute marks
            // them as a boss.
            if (!owner.GetComponent<GocTeamAttribute>().IsAlly(target))
            {
                return false;
            }
            return target.GetComponent<GocAttribute>().IsBoss;
        }
    }

}
