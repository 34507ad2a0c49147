/*
 * Tracks the buffs held by one game object during battle and recomputes its attributes whenever
 * any object's buff set changes. Buffs enter through AddBuff, which resolves clashes by ID or
 * non-zero group ID, and leave through several removal paths. Each change calls
 * OnChangeBuffStatus, which makes every object in the dungeon rerun RecalcEffect, since a buff can
 * affect objects other than its holder. RecalcEffect gathers dungeon-wide buffs and other
 * characters' buffs related to the owner, dedupes them, applies them into a PassiveEffectAttribute
 * for GocAttribute, and reports changed HP, max HP, stun, freeze and sleep to the battle receiver.
 * Trigger events go through closures that dispatch by EventTriggerType to passive and condition
 * effects, and PassiveEffectOperator forwards lifecycle and trigger calls to a list of passive
 * effects that share one effect reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace GameLogic
{
	/// <summary>
	/// Component holding one object's own buffs; reads of effective buffs go through
	/// GetAllBuffsInDungeon, which also pulls in other characters' buffs.
	/// </summary>
	[Serializable]
	public class GocStatus : DAComponent
	{
        /// <summary>
        /// Kept in insertion order, so the last element is the most recently added buff, which is
        /// what RemoveLatestBuff relies on.
        /// </summary>
        [UnityEngine.SerializeField]
		private List<Buff> m_buffList = new List<Buff> ();
		/// <summary>
		/// Buff IDs queued by AddStartBuff; ProcessStartBuff turns each into a buff when battle
		/// starts.
		/// </summary>
		private List<SecureEnum<BuffID>> m_startBuffIDList = new List<SecureEnum<BuffID>>();

        public GocStatus()
        {
		}

		/// <summary>
		/// Outcome of checking a new buff against a buff list.
		/// </summary>
		public enum DuplicateStatus
		{
			CanAddBuff,
			CantAddBuff,
			ChangeBuff,
			ChangeBuffBecauseGroupID,
		};

		/// <summary>
		/// Checks a candidate against this object's own list only, not against buffs coming from
		/// other characters.
		/// </summary>
		public DuplicateStatus IsCantAddBuff(Buff buff)
		{
            return IsCantAddBuff(buff, m_buffList);
        }

        /// <summary>
        /// A buff marked IsDuplicate always passes. Otherwise only the first entry that shares its
        /// ID, or its non-zero group ID, is compared. Example: existing level 2 with 3 turns left,
        /// new level 2 with duration 3 gives ChangeBuff. New level 1 gives CantAddBuff.
        /// </summary>
        private DuplicateStatus IsCantAddBuff(Buff buff,List<Buff> list)
        {
            // 重複可能
            if (buff.IsDuplicate)
            {
                return GocStatus.DuplicateStatus.CanAddBuff;
            }

            // 同じIDか、GroupIDのバフがあるかどうし
            int findIndex = list.FindIndex(value => {
				if( value.Id == buff.Id ){
					return true;
				}
				// Group 0 means no group, so two ungrouped buffs must not match each other through
				// it.
				if( buff.GroupID != 0 &&
					buff.GroupID == value.GroupID ){
					return true;
				}
				return false;
			} );
            // なかったら入る
            if (findIndex == -1)
            {
                return DuplicateStatus.CanAddBuff;
            }

            // あったらレベルが高いかを確認
            Buff listBuff = list[findIndex];
            // Both tests must hold: the new level is at least the old level, and the new full
            // Duration is at least the old buff's remaining time.
            if (listBuff.Level <= buff.Level &&
                listBuff.RemainDuration <= buff.Duration)
            {
                return DuplicateStatus.ChangeBuff;
            }
            else
            {
                return GocStatus.DuplicateStatus.CantAddBuff;
            }
        }

		/// <summary>
		/// Permanent buffs are ignored here, so a permanent buff with this ID still yields false.
		/// </summary>
		public bool IsHasBuff( BuffID buffID )
		{
			if (m_buffList.Exists (buff => buff.Id == buffID && buff.IsPermanent == false)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the clashing buff (if any), then attaches, stores and enters the new one before
		/// recalculating. SetOwner must come before Enter, and OnChangeBuffStatus comes after Add,
		/// so the recalculation sees the new buff.
		/// </summary>
		public void AddBuff( Buff buff, EffectReason effectReason )
		{
            DuplicateStatus status = IsCantAddBuff(buff);
            if (status == DuplicateStatus.CantAddBuff)
            {
                // スキルエフェクトを実行しているため、ここは通らない
                return;
            }
            else if (status == DuplicateStatus.ChangeBuff)
            {
                // Each call removes only the first match. The group call returns at once when the
                // group ID is 0.
                RemoveBuff(buff.Id, null);
                RemoveBuff(buff.GroupID, null);
            }

			buff.SetOwner( GetOwnerGO() );
			m_buffList.Add( buff );
			buff.Enter();
			OnChangeBuffStatus();

            // Permanent buffs are not announced to the receiver; RemoveBuff(int) and the
            // RemoveBuffs overloads also skip them when announcing removals.
            if (buff.IsPermanent == false)
            {
				BattleProcessor.GetReceiver().OnAddBuff(buff.CreatorHandle, GetOwnerGO().GetHandle(), buff.Id, buff.Level, buff.RemainDuration, buff.Handle);
            }
		}

		/// <summary>
		/// Only queues the ID. No buff exists until ProcessStartBuff runs.
		/// </summary>
		public void AddStartBuff( BuffID buffID )
		{
			m_startBuffIDList.Add (buffID);
		}

		/// <summary>
		/// Pops the most recently added non-permanent, non-debuff buff and returns it, or null when
		/// none matches.
		/// </summary>
		public Buff TakeOutBuff()
        {
			return RemoveLatestBuff (false, true);
		}

		/// <summary>
		/// Same search as TakeOutBuff with caller-chosen filters; the removed buff is discarded.
		/// </summary>
		public void RemoveBuff( bool isDebuff, bool IsExcludePermanent )
		{
            RemoveLatestBuff(isDebuff, IsExcludePermanent);
		}

		/// <summary>
		/// Searches from the end so the newest matching buff goes first. With IsExcludePermanent
		/// false, a permanent buff can be chosen, and it is announced to the receiver like any
		/// other.
		/// </summary>
		private Buff RemoveLatestBuff( bool isDebuff, bool IsExcludePermanent )
		{
			// BuffListの後ろから探す
			int index = m_buffList.FindLastIndex (
				            b => {
					            if (IsExcludePermanent && b.IsPermanent) {
						            return false;
					            } 
					            return b.IsDebuff == isDebuff;
				            } );
            // No match: nothing is announced or recalculated.
            if (index == -1)
            {
                return null;
            }

            Buff buff = m_buffList [index];

			BattleProcessor.GetReceiver().OnRemoveBuff(buff.OwnerHandle, buff.Handle);

			m_buffList.RemoveAt (index);

			OnChangeBuffStatus ();
			return buff;
		}

		/// <summary>
		/// Removes only the first buff with this ID; other buffs with the same ID stay.
		/// </summary>
		public void RemoveBuff( BuffID buffID, EffectReason effectReason )
		{
			int removeIndex = m_buffList.FindIndex (buff => buff.Id == buffID);
			if (removeIndex != -1) {
				RemoveBuff (removeIndex);
			}
		}

		public void RemoveBuff( int groupID, EffectReason effectReason )
		{
            // Group 0 means ungrouped; without this return, the first ungrouped buff would be
            // removed.
            if (groupID == 0)
            {
                return;
            }

			int removeIndex = m_buffList.FindIndex (buff => buff.GroupID == groupID);
			if (removeIndex != -1) {
				RemoveBuff (removeIndex);
			}
		}

		/// <summary>
		/// Shared removal step: drop by index, announce only non-permanent buffs, then recalculate
		/// all objects.
		/// </summary>
		private void RemoveBuff( int index )
		{
			Buff buff = m_buffList [index];
			m_buffList.RemoveAt (index);

            if (buff.IsPermanent == false)
            {
				BattleProcessor.GetReceiver().OnRemoveBuff(buff.OwnerHandle, buff.Handle);
            }

			OnChangeBuffStatus ();
		}

		// 全て
		public void RemoveBuffs()
		{
			// Count is taken before Clear so an already-empty list skips the costly recalculation.
			int count = m_buffList.Count;
			m_buffList.ForEach( buff => {
                if(buff.IsPermanent == false ){
					BattleProcessor.GetReceiver().OnRemoveBuff(buff.OwnerHandle, buff.Handle);
				}
			});

			m_buffList.Clear ();
			if (count > 0) {
				OnChangeBuffStatus ();
			}
		}

		// 条件付き
		public void RemoveBuffs( bool isDebuff, bool IsExcludePermanent )
		{
			// Announcements use the owner's handle rather than each buff's OwnerHandle, and they
			// happen inside the RemoveAll predicate, once per removed non-permanent buff.
			int ownerHandle = GetOwnerGO().GetHandle ();

			// RemoveAll returns how many were removed; zero skips the recalculation.
			int count = m_buffList.RemoveAll (
				            buff => {
					            if (IsExcludePermanent && buff.IsPermanent) {
						            return false;
					            }
					            bool isRemove = buff.IsDebuff == isDebuff;
					            if (isRemove && buff.IsPermanent == false) {
						            BattleProcessor.GetReceiver().OnRemoveBuff(ownerHandle, buff.Handle);
					            }
					            return isRemove;
				            } );

			if (count > 0) {
				OnChangeBuffStatus ();
			}
		}

		// BuffIDで除外
		public void RemoveBuffs( BuffID buffId, bool IsExcludePermanent )
		{
			// Same as the debuff-flag overload, but it matches every buff with the given ID
			// instead of the first.
			int ownerHandle = GetOwnerGO().GetHandle ();

			int count = m_buffList.RemoveAll (
				            buff => {
					            if (IsExcludePermanent && buff.IsPermanent) {
						            return false;
					            }
					            bool isRemove = buff.Id == buffId;
					            if (isRemove && buff.IsPermanent == false) {
						            BattleProcessor.GetReceiver().OnRemoveBuff(ownerHandle, buff.Handle);
					            }
					            return isRemove;
				            } );

			if (count > 0) {
				OnChangeBuffStatus ();
			}
		}

		// 戦闘始まったら自身について
		public void ProcessStartBuff()
		{
			// バフのIDからスキルをする
			foreach (BuffID buffID in m_startBuffIDList) {
				// IDs with no buff data are skipped. Each created buff goes through AddBuff, so
				// duplicate rules and announcements apply as usual.
				BuffData data = Singleton<GameData>.Instance.GetBuffData (buffID);
                if (data == null)
                {
                    continue;
                }

				// スキルを元にエフェクトを作る
				Buff buff = SkillFactory.CreateBuff (data, 1, 1, false);
				AddBuff (buff, null);
			}
		}

		public void ProcessPreTurnPhase()
		{
			// Forwards the turn start to each held buff; nothing is removed or recalculated here.
			m_buffList.ForEach (buff => buff.ProcessPreTurnPhase());
		}
		/// <summary>
		/// Per-buff end-of-turn updates only; expiry is checked later in ProcessExpireBuff.
		/// </summary>
		public void ProcessPostTurnPhase()
		{
			//Buffの時間経過は別関数で。上限値回復の時などに使われる。
			//もろもろのエフェクトの更新
			m_buffList.ForEach (buff => {
				buff.ProcessPostTurnPhase();
			});
		}

		// バフ削除
		public void ProcessExpireBuff()
		{
			//Buffの時間経過
			int count = m_buffList.RemoveAll (
				            buff => {
					            // Every expired buff is announced here, without the permanent
					            // check used in RemoveBuff(int).
					            bool isExpired = buff.IsExpired ();
					            if (isExpired) {
                                    BattleProcessor.GetReceiver().OnRemoveBuff(buff.OwnerHandle, buff.Handle);
					            }
					            return isExpired;
				            });

			if (count > 0) {
				OnChangeBuffStatus ();
			}
		}

		// デバフの数
		public int GetDebuffCount()
		{
			// Counts only this object's own non-permanent debuffs, not buffs applied from other
			// characters.
			int debuffCount = 0;
			m_buffList.ForEach (
				delegate( Buff buff ) {
					if (buff.IsDebuff && buff.IsPermanent == false) {
						debuffCount++;
					}
				} );
			return debuffCount;
		}

		// バフの数
		public int GetBuffCount()
		{
			// Counts only this object's own non-permanent, non-debuff buffs.
			int buffCount = 0;
			m_buffList.ForEach (
				delegate( Buff buff ) {
					if (buff.IsDebuff == false && buff.IsPermanent == false) {
						buffCount++;
					}
				} );
			return buffCount;
		}

		// バフの数(特定ID)
		public int GetBuffCount( BuffID buffId )
		{
			// Counts this object's own non-permanent buffs with the given ID.
			int buffCount = 0;
			m_buffList.ForEach(
				delegate( Buff buff ) {
					if (buff.Id == buffId && buff.IsPermanent == false) {
						buffCount++;
					}
				} );
			return buffCount;
		}

		// 攻撃力などのキャラクターの状態を今上げられているバフで設定しなおす

		// バフの状態が変化したとき
		public void RecalcEffect()
		{
			// バフ状態の変更でキャラクターのステータスが変わる
			DAGameObject original = GetOwnerGO ();			// 本来の値取得用バックアップ

			// バフリストを取得する
			PassiveEffectAttribute passiveEffectAttr = new PassiveEffectAttribute ();
			// Uses the dungeon-wide, deduplicated list rather than m_buffList, so other
			// characters' buffs related to this owner also count.
			Buff[] buffList = GetAllBuffsInDungeon();

			// バフを反映させる
			foreach( Buff buff in buffList ) {
				// Every buff writes into the same attribute struct by ref, in list order.
				buff.Apply( GetOwnerGO(), ref passiveEffectAttr );
			}

			// The snapshot must be taken before CalcAttribute so NotifyModifiedAttribute can diff.
			// Example: MaxHp 100 before and 120 after sends one MaxHp event with 120; an unchanged
			// HP sends nothing.
			NotifyAttribute backupAttribute = GetNotifyAttribute ();
			GocAttribute attribute = GetOwnerGO().GetComponent<GocAttribute> ();
			attribute.CalcAttribute (passiveEffectAttr);

			// 上限HP、HP、Debuff系の変更を発行
            NotifyModifiedAttribute(backupAttribute);
		}

		// GameLogic側の計算完了後にはVisitor側に通知する用の値記録
		// 個々の要素が違っても、全てのバフがある時とない時を判定する用
		public class NotifyAttribute
		{
			/// <summary>
			/// Snapshot of only the values whose change must be reported after a recalculation.
			/// </summary>
			public int Hp;
			public int MaxHp;
			public bool IsStun;
			public bool IsFreeze;
			public bool IsSleep;
		};

		/// <summary>
		/// Reads the owner's current GocAttribute values into a new snapshot.
		/// </summary>
		private NotifyAttribute GetNotifyAttribute()
		{
			GocAttribute attr = this.GetOwnerGO ().GetComponent<GocAttribute> ();
			return new NotifyAttribute ()
			{
				Hp = attr.Hp,
				MaxHp =attr.MaxHp,
				IsFreeze = attr.IsFreeze,
				IsSleep =attr.IsSleep,
				IsStun = attr.IsStun,
			};
		}

		// 計算した結果のアトリビュートを各コンポーネントに通知
		private void NotifyModifiedAttribute(NotifyAttribute backupAttribute)
		{
			// Each value is compared separately, and only differing ones are sent, with the new
			// value.
			NotifyAttribute currentAttribute = GetNotifyAttribute();

			int handle = GetOwnerGO().GetHandle();
			// 現在のHPをPopUpしてマイナス
			if (currentAttribute.MaxHp != backupAttribute.MaxHp)
			{
				BattleProcessor.GetReceiver().OnModifiedIntStat(handle, CharacterStatType.MaxHp, currentAttribute.MaxHp);
			}
			if (currentAttribute.Hp != backupAttribute.Hp)
			{
				BattleProcessor.GetReceiver().OnModifiedIntStat(handle, CharacterStatType.Hp, currentAttribute.Hp);
			}
			if (currentAttribute.IsStun != backupAttribute.IsStun)
			{
				BattleProcessor.GetReceiver().OnStun(handle, currentAttribute.IsStun);
			}
			if (currentAttribute.IsFreeze != backupAttribute.IsFreeze)
			{
				BattleProcessor.GetReceiver().OnFreeze(handle, currentAttribute.IsFreeze);
			}
			if (currentAttribute.IsSleep != backupAttribute.IsSleep)
			{
				BattleProcessor.GetReceiver().OnSleep(handle, currentAttribute.IsSleep);
			}
		}

		// とりあえずすべてに反応するのでEffectもEffectAttributeも全員に
		private void OnChangeBuffStatus()
		{
			// バフにEffectAttributeの論理的な持ち主を残していないので、全て更新
			IDungeonAccessor logicAccessor = BattleProcessor.GetDungeonAccessor ();
			// Every visited object recalculates, and each of those scans all living characters'
			// buffs, so one buff change costs roughly objects times buffs.
			logicAccessor.VisitObjects(
				delegate( DAGameObject character ) {
					character.GetComponent<GocStatus>().RecalcEffect();
				}
			);
		}

		private Buff[] GetAllBuffsInDungeon()
		{
			DAGameObject owner = GetOwnerGO ();
			int ownerHandle = owner.GetHandle();
			// バフの効果を持つスキル持ちを探す
			DAGameObject[] characters = BattleProcessor.GetDungeonAccessor().FilterObjects(
				delegate(DAGameObject character) {
					// Characters that died this turn still count, so their buffs keep applying
					// through that turn.
					return character.GetComponent<GocAttribute>().IsAlive || character.GetComponent<GocAttribute>().IsDeathInTurn;
				});

			List<Buff> globalBuffList = new List<Buff>();

			// ダンジョンのグローバルバフ取得
			Buff[] buffArray = BattleProcessor.GetDungeonAccessor().GetDungeonGlobalBuffs(owner);
			globalBuffList.AddRange(buffArray);

			// キャラのグローバルバフ取得
			foreach (DAGameObject character in characters)
			{
				globalBuffList.AddRange(character.GetComponent<GocStatus>().GetGlobalBuffs(owner));
			}

			List<Buff> resultBuffList = new List<Buff> ();

			foreach( Buff globalBuff in globalBuffList ) {
                // Reuses the clash rules against the list being built, so only one buff per ID or
                // non-zero group survives.
                DuplicateStatus status = IsCantAddBuff(globalBuff, resultBuffList);
                // 同じIDでレベルが同じか高いと登録しない
				if (status == DuplicateStatus.CantAddBuff) {
					continue;
				}
                if (status == DuplicateStatus.ChangeBuff)
                {
                    // ひとつでもいい効果が発つなら削除(ダメージの蒸発対策)
                    resultBuffList.RemoveAll(buff => buff.Id == globalBuff.Id);
                    if (globalBuff.GroupID != 0)
                    {
                        resultBuffList.RemoveAll(buff => buff.GroupID == globalBuff.GroupID);
                    }
                    // リストに入った最新が採用されるため、分岐させずにそのままaddする
                }
                resultBuffList.Add( globalBuff );
			}

			// 結果
			return resultBuffList.ToArray();
		}

		// 他のキャラへの
		public Buff[] GetGlobalBuffs( DAGameObject target )
		{
			List<Buff> globalBuffList = new List<Buff> ();
			// The holder's own passive-ignore state filters out its passive buffs for every
			// target.
			bool isIgnorePassiveSkill = GetOwnerGO ().GetComponent<GocAttribute>().IsIgnorePassiveSkill;
			m_buffList.ForEach (
				delegate( Buff buff )
				{
					if (isIgnorePassiveSkill) {
						// パッシブスキル無効状態のキャラクターがパッシブの場合は読まない
						if (buff.IsPassive) {
							return;
						}
					}
					// The buff itself decides whether it affects the given target, which may be
					// its holder or another character.
					if (buff.IsRelatedBuff (target)) {
						globalBuffList.Add (buff);
					}
				} );
			return globalBuffList.ToArray ();
		}

		/// <summary>
		/// The operator is checked with both actor and target. Each dungeon buff is reset, then
		/// checked with the target only.
		/// </summary>
		public void ResetConditions( DAGameObject actor, DAGameObject target, ConditionEffectOperator conditionEffectOperator, PassiveEffectAttribute passiveEffectAttr, AdditionalSkillEffectData data, bool isActor )
		{
			if (conditionEffectOperator != null) {
				conditionEffectOperator.ResetCondition ();
				conditionEffectOperator.CheckApplyCondition (actor, target, passiveEffectAttr, data, isActor);
			}

			// バフリストを取得する
			Buff[] buffList = GetAllBuffsInDungeon ();

			foreach (Buff buff in buffList) {
				buff.ResetCondition ();
				buff.CheckApplyCondition (target, passiveEffectAttr, data, isActor);
			}
		}

		/// <summary>
		/// Clears conditions on all buffs affecting this owner without re-checking them.
		/// </summary>
		public void ResetConditions()
		{
			Buff[] buffList = GetAllBuffsInDungeon ();

			foreach (Buff buff in buffList) {
				buff.ResetCondition ();
			}
		}

		// パッシブイベントのトリガー検査
		// ここで検査をして該当したらパッシブを発動させる。　パッシブ効果による各判定の作成
		public void OnTriggerEvent( EventTriggerType evTriggerType, DAGameObject actor, DAGameObject target, ConditionEffectOperator conditionEffectOperator = null, PassiveEffectOperator passiveEffectOperator = null )
		{
			// Tags error reports with the event type while the event is dispatched, then clears
			// the tag.
			ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameLogic, 1, evTriggerType.ToString());
			OnTriggerEvent (evTriggerType, actor, target, null, null, conditionEffectOperator, passiveEffectOperator);
			ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic, 1);
		}

		// 時々特別な引数が出てくるのでオーバーライド。
		public void OnTriggerEvent( EventTriggerType evTriggerType, DAGameObject actor, DAGameObject target, PassiveEffectAttributeOnAttack attr, ConditionEffectOperator conditionEffectOperator = null, PassiveEffectOperator passiveEffectOperator = null )
		{
			ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameLogic, 1, evTriggerType.ToString());
			OnTriggerEvent (evTriggerType, actor, target, attr, null, conditionEffectOperator, passiveEffectOperator);
			ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic, 1);
		}

		// 時々特別な引数が出てくるのでオーバーライド。
		public void OnTriggerEvent( EventTriggerType evTriggerType, DAGameObject actor, DAGameObject target, PassiveEffectAttributeOnAddBuff attr, ConditionEffectOperator conditionEffectOperator = null, PassiveEffectOperator passiveEffectOperator = null )
		{
			ErrorReportManager.Instance().SetExtraLog(ExtraLogType.GameLogic, 1, evTriggerType.ToString());
			OnTriggerEvent (evTriggerType, actor, target, null, attr, conditionEffectOperator, passiveEffectOperator);
			ErrorReportManager.Instance().ClearExtraLog(ExtraLogType.GameLogic, 1);
		}

		/// <summary>
		/// Wraps the event arguments in two closures, then fires them in a fixed order: passive
		/// operator, then condition operator, then every buff affecting this owner.
		/// </summary>
		private void OnTriggerEvent( EventTriggerType evTriggerType, DAGameObject actor, DAGameObject target, PassiveEffectAttributeOnAttack attr1, PassiveEffectAttributeOnAddBuff attr2, ConditionEffectOperator conditionEffectOperator, PassiveEffectOperator passiveEffectOperator )
		{
			Action<PassiveEffect, DAGameObject, EffectReason> triggerCallFn = delegate(PassiveEffect _passiveEffect, DAGameObject _owner, EffectReason _effectReason) {
				PassiveEffectEventTriggerFunc (evTriggerType, _passiveEffect, _owner, actor, target, _effectReason, attr1, attr2);
			};

			Func<ConditionEffect, DAGameObject, EffectReason, bool> conditionEffectTriggerCallFn = delegate (ConditionEffect _conditionEffect, DAGameObject _owner, EffectReason _effectReason) {
				return ConditionEffectEventTriggerFunc (evTriggerType, _conditionEffect, _owner, actor, target, _effectReason, attr1, attr2);
			};

			// パッシブ判定
			if (passiveEffectOperator != null) {
				passiveEffectOperator.OnTriggerEvent(actor, triggerCallFn);
			}

			// 条件付き判定
			if (conditionEffectOperator != null) {
				conditionEffectOperator.OnTriggerEvent (actor, triggerCallFn, conditionEffectTriggerCallFn);
			}
				

			Buff[] buffList = GetAllBuffsInDungeon ();

			foreach (Buff buff in buffList) {
				buff.OnTriggerEvent( triggerCallFn, conditionEffectTriggerCallFn);
			}
		}

		// IDを指定して、エフェクトを有効化する
		public void OnTriggerEvent(BuffID buffID, EventTriggerType evTriggerType, DAGameObject actor, DAGameObject target, PassiveEffectAttributeOnAttack attr1, PassiveEffectAttributeOnAddBuff attr2)
		{
			// Same closures as the general dispatch, but skips both operators and fires only buffs
			// with the given ID.
			Action<PassiveEffect, DAGameObject, EffectReason> triggerCallFn = delegate(PassiveEffect _passiveEffect, DAGameObject _owner, EffectReason _effectReason) {
				PassiveEffectEventTriggerFunc (evTriggerType, _passiveEffect, _owner, actor, target, _effectReason, attr1, attr2);
			};

			Func<ConditionEffect, DAGameObject, EffectReason, bool> conditionEffectTriggerCallFn = delegate (ConditionEffect _conditionEffect, DAGameObject _owner, EffectReason _effectReason) {
				return ConditionEffectEventTriggerFunc (evTriggerType, _conditionEffect, _owner, actor, target, _effectReason, attr1, attr2);
			};

			Buff[] buffList = GetAllBuffsInDungeon ();

			foreach (Buff buff in buffList) {
				// 対象IDの場合のみ
				if (buff.Id == buffID) {
					buff.OnTriggerEvent( triggerCallFn, conditionEffectTriggerCallFn);

				}
			}
		}

		// 渡されているイベントを起こす引数にくっつける
		private void PassiveEffectEventTriggerFunc( EventTriggerType evTriggertype, PassiveEffect passiveEffect, DAGameObject owner, DAGameObject actor, DAGameObject target, EffectReason effectReason, PassiveEffectAttributeOnAttack attr1, PassiveEffectAttributeOnAddBuff attr2 )
		{
			// Attack and defense events pass attr1, OnAddBuffTarget passes attr2, and any other
			// event type does nothing.
			switch( evTriggertype ) {
			case EventTriggerType.OnPreCalcAttackAttribute:
				passiveEffect.OnPreCalcAttackAttribute( owner, actor, target, attr1, effectReason );
				break;
			case EventTriggerType.OnPreCalcDefenseAttribute:
				passiveEffect.OnPreCalcDefenseAttribute( owner, actor, target, attr1, effectReason );
				break;
			case EventTriggerType.OnPostCalcAttackAttribute:
				passiveEffect.OnPostCalcAttackAttribute( owner, actor, target, attr1, effectReason );
				break;
			case EventTriggerType.OnPostCalcDefenseAttribute:
				passiveEffect.OnPostCalcDefenseAttribute( owner, actor, target, attr1, effectReason );
				break;
			case EventTriggerType.OnPostCalcAttackBuff:
				passiveEffect.OnPostCalcAttackBuff( owner, actor, target, attr1, effectReason );
				break;
			case EventTriggerType.OnPostCalcDefenseBuff:
				passiveEffect.OnPostCalcDefenseBuff( owner, actor, target, attr1, effectReason );
				break;
			case EventTriggerType.OnPreDamagedAttack:
				passiveEffect.OnPreDamagedAttack( owner, actor, target, attr1, effectReason );
				break;
			case EventTriggerType.OnPreDamagedDefense:
				passiveEffect.OnPreDamagedDefense( owner, actor, target, attr1, effectReason );
				break;
			case EventTriggerType.OnPostDamagedAttack:
				passiveEffect.OnPostDamagedAttack( owner, actor, target, attr1, effectReason);
				break;
			case EventTriggerType.OnPostDamagedDefense:
				passiveEffect.OnPostDamagedDefense( owner, actor, target, attr1, effectReason);
				break;
			case EventTriggerType.OnAddBuffTarget:
				passiveEffect.OnAddBuffTarget( owner, actor, target, attr2 );
				break;
			case EventTriggerType.OnDefeat:
				passiveEffect.OnDefeat( owner, actor, target);
				break;
			case EventTriggerType.OnTurnEnd:
				passiveEffect.OnTurnEnd( owner, target, effectReason); 
				break;
			}
		}

		// ConditionのEvent配布。bool帰す
		private bool ConditionEffectEventTriggerFunc( EventTriggerType evTriggertype, ConditionEffect conditionEffect, DAGameObject owner, DAGameObject actor, DAGameObject target, EffectReason effectReason, PassiveEffectAttributeOnAttack attr1, PassiveEffectAttributeOnAddBuff attr2 )
		{
			// Returns the condition effect's result. OnAddBuffTarget and unlisted types fall to
			// the default and return false.
			switch( evTriggertype ) {
			case EventTriggerType.OnPreCalcAttackAttribute:
				return conditionEffect.OnPreCalcAttackAttribute( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPreCalcDefenseAttribute:
				return conditionEffect.OnPreCalcDefenseAttribute( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPostCalcAttackAttribute:
				return conditionEffect.OnPostCalcAttackAttribute( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPostCalcDefenseAttribute:
				return conditionEffect.OnPostCalcDefenseAttribute( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPostCalcAttackBuff:
				return conditionEffect.OnPostCalcAttackBuff( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPostCalcDefenseBuff:
				return conditionEffect.OnPostCalcDefenseBuff( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPreDamagedAttack:
				return conditionEffect.OnPreDamagedAttack( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPreDamagedDefense:
				return conditionEffect.OnPreDamagedDefense( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPostDamagedAttack:
				return conditionEffect.OnPostDamagedAttack( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnPostDamagedDefense:
				return conditionEffect.OnPostDamagedDefense( owner, actor, target, attr1, effectReason );
			case EventTriggerType.OnDefeat:
				return conditionEffect.OnDefeat( owner, actor, target );
			case EventTriggerType.OnTurnEnd:
				return conditionEffect.OnTurnEnd( owner, target, effectReason );
			default:
				break;
			}
			return false;
		}

		// 条件効果の命中時評価オペレーションの開始
		public void ExecuteHitConditionOperation( DAGameObject actor, DAGameObject target, Attr attr, AdditionalSkillEffectData data, ConditionEffectOperator conditionEffectOperator, bool isBeforeDamage )
		{
			// The operator runs first, then each buff affecting this owner, with the same
			// before-damage flag.
			if (conditionEffectOperator != null) {
				conditionEffectOperator.ExecuteHitConditionOperation (actor, actor, target, attr, data, isBeforeDamage);
			}

			// バフリストを取得する
			Buff[] buffList = GetAllBuffsInDungeon ();

			foreach (Buff buff in buffList) {
				buff.ExecuteHitConditionOperator (actor, target, attr, data, isBeforeDamage);
			}
		}

		// 死亡効果
		public void ExecuteHitConditionOperation( DAGameObject actor, DAGameObject target)
		{
			// バフリストを取得する
			Buff[] buffList = GetAllBuffsInDungeon ();

			// Overload used on death; buffs run their hit condition operation with only actor and
			// target.
			foreach (Buff buff in buffList) {
				buff.ExecuteHitConditionOperator (actor, target );
			}
		}
	}

	/// <summary>
	/// Holds the passive effects from one source and forwards lifecycle and trigger calls to each,
	/// always passing the shared effect reason.
	/// </summary>
	[Serializable]
	public class PassiveEffectOperator
	{
        [UnityEngine.SerializeField]
		private readonly List<PassiveEffect> m_passiveEffectInfos = new List<PassiveEffect>();
		[UnityEngine.SerializeField]
		private EffectReason m_effectReason;

		public int GetPassiveEffectCount()
		{
			return m_passiveEffectInfos.Count;
		}

		public void SetEffectReason( EffectReason effectReason )
		{
			m_effectReason = effectReason;
		}

		/// <summary>
		/// Overwrites the level of every effect already added; effects added later keep their own
		/// level.
		/// </summary>
		public void SetLevel( int level )
		{
			m_passiveEffectInfos.ForEach (passiveEffect => passiveEffect.Level = level );
		}

		public void AddEffect( PassiveEffect passiveEffect )
		{
			m_passiveEffectInfos.Add(passiveEffect);
		}

		public void Enter( DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO )
		{
			m_passiveEffectInfos.ForEach (passiveEffect => passiveEffect.OnEnterPassiveEffect(ownerGO, creatorGO, targetGO));
		}

		public void Apply( DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO, PassiveEffectAttribute attr)
		{
			foreach (PassiveEffect passiveEffect in m_passiveEffectInfos)
			{
				passiveEffect.OnPassiveEffect(ownerGO, creatorGO, targetGO, attr);
			}
		}

		public void Leave( DAGameObject ownerGO, DAGameObject targetGO )
		{
			m_passiveEffectInfos.ForEach (passiveEffect => passiveEffect.OnLeavePassiveEffect(ownerGO, targetGO));
		}

		// ターン始めはForeachの段階で始めにターン更新
		// 都合上最後にUpdateする
		public void PreUpdate( DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO )
		{
			// Turn-start update for each effect, using the stored effect reason.
			m_passiveEffectInfos.ForEach (passiveEffect => passiveEffect.OnPreUpdate (ownerGO, creatorGO, targetGO, m_effectReason));
		}

		//Buffの時間経過ここでＵＰＤＡＴＥ
		public void Update( DAGameObject ownerGO, DAGameObject creatorGO, DAGameObject targetGO)
		{
			// Per-turn time update for each effect.
			m_passiveEffectInfos.ForEach (passiveEffect => passiveEffect.OnUpdate(ownerGO, creatorGO, targetGO, m_effectReason));
		}

		/// <summary>
		/// Calls the supplied closure once per effect, in insertion order, with the stored effect
		/// reason.
		/// </summary>
		public void OnTriggerEvent( DAGameObject ownerGO, Action<PassiveEffect, DAGameObject, EffectReason> triggerCallFn )
		{
			m_passiveEffectInfos.ForEach (passiveEffect => {
				triggerCallFn(passiveEffect, ownerGO, m_effectReason);
			});
		}

		public bool IsDestroy()
		{
			// True when no effect reports IsDestory false, that is when all are destroyed; an
			// empty list also returns true.
			return m_passiveEffectInfos.Exists (passiveEffect => passiveEffect.IsDestory == false) == false;
		}
	}
}
