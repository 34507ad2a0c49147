
/*
 * Buff ids and four numeric parameters that an effect reads; the attack helpers use Param1 and
 * Param2 as coefficients.
 */
namespace GameLogic
{
    public class EffectParam
    {
        public SecureEnum<BuffID> BuffID;
        public SecureEnum<BuffGroupID> BuffGroupId;
        public SecureFloat Param1;
        public SecureFloat Param2;
        public SecureFloat Param3;
        public SecureFloat Param4;
    }

}
