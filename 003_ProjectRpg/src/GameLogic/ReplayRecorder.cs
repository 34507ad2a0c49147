/*
 * Records a battle for later replay while passing the events on to another
 * IBattleProcessorEventReceiver, sitting between the battle processor and the real receiver. Each
 * recorded callback appends one record to an in-memory stream before forwarding the same
 * arguments, so SetReceiver must be called before any event arrives. A record is a protobuf
 * payload wrapped in a ReplayHeader and written with a Base128 length prefix, the framing
 * ReplayPlayer reads back. Recording stops once the stream passes MAX_STREAM_SIZE or
 * SetIsRecord(false) is called, and GetReplayData hands out the bytes, optionally
 * BZip2-compressed. Initiative phase start and end are neither recorded nor forwarded.
 */
using System;
using System.IO;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.BZip2;
using ProtoBuf;

namespace GameLogic
{
	public class ReplayRecorder : IBattleProcessorEventReceiver
	{
		/// <summary>
		/// Downstream receiver that gets each event after it is recorded.
		/// </summary>
		private IBattleProcessorEventReceiver m_receiver;
		/// <summary>
		/// Append-only record buffer, never rewound, so ToArray in GetReplayData returns every
		/// record written so far.
		/// </summary>
		private Stream m_stream = new MemoryStream();
		private ReplayProtocolSerializer m_Serializer = new ReplayProtocolSerializer();
		/// <summary>
		/// Incremented only for records actually written; the turn and attack-point counters below
		/// are bumped in their callbacks before the size and record checks.
		/// </summary>
		private int ReplayDataCount = 0;
		private int ReplayInitativeCount = 0;
		private int ReplayAttackPointCount = 0;
		private int TurnCount = 0;

		private bool m_isRecord = true;

		public ReplayRecorder()
		{}

		/// <summary>
		/// Compresses the buffer with BZip2 at level 3; the false argument leaves disposal of both
		/// streams to the using blocks.
		/// </summary>
		private void Compress(byte[] data, out byte[] ret)
		{
			using (MemoryStream input = new MemoryStream(data))
			{
				using (MemoryStream output = new MemoryStream())
				{
					BZip2.Compress(input, output, false, 3);

					ret = output.ToArray();
				}
			}
		}

		/// <summary>
		/// リプレイ.baasを必要なデータを抜いて生成（ローカル保存時）
		/// </summary>
		/// <param name="isCompress"></param>
		/// <returns></returns>
		public byte[] GetReplayData(bool isCompress)
		{
			// ストリームのサイズチェック（保存時にしか不要）
			if (CheckStreamMaxSize())
			{
				return null;
			}

			// ToArray copies the whole buffer regardless of Position; an oversized stream has
			// already returned null above, so it is never handed out.
			byte[] data = ((MemoryStream)m_stream).ToArray();

			// 圧縮指定時のみ圧縮する
			if (isCompress)
			{
				byte[] compressed;
				Compress(data, out compressed);
				return compressed;
			}
			else
			{
				return data;
			}
		}

		/// <summary>
		/// リプレイデータを記録することをセット
		/// </summary>
		/// <param name="isRecord"></param>
		public void SetIsRecord(bool isRecord)
		{
			// With recording off, events are still forwarded but not stored, and records missed
			// meanwhile are not recovered.
			m_isRecord = isRecord;
		}

		/// <summary>
		/// イベントレシーバを設定
		/// </summary>
		/// <param name="receiver"></param>
		public void SetReceiver(IBattleProcessorEventReceiver receiver)
		{
			m_receiver = receiver;
		}

