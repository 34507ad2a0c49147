/*
 * Plays back a recorded battle by reading length-prefixed ReplayHeader records, optionally
 * BZip2-compressed, from an in-memory stream and turning each into the matching call on an
 * IBattleProcessorEventReceiver. Initialize must run before Update, which calls Dispatch whenever
 * playback is not paused. Dispatch replays records back to back until it meets a pausing record
 * (StageStart, PreTurnEnd, PostTurnEnd, ProcessTurnEnd, ProcessSummonEnd), then sets m_isWait and
 * a waiting State and returns. The matching Notify...Finished call clears the pause so the next
 * Update resumes. If the records run out with no clear, fail, draw or give-up record, the battle
 * is reported as failed.
 */
using System.IO;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.BZip2;
using ProtoBuf;
using ProtoBuf.Meta;

namespace GameLogic
{
	public class ReplayPlayer
	{
		/// <summary>
		/// Dispatch moves into a Wait... value when it pauses, and each Notify method acts only
		/// when the state is the one it waits for.
		/// </summary>
		public enum State
		{
			None,

			Stage,              // Stage開始
			WaitProcessPreTurnComplete,
			ProcessPreTurnComplete,
			WaitProcessPostTurnComplete,
			ProcessPostTurnComplete,
			WaitProcessStartStageComplete,
			Initiative,         // イニシアチブ型消費フェイズ
			Turn,               // Turn開始
			WaitUseSkill,       // スキル発動待ち
			WaitTurnComplete,   // ターン完了待ち
			WaitProcessSummonComplete,
		}

		/// <summary>
		/// Playback stream built by Initialize; its Position is the replay cursor shared by every
		/// Dispatch call.
		/// </summary>
		private Stream m_stream;
		private IBattleProcessorEventReceiver m_receiver;
		private ReplayProtocolSerializer m_Serializer = new ReplayProtocolSerializer();

		/// <summary>
		/// True while playback is paused for the receiver; it starts false, so the first Update
		/// dispatches at once.
		/// </summary>
		private bool m_isWait;
		private State m_curState;
		/// <summary>
		/// Set once an end record (clear, fail, draw, give-up) is read, so reaching the end of the
		/// stream does not report a second result.
		/// </summary>
		private bool m_isReplayEnd;

		public ReplayPlayer()
		{}

		/// <summary>
		/// Decompresses a whole BZip2 buffer into a new array; the false argument leaves disposal
		/// of both streams to the using blocks.
		/// </summary>
		public void Decompress(byte[] data, out byte[] ret)
		{
			using (MemoryStream input = new MemoryStream(data))
			{
				using (MemoryStream output = new MemoryStream())
				{
					BZip2.Decompress(input, output, false);

					ret = output.ToArray();
				}
			}
		}

		/// <summary>
		/// ResourcesManagerでダウンロードしたデータの管理方法変更により、isCompressedを渡す方法に変更
		/// </summary>
		/// <param name="replayData"></param>
		/// <param name="isCompressed"></param>
		/// <param name="receiver"></param>
		public void Initialize(byte[] replayData, bool isCompressed, IBattleProcessorEventReceiver receiver)
		{
			// Only the stream, receiver and end flag are set here; the pause flag and state carry
			// over from any earlier playback.
			m_stream = MakeStream(replayData, isCompressed);
			m_receiver = receiver;
			m_isReplayEnd = false;
		}

		/// <summary>
		/// Wraps the bytes, decompressed first when isCompressed is set, in a MemoryStream
		/// positioned at the start.
		/// </summary>
		private Stream MakeStream(byte[] replayData, bool isCompressed)
		{
			byte[] decompressed;

			if (isCompressed)
			{
				Decompress(replayData, out decompressed); //すでに展開されている場合はスルー
			}
			else
			{
				decompressed = replayData;
			}

			return new MemoryStream(decompressed);
		}

		public void Update()
		{
			if (!m_isWait)
			{
				Dispatch();
			}
		}

