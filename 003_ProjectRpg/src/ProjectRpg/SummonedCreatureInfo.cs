/*
 * Holds one player creature's ID, exp and evolution level, each stored in a SecureInteger created
 * with its own SecureID and reached only through these properties. It is built either from a
 * server packet or from an ID alone, with exp and level zero. In both cases it looks up its
 * SummonedCreatureData once at construction. After that, SetCreatureInfo is the only public way to
 * change the level and exp.
 */
using Protocol;

namespace ProjectRpg
{
    public class SummonedCreatureInfo
    {
        private readonly SecureInteger m_secureSummonedCreatureID = new SecureInteger(SecureID.SummonedCreatureID);
        private readonly SecureInteger m_secureExp = new SecureInteger(SecureID.SummonedCreatureInfoExp);
        private readonly SecureInteger m_secureEvolutionLevel = new SecureInteger(SecureID.SummonedCreatureInfoEvolutionLevel);

        public SummonedCreatureInfo(PkSummonedCreatureInfo pkSummonedCreatureInfo)
        {
            SummonedCreatureID = (SummonedCreatureID)pkSummonedCreatureInfo.SummonedCreatureId;
            Exp = pkSummonedCreatureInfo.Exp;
            EvolutionLevel = pkSummonedCreatureInfo.EvolutionLv;

            // The data is fetched once here; later changes to level or exp do not refresh it.
            SummonedCreatureData = GameData.Instance.GetSummonedCreatureData(SummonedCreatureID);
        }

        public SummonedCreatureInfo(SummonedCreatureID summonedCreatureID)
        {
            SummonedCreatureID = summonedCreatureID;
            Exp = 0;
            EvolutionLevel = 0;

            SummonedCreatureData = GameData.Instance.GetSummonedCreatureData(SummonedCreatureID);
        }

        public SummonedCreatureID SummonedCreatureID
        {
            get
            {
                return (SummonedCreatureID)m_secureSummonedCreatureID.GetValue();
            }
            private set
            {
                m_secureSummonedCreatureID.SetValue((int)value);
            }
        }

        public int Exp
        {
            get
            {
                return m_secureExp.GetValue();
            }
            private set
            {
                m_secureExp.SetValue(value);
            }
        }

        public int EvolutionLevel
        {
            get
            {
                return m_secureEvolutionLevel.GetValue();
            }
            private set
            {
                m_secureEvolutionLevel.SetValue(value);
            }
        }

        public SummonedCreatureData SummonedCreatureData
        {
            get;
            private set;
        }

        /// <summary>
        /// Called by SummonedCreatureManager with the values from an evolution response.
        /// </summary>
        public void SetCreatureInfo(int evolutionLv, int exp)
        {
            EvolutionLevel = evolutionLv;
            Exp = exp;
        }
    }
}