		/// <summary>
		/// Serializes obj on its own first, then stores those bytes as header.Data, so ReplayPlayer
		/// can read the header alone and decode the payload by its type.
		/// </summary>
		public void AddReplayData<T>(ReplayDataType type, T obj)
		{
			// ストリームのサイズチェック（保存時にしか不要）
			if (CheckStreamMaxSize())
			{
				return;
			}

			// パフォーマンス取るなら記録しない
			if (m_isRecord == false)
			{
				return;
			}

			MemoryStream memoryStream = new MemoryStream();
			m_Serializer.Serialize(memoryStream, obj);

			ReplayHeader header = new ReplayHeader();

			header.Type = type;
			header.Data = memoryStream.ToArray();

			// The length prefix lets the player find record boundaries in one continuous stream.
			m_Serializer.SerializeWithLengthPrefix(m_stream, header, typeof(ReplayHeader), PrefixStyle.Base128, 0);

			ReplayDataCount++;
		}

		/// <summary>
		/// Variant for events with no arguments; Data stays null, and the player's matching cases
		/// never read it.
		/// </summary>
		public void AddReplayData(ReplayDataType type)
		{
			// ストリームのサイズチェック（保存時にしか不要）
			if (CheckStreamMaxSize())
			{
				return;
			}

			// パフォーマンス取るなら記録しない
			if (m_isRecord == false)
			{
				return;
			}

			ReplayHeader header = new ReplayHeader();
			header.Type = type;
			header.Data = null;

			m_Serializer.SerializeWithLengthPrefix(m_stream, header, typeof(ReplayHeader), PrefixStyle.Base128, 0);

			ReplayDataCount++;
		}

		/// <summary>
		/// The limit is checked before each write, so the stream can grow past it by one record. At
		/// 524,000 bytes a 400-byte record is still written, reaching about 524,400, and every
		/// later record is dropped.
		/// </summary>
		public bool CheckStreamMaxSize()
		{
			return MAX_STREAM_SIZE < m_stream.Length;
		}

		#region IBattleProcessorEventReceiver

		/// <summary>
		/// 512 × 1024 − 8 = 524,280 bytes.
		/// </summary>
		private const int MAX_STREAM_SIZE = 1024 * 512 - 8;

		public void OnBattleStart()
		{
			AddReplayData(ReplayDataType.BattleStart);
			m_receiver.OnBattleStart();
		}

		public void OnBattleClear()
		{
			AddReplayData(ReplayDataType.BattleClear);
			m_receiver.OnBattleClear();
		}

		public void OnBattleFail()
		{
			AddReplayData(ReplayDataType.BattleFail);
			m_receiver.OnBattleFail();
		}

		public void OnBattleGiveUp()
		{
			AddReplayData(ReplayDataType.BattleGiveUp);
			m_receiver.OnBattleGiveUp();
		}

		public void OnBattleDraw()
		{
			AddReplayData(ReplayDataType.BattleDraw);
			m_receiver.OnBattleDraw();
		}

		public void OnStageStart(int stageID, ChrData[] characterList, SummonedCreatureID summonedCreatureID)
		{
			// The record holds the characters converted to their serializable form, while the
			// receiver gets the original array.
			AddReplayData(ReplayDataType.StageStart, new ReplayStageStart()
			{
				StageID = stageID, 
				CharacterList = ChrData.Convert(characterList),
				SummonedCreatureID = (int)summonedCreatureID,
			});

			m_receiver.OnStageStart(stageID, characterList, summonedCreatureID);
		}

		public void OnStageEnd()
		{
			AddReplayData(ReplayDataType.StageEnd);
			m_receiver.OnStageEnd();
		}

		/// <summary>
		/// Forwarded only; enemy skill status is not part of the replay.
		/// </summary>
		public void OnEnemySkillStatus(EnemySkillInfo[] enemySkillInfos)
		{
			m_receiver.OnEnemySkillStatus(enemySkillInfos);
		}

		public void OnTurnStart(int turnOwnerHandle)
		{
			// Counted on every turn start, even when recording is off or the size limit has been
			// passed.
			TurnCount++;

			AddReplayData(
				ReplayDataType.TurnStart, new ReplayTurnStart()
				{
					TurnOwnerHandle = turnOwnerHandle,
				});
			m_receiver.OnTurnStart(turnOwnerHandle);
		}

