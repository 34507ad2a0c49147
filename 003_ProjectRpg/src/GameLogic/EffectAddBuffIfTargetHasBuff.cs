/*
 * Applies a configured buff to the target only when the target already holds at least one buff
 * from a configured buff group. Chance, effect ID and turn count come from the raw parameters,
 * each truncated to int.
 */
namespace GameLogic
{
    public class EffectAddBuffIfTargetHasBuff : Effect
    {
        public EffectAddBuffIfTargetHasBuff()
        {

        }

        public override void ActiveEffect(DAGameObject owner, DAGameObject actor, DAGameObject target, Attr attr, EffectReason effectReason, AdditionalSkillEffectData data)
        {
            int turn = (int)m_param.Param3;
            int effectID = (int)m_param.Param2;

            int chance = (int)m_param.Param1;

            SecureEnum<BuffGroupID> buffGroupID = m_param.BuffGroupId;
            SecureEnum<BuffID> buffID = m_param.BuffID;

            // With no buff list for the group, the effect does nothing.
            var buffList = EffectUtil.GetBuffsInGroup((BuffGroupID)buffGroupID);
            if (buffList == null)
                return;

            GocStatus goStatus = target.GetComponent<GocStatus>();
            for (int i = 0; i < buffList.Length; i++)
            {
                if (goStatus.IsHasBuff(buffList[i]))
                {
                    BuffData buffData = Singleton<GameData>.Instance.GetBuffData((BuffID)buffID);
                    // A missing buff definition ends the effect without adding anything.
                    if (buffData == null)
                        return;

                    EffectUtil.ProcessAddBuffEffect(owner, target, buffData, chance, turn, effectID, attr.Accuracy, 0, data, true, effectReason);
                    // Stopping at the first held group buff means the new buff is added at most
                    // once, even if the target holds several buffs from the group.
                    break;
                }
            }
        }
    }
}
