/*
 * Spawns floating battle labels for damage, recovery, revive, battle events, buffs and skill
 * casts, pacing each kind through its own timed queue. Each Add method only enqueues a closure.
 * Update runs at most one closure per queue per frame, and only once that queue's interval has
 * passed, so a burst of labels appears staggered rather than stacked. Most closures load and play
 * a BattleLabelDummy at the world start position, then load the label on the HUD layer, link the
 * dummy to it and play it at this container's position. Initialize must run to set the intervals,
 * and closing the UI drops anything still queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
	public class BattleLabelContainerUI : BaseUI
	{
		[SerializeField]
		private GameObject m_battleLabelDummyPrefab;
		[SerializeField]
		private GameObject m_damageLabelPrefab;
		[SerializeField]
		private GameObject m_recoveryLabelPrefab;
		[SerializeField]
		private GameObject m_battleEventLabelPrefab;
		[SerializeField]
		private GameObject m_buffEffectLabelPrefab;
		[SerializeField]
		private GameObject m_skillCastingLabelPrefab;

		private Camera m_targetCamera;
		/// <summary>
		/// There is one queue per label kind, so a flood of damage numbers does not delay event or
		/// buff labels; revive labels share the recovery queue.
		/// </summary>
		private readonly BattleLabelPlayQueue m_damageLabelQueue = new BattleLabelPlayQueue();
		private readonly BattleLabelPlayQueue m_recoveryLabelQueue = new BattleLabelPlayQueue();
		private readonly BattleLabelPlayQueue m_battleEventLabelQueue = new BattleLabelPlayQueue();
		private readonly BattleLabelPlayQueue m_buffLabelQueue = new BattleLabelPlayQueue();
		private readonly BattleLabelPlayQueue m_skillCastingLabelQueue = new BattleLabelPlayQueue();

		public override void Initialize()
		{
			base.Initialize();

			// Intervals in seconds between successive labels of one kind: damage every 0.1,
			// recovery and revive every 0.2, the rest every 0.3.
			m_damageLabelQueue.Setup(0.1f);
			m_recoveryLabelQueue.Setup(0.2f);
			m_battleEventLabelQueue.Setup(0.3f);
			m_buffLabelQueue.Setup(0.3f);
			m_skillCastingLabelQueue.Setup(0.3f);
		}

		public void SetCamera(Camera targetCamera)
		{
			m_targetCamera = targetCamera;
		}

		public void AddDamageLabel(int damage, Vector3 startpos)
		{
			// The closure captures damage and startpos as they are at enqueue time, even if the
			// label plays several frames later.
			m_damageLabelQueue.EnqueueAction(() =>
				{
					// BattleLabelDummy
					GameObject battleLabelDummyGO = Singleton<ResourceManager>.Instance.LoadEtc("BattleLabelDummy", true, null, true);
					if (battleLabelDummyGO != null && battleLabelDummyGO.GetComponent<BattleLabelDummy>())
					{
						battleLabelDummyGO.GetComponent<BattleLabelDummy>().Play(startpos, BattleLabelDummy.BattleLabelEnum.Damage);
					}

					BattleLabelUI battleLabel = LoadBattleLabel<BattleLabelUI>(m_damageLabelPrefab);
					if (battleLabel != null)
					{
						battleLabel.SetBattleLabelDummy(battleLabelDummyGO);
						// The label starts at the container's position; the world start position
						// goes only to the dummy, which is linked to the label just before.
						battleLabel.Play(string.Format("{0}", damage), transform.position);
					}
				});
		}

		public void AddRecoveryLabel(int amount, bool isVamp, Vector3 startpos)
		{
			m_recoveryLabelQueue.EnqueueAction(() =>
				{
					// BattleLabelDummy
					GameObject battleLabelDummyGO = Singleton<ResourceManager>.Instance.LoadEtc("BattleLabelDummy", true, null, true);
					if (battleLabelDummyGO != null && battleLabelDummyGO.GetComponent<BattleLabelDummy>())
					{
						battleLabelDummyGO.GetComponent<BattleLabelDummy>().Play(startpos, BattleLabelDummy.BattleLabelEnum.Recovery);
					}

					BattleLabelUI battleLabel = LoadBattleLabel<BattleLabelUI>(m_recoveryLabelPrefab);
					if (battleLabel != null)
					{
						battleLabel.SetBattleLabelDummy(battleLabelDummyGO);
						// Drained recovery gets the localized drain-HP caption as its second text;
						// plain recovery passes an empty caption.
						string vampText = isVamp == true ? Singleton<GameData>.Instance.GetString(StringID.BattleEventDrainHP) : string.Empty;
						battleLabel.Play(string.Format("{0}", amount), vampText, transform.position);
					}
				});
		}

		public void AddReviveLabel(Vector3 startpos)
		{
			// Revive shares the recovery queue, so revives and heals are spaced 0.2 seconds apart
			// as one stream.
			m_recoveryLabelQueue.EnqueueAction(() =>
			{
				// BattleLabelDummy
				GameObject battleLabelDummyGO = Singleton<ResourceManager>.Instance.LoadEtc("BattleLabelDummy", true, null, true);
				if (battleLabelDummyGO != null && battleLabelDummyGO.GetComponent<BattleLabelDummy>())
				{
					// Uses the Recovery dummy kind, while the label itself comes from the battle
					// event prefab.
					battleLabelDummyGO.GetComponent<BattleLabelDummy>().Play(startpos, BattleLabelDummy.BattleLabelEnum.Recovery);
				}

				BattleEventLabelUI battleLabel = LoadBattleLabel<BattleEventLabelUI>(m_battleEventLabelPrefab);
				if (battleLabel != null)
				{
					battleLabel.SetBattleLabelDummy(battleLabelDummyGO);
					battleLabel.PlayRevive(transform.position);
				}
			});
		}

		public void AddBattleEventLabel(GameLogic.BattleProcessorEvent ev, Vector3 startpos)
		{
			m_battleEventLabelQueue.EnqueueAction(() =>
				{
					string text = Singleton<GameData>.Instance.GetBattleProcessorEventText(ev);
					// Events with no text are dropped before any dummy or label is loaded, but the
					// dequeue still counts, so the next event label waits the full interval.
					if (string.IsNullOrEmpty(text))
					{
						return;
					}

					// BattleLabelDummy
					GameObject battleLabelDummyGO = Singleton<ResourceManager>.Instance.LoadEtc("BattleLabelDummy", true, null, true);
					if (battleLabelDummyGO != null && battleLabelDummyGO.GetComponent<BattleLabelDummy>())
					{
						// Miss, Critical and FatalBlow get their own dummy kinds; every other
						// event uses the generic BattleEvent kind.
						BattleLabelDummy.BattleLabelEnum code = BattleLabelDummy.BattleLabelEnum.BattleEvent;
						switch (ev)
						{
						case GameLogic.BattleProcessorEvent.Miss: code = BattleLabelDummy.BattleLabelEnum.BattleEventMiss; break;
						case GameLogic.BattleProcessorEvent.Critical: code = BattleLabelDummy.BattleLabelEnum.BattleEventCritical; break;
						case GameLogic.BattleProcessorEvent.FatalBlow: code = BattleLabelDummy.BattleLabelEnum.BattleEventFatalBlow; break;
						}
						battleLabelDummyGO.GetComponent<BattleLabelDummy>().Play(startpos, code);
					}

					BattleEventLabelUI battleLabel = LoadBattleLabel<BattleEventLabelUI>(m_battleEventLabelPrefab);
					if (battleLabel != null)
					{
						battleLabel.SetBattleLabelDummy(battleLabelDummyGO);
						battleLabel.Play(text, transform.position, ev);
					}
				});
		}

		public void AddBuffLabel(BuffID buffId, Vector3 startpos)
		{
			m_buffLabelQueue.EnqueueAction(() =>
				{
					// BattleLabelDummy
					GameObject battleLabelDummyGO = Singleton<ResourceManager>.Instance.LoadEtc("BattleLabelDummy", true, null, true);
					if (battleLabelDummyGO != null && battleLabelDummyGO.GetComponent<BattleLabelDummy>())
					{
						battleLabelDummyGO.GetComponent<BattleLabelDummy>().Play(startpos, BattleLabelDummy.BattleLabelEnum.BuffEffect);
					}

					// BuffData
					BuffData buffData = Singleton<GameData>.Instance.GetBuffData(buffId);
					if (buffData == null)
					{
						return;
					}

					// BuffEffectLabelを使う
					string effectText = Singleton<GameData>.Instance.GetBuffEffectLabel(buffId);
					if (string.IsNullOrEmpty(effectText))
					{
						return;
					}

					BuffEffectLabelUI buffEffectLabel = LoadBattleLabel<BuffEffectLabelUI>(m_buffEffectLabelPrefab);
					if (buffEffectLabel != null)
					{
						buffEffectLabel.SetBattleLabelDummy(battleLabelDummyGO);
						// From the buff data only the IsDebuff flag is passed on to the label.
						buffEffectLabel.Play(effectText, transform.position, buffData.IsDebuff);
					}
				});
		}

		public void AddSkillCastingLabel(SkillID skillId, ElementalType elementalType, Transform parent)
		{
			// Skill cast labels load no dummy; the label is attached under the given parent
			// instead.
			m_skillCastingLabelQueue.EnqueueAction(() =>
				{
					SkillResourceData skillData = Singleton<GameData>.Instance.GetSkillResourceData(skillId);
					if (skillData == null)
					{
						return;
					}

					string skillName = Singleton<GameData>.Instance.GetSkillName(skillData);
					if (string.IsNullOrEmpty(skillName))
					{
						return;
					}

					// The icon is chosen from both the skill data and the elemental type passed
					// in.
					Texture2D iconTexture = Singleton<GameData>.Instance.GetSkillIcon(skillData, elementalType);

					BattleIconLabelUI skillCastLabel = LoadBattleAttachedLabel<BattleIconLabelUI>(m_skillCastingLabelPrefab, parent);
					if (skillCastLabel != null)
					{
						skillCastLabel.Play(iconTexture, skillName, transform.position);
					}
				});
		}

		protected override void OnWillBeClosed()
		{
			base.OnWillBeClosed();

			// Pending closures are thrown away, so labels enqueued before closing never appear;
			// the interval timestamps are not reset here.
			m_damageLabelQueue.Clear();
			m_recoveryLabelQueue.Clear();
			m_battleEventLabelQueue.Clear();
			m_buffLabelQueue.Clear();
			m_skillCastingLabelQueue.Clear();
		}

		/// <summary>
		/// Reparents with worldPositionStays true, so the label keeps its world position and then
		/// moves with the parent; the caller's prefab must yield a label.
		/// </summary>
		private T LoadBattleAttachedLabel<T>(GameObject prefab, Transform parent) where T : BattleLabelUI
		{
			T label = LoadBattleLabel<T>(prefab);
			label.transform.SetParent(parent, true);

			return label;
		}

		private T LoadBattleLabel<T>(GameObject prefab) where T : BattleLabelUI
		{
			T label = UIManager.Instance.LoadUIOnHudLayer<T>(prefab);

			return label;
		}

		/// <summary>
		/// Each queue ticks on its own, so one damage, one recovery, one event, one buff and one
		/// skill label can all start in the same frame.
		/// </summary>
		private void Update()
		{
			m_damageLabelQueue.Update();
			m_recoveryLabelQueue.Update();
			m_battleEventLabelQueue.Update();
			m_buffLabelQueue.Update();
			m_skillCastingLabelQueue.Update();
		}

		// 出現するエフェクトをこちらで調整
		public class BattleLabelPlayQueue
		{
			private float m_intervalTime;
			/// <summary>
			/// Time.time of the last dequeue; Setup sets it to 0, so the first label plays as soon
			/// as Time.time reaches the interval.
			/// </summary>
			private float m_latestExecutionTime;
			private readonly Queue<Action> m_battleLabelQueue = new Queue<Action>();

			public void Setup(float intervalTime)
			{
				m_intervalTime = intervalTime;
				m_latestExecutionTime = 0f;
				Clear();
			}

			public void Clear()
			{
				m_battleLabelQueue.Clear();
			}

			public void EnqueueAction(Action onAction)
			{
				m_battleLabelQueue.Enqueue(onAction);
			}

			public void Update()
			{
				if (m_battleLabelQueue.Count == 0)
				{
					return;
				}

				// Example with interval 0.1 and the last run at 4.0: three actions enqueued at
				// Time.time 5.0 run at 5.0, then on the first frame at or after 5.1, then at least
				// 0.1 seconds after that, one per frame.
				if (Time.time - m_latestExecutionTime >= m_intervalTime)
				{
					Action labelAction = m_battleLabelQueue.Dequeue();
					if (labelAction != null)
					{
						labelAction();
					}

					// Stamped even when the action was null or returned early, so every dequeue
					// costs one full interval.
					m_latestExecutionTime = Time.time;
				}
			}
		}
	}
}