		public void OnTurnEnd(int turnOwnerHandle)
		{
			AddReplayData(
				ReplayDataType.TurnEnd, new ReplayTurnEnd()
				{
					TurnOwnerHandle = turnOwnerHandle,
				});
			m_receiver.OnTurnEnd(turnOwnerHandle);
		}

		public void OnTurnReadyStart(int turnOwnerHandle, SkillStatus[] skillStatusList, SkillID[] passiveSkillIds)
		{
			AddReplayData(
				ReplayDataType.TurnReadyStart, new ReplayTurnReadyStart()
				{
					TurnOwnerHandle = turnOwnerHandle,
					SkillStatusList = SkillStatus.Convert(skillStatusList),
					PassiveSkillIds = SkillStatus.Convert(passiveSkillIds),
				});
			m_receiver.OnTurnReadyStart(turnOwnerHandle, skillStatusList, passiveSkillIds);
		}

		public void OnTurnReadyEnd()
		{
			AddReplayData(ReplayDataType.TurnReadyEnd);
			m_receiver.OnTurnReadyEnd();
		}

		// プレターン開始
		public void OnPreTurnStart()
		{
			AddReplayData(ReplayDataType.PreTurnStart);
			m_receiver.OnPreTurnStart();
		}

		// プレターン終了
		public void OnPreTurnEnd()
		{
			// StageStart, PreTurnEnd, PostTurnEnd, ProcessTurnEnd and ProcessSummonEnd records are
			// where ReplayPlayer pauses for the presentation side, so their order matters on
			// playback.
			AddReplayData(ReplayDataType.PreTurnEnd);
			m_receiver.OnPreTurnEnd();
		}

		// ポストターン開始
		public void OnPostTurnStart()
		{
			AddReplayData(ReplayDataType.PostTurnStart);
			m_receiver.OnPostTurnStart();
		}

		// ポストターン終了
		public void OnPostTurnEnd()
		{
			AddReplayData(ReplayDataType.PostTurnEnd);
			m_receiver.OnPostTurnEnd();
		}

		// ターン進行処理開始
		public void OnProcessTurnStart()
		{
			AddReplayData(ReplayDataType.ProcessTurnStart);
			m_receiver.OnProcessTurnStart();
		}

		// ターン進行処理終了
		public void OnProcessTurnEnd()
		{
			AddReplayData(ReplayDataType.ProcessTurnEnd);
			m_receiver.OnProcessTurnEnd();
		}

		// イニシアチブ型消費フェイズ開始
		public void OnInitiativePhaseStart()
		{
			// 記録しない
		}

		// イニシアチブ型消費フェイズ終了
		public void OnInitiativePhaseEnd()
		{
			// 記録しない
		}

		public void OnProcessTurnStep(int actorHandle, int index)
		{
			AddReplayData(
				ReplayDataType.ProcessTurnStep, new ReplayProcessTurnStep()
				{
					ActorHandle = actorHandle,
					Index = index,
				});
			m_receiver.OnProcessTurnStep(actorHandle, index);
		}

		public void OnAddBuff(
			int creatorHandle, int targetHandle, BuffID buffID, int buffLevel, int duration, int buffHandle)
		{
			AddReplayData(
				ReplayDataType.AddBuff, new ReplayAddBuff()
				{
					CreatorHandle = creatorHandle,
					TargetHandle = targetHandle,
					BuffID = (int)buffID,
					BuffLevel = buffLevel,
					Duration = duration,
					BuffHandle = buffHandle,
				});
			m_receiver.OnAddBuff(creatorHandle, targetHandle, buffID, buffLevel, duration, buffHandle);
		}

		public void OnAddPermanentBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffHandle)
		{
			AddReplayData(
				ReplayDataType.AddPermanentBuff, new ReplayAddPermanentBuff()
				{
					CreatorHandle = creatorHandle,
					TargetHandle = targetHandle,
					BuffID = (int)buffID,
					BuffHandle = buffHandle,
				});
			m_receiver.OnAddPermanentBuff(creatorHandle, targetHandle, buffID, buffHandle);
		}

