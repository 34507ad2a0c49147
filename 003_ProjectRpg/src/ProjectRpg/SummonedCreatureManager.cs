/*
 * Keeps the player's creatures in a dictionary keyed by ID and owns the single
 * SummonedCreatureEvolution used for feeding. Initialize rebuilds the dictionary from the server
 * list and reinitializes the evolution state; a creature rewarded on leaving a dungeon is added by
 * ID. An evolution response first updates honor points and the creature's level and exp here, then
 * is forwarded to the evolution object, so its listeners see the new values. The response handlers
 * are attached in OnEnable and detached in OnDisable.
 */
using System.Collections.Generic;
using Protocol;

namespace ProjectRpg
{
    public class SummonedCreatureManager : Singleton<SummonedCreatureManager>
    {
        private readonly Dictionary<SummonedCreatureID, SummonedCreatureInfo> m_summonedCreatureInfoDictionary = new Dictionary<SummonedCreatureID, SummonedCreatureInfo>();

        private readonly SummonedCreatureEvolution m_evolutionController = new SummonedCreatureEvolution();

        public SummonedCreatureEvolution EvolutionController
        {
            get
            {
                return m_evolutionController;
            }
        }

        public bool HaveSmon
        {
            get
            {
                return m_summonedCreatureInfoDictionary.Count > 0;
            }
        }

        public void Initialize(IEnumerable<PkSummonedCreatureInfo> summonedCreatureInfos)
        {
            // Clear touches only the dictionary; the evolution object is reset by its own
            // Initialize below, which reloads feed data and zeroes the counts.
            Clear();

            if (summonedCreatureInfos != null)
            {
                AddSummonedCreatures(summonedCreatureInfos);
            }

            EvolutionController.Initialize();
        }

        public void Clear()
        {
            m_summonedCreatureInfoDictionary.Clear();
        }

        public void AddSummonedCreature(PkSummonedCreatureInfo info)
        {
            if (info == null)
            {
                return;
            }

            var summonedCreatureID = (SummonedCreatureID)info.SummonedCreatureId;
            // A duplicate ID is logged and skipped, keeping the first entry.
            if (m_summonedCreatureInfoDictionary.ContainsKey(summonedCreatureID))
            {
                DalnoTix.LogError("failed add summoned creature : already exist : id(" + info.SummonedCreatureId + ")", true);
                return;
            }

            m_summonedCreatureInfoDictionary.Add(summonedCreatureID, new SummonedCreatureInfo(info));
        }

        public void AddSummonedCreature(SummonedCreatureID summonedCreatureID)
        {
            if (m_summonedCreatureInfoDictionary.ContainsKey(summonedCreatureID))
            {
                DalnoTix.LogError("failed add summoned creature : already exist : id(" + summonedCreatureID + ")", true);
                return;
            }

            m_summonedCreatureInfoDictionary.Add(summonedCreatureID, new SummonedCreatureInfo(summonedCreatureID));
        }

        public IEnumerable<SummonedCreatureInfo> GetSummonedCreatureInfos()
        {
            // Returns the live value collection, so it reflects later additions and must not be
            // enumerated while creatures are being added.
            return m_summonedCreatureInfoDictionary.Values;
        }

        public SummonedCreatureInfo GetSummonedCreatureInfo(SummonedCreatureID smonID)
        {
            SummonedCreatureInfo smonInfo;
            // TryGetValue leaves null for an unknown ID, and callers receive that null.
            m_summonedCreatureInfoDictionary.TryGetValue(smonID, out smonInfo);
            return smonInfo;
        }

        public void ReqEvolutionSummonedCreature()
        {
            EvolutionController.ReqEvolution();
        }

        private void AddSummonedCreatures(IEnumerable<PkSummonedCreatureInfo> summonedCreatureInfos)
        {
            foreach (PkSummonedCreatureInfo smonInfo in summonedCreatureInfos)
            {
                AddSummonedCreature(smonInfo);
            }
        }

        private void OnHandleResEvolutionSummonedCreature(PkResEvolutionSummonedCreature pkResEvolutionSummonedCreature)
        {
            // Honor points and stats are applied only when the result check passes, but the
            // evolution object is notified for every result so its waiting flag is cleared.
            if (NetEventErrorHandler.CheckPacketResult(pkResEvolutionSummonedCreature.Result, typeof(PkResEvolutionSummonedCreature).ToString()))
            {
                PlayerInfo.Instance.SetHonorPoint(pkResEvolutionSummonedCreature.HonorPoint);

                var info = GetSummonedCreatureInfo((SummonedCreatureID)pkResEvolutionSummonedCreature.SummonedCreatureId);
                // A response for an ID missing here still applies the honor point update.
                if (info != null)
                {
                    info.SetCreatureInfo(pkResEvolutionSummonedCreature.EvolutionLv, pkResEvolutionSummonedCreature.Exp);
                }
            }

            EvolutionController.OnHandleResEvolutionSummonedCreature(pkResEvolutionSummonedCreature);
        }

        /// <summary>A creature that a dungeon's clear rewards (the server sends it only when new) joins the held ones.</summary>
        private void OnHandleResLeaveDungeon(PkResLeaveDungeon pkResLeaveDungeon)
        {
            // A zero ID means no creature was rewarded.
            if (pkResLeaveDungeon.Result == PacketResultCode.Success && pkResLeaveDungeon.RewardSummonedCreatureId != 0)
            {
                AddSummonedCreature((SummonedCreatureID)pkResLeaveDungeon.RewardSummonedCreatureId);
            }
        }

        private void OnEnable()
        {
            GameRequest.Instance.OnResEvolutionSummonedCreature += OnHandleResEvolutionSummonedCreature;
            GameRequest.Instance.OnResLeaveDungeon += OnHandleResLeaveDungeon;
        }

        private void OnDisable()
        {
            // While the application quits, the handlers are not detached, so GameRequest.Instance
            // is not accessed then.
            if(!GameRequest.IsApplicationIsQuitting)
            {
                GameRequest.Instance.OnResEvolutionSummonedCreature -= OnHandleResEvolutionSummonedCreature;
                GameRequest.Instance.OnResLeaveDungeon -= OnHandleResLeaveDungeon;
            }
        }
    }
}