		/// <summary>
		/// Scans a separate stream over the given bytes for the first StageStart record and leaves
		/// the cursor of m_stream untouched. Returns null when the data holds none.
		/// </summary>
		public ReplayStageStart GetInfoReplayStageStart(byte[] replayData, bool isCompressed)
		{
			Stream stream = MakeStream(replayData, isCompressed);

			while (stream.Position < stream.Length)
			{
				// Each record is a Base128 varint length followed by the serialized header, the
				// same framing ReplayRecorder writes, so reads must stay in step with that format.
				ReplayHeader header = (ReplayHeader)((TypeModel)m_Serializer).DeserializeWithLengthPrefix(
						stream, null, typeof(ReplayHeader), PrefixStyle.Base128, 0);

				if (header.Type == ReplayDataType.StageStart)
				{
					return Deserialize<ReplayStageStart>(header.Data);
				}
			}

			return null;
		}

		public void Dispatch()
		{
			// Loops until the stream ends or a pausing case returns; an end record such as
			// BattleClear only sets the flag, and reading continues.
			while (m_stream.Position < m_stream.Length)
			{
				ReplayHeader header = (ReplayHeader)((TypeModel)m_Serializer).DeserializeWithLengthPrefix(
						m_stream, null, typeof(ReplayHeader), PrefixStyle.Base128, 0);

				switch (header.Type)
				{
					case ReplayDataType.BattleStart:
						m_receiver.OnBattleStart();
						break;

					case ReplayDataType.BattleClear:
						m_receiver.OnBattleClear();
						m_isReplayEnd = true;
						break;

					case ReplayDataType.BattleFail:
						m_receiver.OnBattleFail();
						m_isReplayEnd = true;
						break;

					case ReplayDataType.StageStart:
					{
						// State and flag are set before the callback, so a
						// NotifyProcessStartStageFinished made from inside OnStageStart still
						// finds the waiting state and clears the pause.
						m_curState = State.WaitProcessStartStageComplete;
						m_isWait = true;

						// Character data is stored in its serializable form and converted back
						// with ChrData.Convert before the callback.
						ReplayStageStart data = Deserialize<ReplayStageStart>(header.Data);
						m_receiver.OnStageStart(
								data.StageID, ChrData.Convert(data.CharacterList), (SummonedCreatureID)data.SummonedCreatureID);

						return;
					}

					case ReplayDataType.StageEnd:
						m_receiver.OnStageEnd();
						break;

					case ReplayDataType.TurnStart:
					{
						ReplayTurnStart data = Deserialize<ReplayTurnStart>(header.Data);
						m_receiver.OnTurnStart(data.TurnOwnerHandle);
						break;
					}

					case ReplayDataType.TurnEnd:
					{
						ReplayTurnEnd data = Deserialize<ReplayTurnEnd>(header.Data);
						m_receiver.OnTurnEnd(data.TurnOwnerHandle);
						break;
					}

					case ReplayDataType.TurnReadyStart:
					{
						break;
					}

					case ReplayDataType.TurnReadyEnd:
						m_receiver.OnTurnReadyEnd();
						break;

					case ReplayDataType.PreTurnStart:
						m_receiver.OnPreTurnStart();
						break;

					case ReplayDataType.PreTurnEnd:
					{
						// Same pause pattern as StageStart; returning leaves the rest of the
						// stream for a later Update.
						m_curState = State.WaitProcessPreTurnComplete;
						m_isWait = true;

						m_receiver.OnPreTurnEnd();
						return;
					}

					case ReplayDataType.PostTurnStart:
						m_receiver.OnPostTurnStart();
						break;

					case ReplayDataType.PostTurnEnd:
					{
						m_curState = State.WaitProcessPostTurnComplete;
						m_isWait = true;

						m_receiver.OnPostTurnEnd();
						return;
					}

					case ReplayDataType.ProcessTurnStart:
						m_receiver.OnProcessTurnStart();
						break;

					case ReplayDataType.ProcessTurnEnd:
					{
						m_curState = State.WaitTurnComplete;
						m_isWait = true;

						m_receiver.OnProcessTurnEnd();
						return;
					}

					case ReplayDataType.InitiativePhaseStart:
					{
						m_receiver.OnInitiativePhaseStart();
						break;
					}

					case ReplayDataType.InitiativePhaseEnd:
					{
						m_receiver.OnInitiativePhaseEnd();
						break;
					}

					case ReplayDataType.ProcessTurnStep:
					{
						ReplayProcessTurnStep data = Deserialize<ReplayProcessTurnStep>(header.Data);
						m_receiver.OnProcessTurnStep(data.ActorHandle, data.Index);
						break;
					}

					case ReplayDataType.AddBuff:
					{
						ReplayAddBuff data = Deserialize<ReplayAddBuff>(header.Data);
						m_receiver.OnAddBuff(
								data.CreatorHandle, data.TargetHandle, (BuffID)data.BuffID, data.BuffLevel, data.Duration,
								data.BuffHandle);
						break;
					}

					case ReplayDataType.AddPermanentBuff:
					{
						ReplayAddPermanentBuff data = Deserialize<ReplayAddPermanentBuff>(header.Data);
						m_receiver.OnAddPermanentBuff(
								data.CreatorHandle, data.TargetHandle, (BuffID)data.BuffID, data.BuffHandle);
						break;
					}

					case ReplayDataType.RemoveBuff:
					{
						ReplayRemoveBuff data = Deserialize<ReplayRemoveBuff>(header.Data);
						m_receiver.OnRemoveBuff(data.OwnerHandle, data.BuffHandle);
						break;
					}

					case ReplayDataType.RemoveAllBuff:
					{
						ReplayRemoveAllBuff data = Deserialize<ReplayRemoveAllBuff>(header.Data);
						m_receiver.OnRemoveAllBuff(data.OwnerHandle);
						break;
					}

					case ReplayDataType.RemovePermanentBuff:
					{
						ReplayRemovePermanentBuff data = Deserialize<ReplayRemovePermanentBuff>(header.Data);
						m_receiver.OnRemovePermanentBuff(
								data.CreatorHandle, data.TargetHandle, (BuffID)data.BuffID, data.BuffHandle);
						break;
					}

					case ReplayDataType.UpdateBuffInfo:
					{
						ReplayUpdateBuffInfo data = Deserialize<ReplayUpdateBuffInfo>(header.Data);
						m_receiver.OnUpdateBuffInfo(data.OwnerHandle, data.BuffHandle, data.RemainDuration);
						break;
					}

					case ReplayDataType.UseSkill:
					{
						ReplayUseSkill data = Deserialize<ReplayUseSkill>(header.Data);
						// アクティブカットインを収録しない方針になったので固定値で渡しておく
						m_receiver.OnUseSkill(
								data.AttackerHandle, data.TargetHandle, data.SlotIndex, SkillCameraType.None,
								data.SkillStep);
						break;
					}

					case ReplayDataType.Damage:
					{
						ReplayDamage data = Deserialize<ReplayDamage>(header.Data);
						m_receiver.OnDamage(
								data.AttackerHandle, data.TargetHandle, data.Damage, data.IsCritical,
								data.IsIgnoreAnimation);
						break;
					}

					case ReplayDataType.Recovery:
					{
						ReplayRecovery data = Deserialize<ReplayRecovery>(header.Data);
						m_receiver.OnRecovery(data.TargetHandle, data.Amount, data.IsVamp);
						break;
					}

					case ReplayDataType.Revive:
					{
						ReplayRevive data = Deserialize<ReplayRevive>(header.Data);
						m_receiver.OnRevive(data.TargetHandle, data.RecoveryAmount);
						break;
					}

					case ReplayDataType.Event:
					{
						ReplayEvent data = Deserialize<ReplayEvent>(header.Data);
						// Event, stat and game-info types travel as ints and are cast back to
						// their enums, so enum values must keep the same numbers between recording
						// and playback.
						m_receiver.OnEvent(data.TargetHandle, (BattleProcessorEvent)data.Ev, data.Param);
						break;
					}

					case ReplayDataType.Defeat:
					{
						ReplayDefeat data = Deserialize<ReplayDefeat>(header.Data);
						m_receiver.OnDefeat(data.DefeatedCharacterHandle);
						break;
					}

					case ReplayDataType.Stun:
					{
						ReplayStun data = Deserialize<ReplayStun>(header.Data);
						m_receiver.OnStun(data.Handle, data.IsStun);
						break;
					}

					case ReplayDataType.Sleep:
					{
						ReplaySleep data = Deserialize<ReplaySleep>(header.Data);
						m_receiver.OnSleep(data.Handle, data.IsSleep);
						break;
					}

					case ReplayDataType.Freeze:
					{
						ReplayFreeze data = Deserialize<ReplayFreeze>(header.Data);
						m_receiver.OnFreeze(data.Handle, data.IsFreeze);
						break;
					}

					case ReplayDataType.ModifiedIntStat:
					{
						ReplayModifiedIntStat data = Deserialize<ReplayModifiedIntStat>(header.Data);
						m_receiver.OnModifiedIntStat(data.CharacterHandle, (CharacterStatType)data.Type, data.Value);
						break;
					}

					case ReplayDataType.ModifiedIntGameInfo:
					{
						ReplayModifiedIntGameInfo data = Deserialize<ReplayModifiedIntGameInfo>(header.Data);
						m_receiver.OnModifiedIntGameInfo((GameInfoType)data.Type, data.Value);
						break;
					}

					case ReplayDataType.ReadySummon:
					{
						ReplayReadySummon data = Deserialize<ReplayReadySummon>(header.Data);
						m_receiver.OnReadySummon(data.IsReadySummon);
						break;
					}

					case ReplayDataType.RequestSummon:
					{
						ReplayRequestSummon data = Deserialize<ReplayRequestSummon>(header.Data);
						m_receiver.OnReadySummon(data.IsRequestSummon);
						break;
					}

					case ReplayDataType.ProcessSummonStart:
					{
						m_receiver.OnProcessSummonStart();
						break;
					}

					case ReplayDataType.ProcessSummonEnd:
					{
						m_curState = State.WaitProcessSummonComplete;
						m_isWait = true;
						m_receiver.OnProcessSummonEnd();
						return;
					}

					case ReplayDataType.BattleRevive:
					{
						m_receiver.OnBattleRevive();
						break;
					}

					case ReplayDataType.ArenaCanDraw:
					{
						m_receiver.OnArenaCanDraw();
						break;
					}

					case ReplayDataType.BattleDraw:
						m_receiver.OnBattleDraw();
						m_isReplayEnd = true;
						break;

					case ReplayDataType.BattleGiveUp:
						m_receiver.OnBattleGiveUp();
						m_isReplayEnd = true;
						break;

					case ReplayDataType.BuffExecute:
					{
						ReplayBuffExecute data = Deserialize<ReplayBuffExecute>(header.Data);
						m_receiver.OnBuffExecute(data.CharacterHandle, (BuffID)data.BuffID);
						break;
					}
				}
			}

			// Reached only when the stream is exhausted. A replay with no result record is
			// reported as a failure, and setting the flag first stops later Updates from reporting
			// it again.
			if (!m_isReplayEnd)
			{
				m_isReplayEnd = true;
				m_receiver.OnBattleFail();
			}
		}