		public void OnRemoveBuff(int ownerHandle, int buffHandle)
		{
			AddReplayData(
				ReplayDataType.RemoveBuff, new ReplayRemoveBuff()
				{
					OwnerHandle = ownerHandle,
					BuffHandle = buffHandle,
				});
			m_receiver.OnRemoveBuff(ownerHandle, buffHandle);
		}

		public void OnRemoveAllBuff(int ownerHandle)
		{
			AddReplayData(
				ReplayDataType.RemoveAllBuff, new ReplayRemoveAllBuff()
				{
					OwnerHandle = ownerHandle,
				});
			m_receiver.OnRemoveAllBuff(ownerHandle);
		}

		public void OnRemovePermanentBuff(int creatorHandle, int targetHandle, BuffID buffID, int buffHandle)
		{
			AddReplayData(
				ReplayDataType.RemovePermanentBuff, new ReplayRemovePermanentBuff()
				{
					CreatorHandle = creatorHandle,
					TargetHandle = targetHandle,
					BuffID = (int)buffID,
					BuffHandle = buffHandle,
				});
			m_receiver.OnRemovePermanentBuff(creatorHandle, targetHandle, buffID, buffHandle);
		}

		public void OnUpdateBuffInfo(int ownerHandle, int buffHandle, int remainDuration)
		{
			AddReplayData(
				ReplayDataType.UpdateBuffInfo, new ReplayUpdateBuffInfo()
				{
					OwnerHandle = ownerHandle,
					BuffHandle = buffHandle,
					RemainDuration = remainDuration,
				});
			m_receiver.OnUpdateBuffInfo(ownerHandle, buffHandle, remainDuration);
		}

		public void OnUseSkill(
			int attackerHandle, int targetHandle, int slotIndex, SkillCameraType skillCameraType, int skillStep)
		{
			// The camera type is forwarded live but not stored; ReplayPlayer passes
			// SkillCameraType.None on playback.
			AddReplayData(
				ReplayDataType.UseSkill, new ReplayUseSkill()
				{
					AttackerHandle = attackerHandle,
					TargetHandle = targetHandle,
					SlotIndex = slotIndex,
					SkillStep = skillStep,
				});

			m_receiver.OnUseSkill(attackerHandle, targetHandle, slotIndex, skillCameraType, skillStep);
		}

		public void OnDamage(int attackerHandle, int targetHandle, int damage, bool isCritical, bool isIgnoreAnimation)
		{
			AddReplayData(
				ReplayDataType.Damage, new ReplayDamage()
				{
					AttackerHandle = attackerHandle,
					TargetHandle = targetHandle,
					Damage = damage,
					IsCritical = isCritical,
					IsIgnoreAnimation = isIgnoreAnimation,
				});

			m_receiver.OnDamage(attackerHandle, targetHandle, damage, isCritical, isIgnoreAnimation);
		}

		public void OnRecovery(int targetHandle, int amount, bool isVamp)
		{
			AddReplayData(
				ReplayDataType.Recovery, new ReplayRecovery()
				{
					TargetHandle = targetHandle,
					Amount = amount,
				});
			m_receiver.OnRecovery(targetHandle, amount, isVamp);
		}

		public void OnRevive(int targetHandle, int recoveryAmount)
		{
			AddReplayData(
				ReplayDataType.Revive, new ReplayRevive()
				{
					TargetHandle = targetHandle
				,	RecoveryAmount = recoveryAmount
				});

			m_receiver.OnRevive(targetHandle, recoveryAmount);
		}

		public void OnEvent(int targetHandle, BattleProcessorEvent ev, int param)
		{
			AddReplayData(
				ReplayDataType.Event, new ReplayEvent()
				{
					TargetHandle = targetHandle,
					Ev = (int)ev,
					Param = param,
				});

			m_receiver.OnEvent(targetHandle, ev, param);
		}

		public void OnDefeat(int defeatedCharacterHandle)
		{
			AddReplayData(
				ReplayDataType.Defeat, new ReplayDefeat()
				{
					DefeatedCharacterHandle = defeatedCharacterHandle
				});
			m_receiver.OnDefeat(defeatedCharacterHandle);
		}

