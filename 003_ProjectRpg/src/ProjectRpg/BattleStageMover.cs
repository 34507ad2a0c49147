/*
 * Moves the ground's mover object from its current position to a stage's mover position by linear
 * interpolation over a timed interval, and can carry follower transforms reparented under it.
 * MoveToStage records both endpoints, starts the timer and raises the start event with the squared
 * distance. Update ticks the timer, whose update and finish delegates drive the interpolation and
 * the final step. The final step snaps to the end, restores each follower's parent and raises the
 * finish event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class BattleStageMover : MonoBehaviour
    {
        public const float MinMoveDistance = 1f;
        private const float DefaultStageMoveDuration = 2f;
        private const float MinStageMoveDuration = 1f;

        private BattleGroundInfo m_battleGroundInfo;
        private GameObject m_moverObject;
        private Vector3 m_beginMovePosition;
        private Vector3 m_endMovePosition;
        private readonly Timer m_moveTimer = new Timer();
        private readonly List<KeyValuePair<Transform, Transform>> m_followerList = new List<KeyValuePair<Transform, Transform>>();

        public event Action<float> OnActionStartMoveToStage;
        public event Action OnActionFinishMoveToStage;

        public bool IsMoving
        {
            get
            {
                return this.m_moveTimer.IsStart;
            }
        }

        /// <summary>
        /// Places the mover at stage 0. Both events are cleared here, so subscribers must attach
        /// after this call.
        /// </summary>
        public void Initialize(BattleGroundInfo battleGroundInfo)
        {
            SetBattleGroundInfo(battleGroundInfo, 0);

            this.m_moveTimer.SetUpdateDelegate(OnUpdateMoveToStage);
            this.m_moveTimer.SetFinishDelegate(OnFinishedMoveToStage);
            this.OnActionStartMoveToStage = null;
            this.OnActionFinishMoveToStage = null;
        }

        public void SetBattleGroundInfo(BattleGroundInfo battleGroundInfo, int initStageIndex)
        {
            this.m_battleGroundInfo = battleGroundInfo;
            this.m_moverObject = this.m_battleGroundInfo.MoverObject;
            this.m_moverObject.transform.position = this.m_battleGroundInfo.GetStageMoverPosition(initStageIndex);
        }
        
        /// <summary>
        /// Example: from (0,0,0) to (0,0,0.5), sqrDistance is 0.25, below 1, so the move takes 1
        /// second. To (3,0,4), sqrDistance is 25, so it takes 2 seconds. Followers are reparented
        /// before the timer starts.
        /// </summary>
        public void MoveToStage(int stageID, Transform[] followers = null)
        {
            this.m_beginMovePosition = this.m_moverObject.transform.position;
            this.m_endMovePosition = this.m_battleGroundInfo.GetStageMoverPosition(stageID);

            if (followers != null)
            {
                AddFollower(followers);
            }

            float sqrDistance = (m_endMovePosition - m_beginMovePosition).sqrMagnitude;
            float duration = (sqrDistance < MinMoveDistance) ? MinStageMoveDuration : DefaultStageMoveDuration;

            this.m_moveTimer.Start(duration);

            if (this.OnActionStartMoveToStage != null)
            {
                this.OnActionStartMoveToStage(sqrDistance);
            }
        }

        private void OnUpdateMoveToStage()
        {
            this.m_moverObject.transform.position = Vector3.Lerp(this.m_beginMovePosition, this.m_endMovePosition, this.m_moveTimer.TimeRate);
        }

        /// <summary>
        /// Snaps to the exact end position in case the last interpolation step fell short. Then it
        /// returns each follower to the parent it had when it was added.
        /// </summary>
        private void OnFinishedMoveToStage()
        {
            this.m_moverObject.transform.position = this.m_endMovePosition;

            //파티클이나 라이트가 연결되어 남는 문제 수정
            //카메라만 이전방식으로 처리
            if (this.m_followerList.Count > 0)
            {
                foreach(var pair in this.m_followerList)
                {
                    pair.Key.SetParent(pair.Value);
                }

                this.m_followerList.Clear();
            }

            if (this.OnActionFinishMoveToStage != null)
            {
                this.OnActionFinishMoveToStage();
            }
        }

        /// <summary>
        /// Stores each follower with its current parent so the parent can be restored when the move
        /// finishes.
        /// </summary>
        private void AddFollower(Transform[] followers)
        {
            foreach (var follower in followers)
            {
                this.m_followerList.Add(new KeyValuePair<Transform, Transform>(follower, follower.parent));
                follower.SetParent(this.m_moverObject.transform);
            }
        }

        private void Update()
        {
            this.m_moveTimer.Update();
        }
    }
}