		/// <summary>
		/// Decodes a record payload (header.Data) with a fresh serializer; only cases whose records
		/// carry a payload call this.
		/// </summary>
		public _Ty Deserialize<_Ty>(byte[] data)
		{
			return (_Ty)new ReplayProtocolSerializer().Deserialize(new MemoryStream(data), null, typeof(_Ty));
		}

		/// <summary>
		/// Ignored unless playback is waiting on stage start; it moves to Initiative and resumes
		/// dispatching on the next Update.
		/// </summary>
		public void NotifyProcessStartStageFinished()
		{
			if (m_curState != State.WaitProcessStartStageComplete) return;

			m_curState = State.Initiative;
			m_isWait = false;
		}

		public void NotifyProcessPreTurnFinished()
		{
			if (m_curState != State.WaitProcessPreTurnComplete) return;

			m_curState = State.ProcessPreTurnComplete;
			m_isWait = false;
		}

		public void NotifyProcessPostTurnFinished()
		{
			if (m_curState != State.WaitProcessPostTurnComplete) return;

			m_curState = State.ProcessPostTurnComplete;
			m_isWait = false;
		}

		/// <summary>
		/// Clears the pause but leaves the state at WaitTurnComplete, so a repeated call only sets
		/// the already-false flag again.
		/// </summary>
		public void NotifyProcessTurnFinished()
		{
			if (m_curState != State.WaitTurnComplete) return;

			m_isWait = false;
		}

		public void NotifyProcessSummonFinished()
		{
			if (m_curState != State.WaitProcessSummonComplete) return;

			m_isWait = false;
		}
	}
}