		public void OnStun(int handle, bool isStun)
		{
			AddReplayData(
				ReplayDataType.Stun, new ReplayStun()
				{
					Handle = handle,
					IsStun = isStun,
				});

			m_receiver.OnStun(handle, isStun);
		}

		public void OnSleep(int handle, bool isSleep)
		{
			AddReplayData(
				ReplayDataType.Sleep, new ReplaySleep()
				{
					Handle = handle,
					IsSleep = isSleep,
				});
			m_receiver.OnSleep(handle, isSleep);
		}

		public void OnFreeze(int handle, bool isFreeze)
		{
			AddReplayData(
				ReplayDataType.Freeze, new ReplayFreeze()
				{
					Handle = handle,
					IsFreeze = isFreeze,
				});
			m_receiver.OnFreeze(handle, isFreeze);
		}

		public void OnModifiedIntStat(int characterHandle, CharacterStatType type, int value)
		{
			// Counts attack-point changes before the record checks, so changes whose records are
			// dropped are still counted.
			if (type == CharacterStatType.AttackPoint)
			{
				ReplayAttackPointCount++;
			}

			AddReplayData(
				ReplayDataType.ModifiedIntStat, new ReplayModifiedIntStat()
				{
					CharacterHandle = characterHandle,
					Type = (int)type,
					Value = value
				});

			m_receiver.OnModifiedIntStat(characterHandle, type, value);
		}

		/// <summary>
		/// Forwarded only; ReplayPlayer never issues this callback on playback.
		/// </summary>
		public void OnUpdateInitiativeAttackPoint(int characterHandle, int value)
		{
			// 記録しない
			m_receiver.OnUpdateInitiativeAttackPoint(characterHandle, value);
		}

		public void OnModifiedIntGameInfo(GameInfoType type, int value)
		{
			// The enum is stored as an int, matching the cast back in ReplayPlayer.
			AddReplayData(
				ReplayDataType.ModifiedIntGameInfo, new ReplayModifiedIntGameInfo()
				{
					Type = (int)type,
					Value = value,
				});

			m_receiver.OnModifiedIntGameInfo(type, value);
		}

		public void OnReadySummon(bool isReadySummon)
		{
			AddReplayData(
				ReplayDataType.ReadySummon, new ReplayReadySummon()
				{
					IsReadySummon = isReadySummon,
				});

			m_receiver.OnReadySummon(isReadySummon);
		}

		public void OnRequestSummon(bool isRequestSummon)
		{
			AddReplayData(
				ReplayDataType.RequestSummon, new ReplayRequestSummon()
				{
					IsRequestSummon = isRequestSummon,
				});

			m_receiver.OnRequestSummon(isRequestSummon);
		}

		public void OnProcessSummonStart()
		{
			AddReplayData(ReplayDataType.ProcessSummonStart);
			m_receiver.OnProcessSummonStart();
		}

		public void OnProcessSummonEnd()
		{
			AddReplayData(ReplayDataType.ProcessSummonEnd);
			m_receiver.OnProcessSummonEnd();
		}

		//戦闘復帰実行
		public void OnBattleRevive()
		{
			AddReplayData(ReplayDataType.BattleRevive);
			m_receiver.OnBattleRevive();
		}

		//再挑戦可能になった
		public void OnArenaCanDraw()
		{
			AddReplayData(ReplayDataType.ArenaCanDraw);
			m_receiver.OnArenaCanDraw();
		}

		//バフ実行（主にDoT）
		public void OnBuffExecute(int handle, BuffID buffID)
		{
			// The handle is stored under CharacterHandle, the field ReplayPlayer reads back for
			// OnBuffExecute.
			AddReplayData(
				ReplayDataType.BuffExecute, new ReplayBuffExecute()
				{
					CharacterHandle = handle,
					BuffID = (int)buffID,
				});

			m_receiver.OnBuffExecute(handle, buffID);
		}
		#endregion // IBattleProcessorEventReceiver
	}
}
