/*
 * Moves a pooled projectile in a straight line to TargetPosition so that it arrives in roughly
 * Duration seconds, then fires OnArrived once.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class SfxStrightProjectile : SfxProjectile
    {
        private float m_speed = -1f;

        public override void OnGetInPool()
        {
            base.OnGetInPool();
            this.m_speed = -1f;
        }

        protected override void OnUpdateDelta(float deltaTime)
        {
            if (this.Duration == 0f)
            {
                return;
            }
            if (this.IsArrived)
            {
                return;
            }
            // Speed is fixed on the first update after reuse, while m_speed still holds -1. For
            // example, distance 10 with Duration 2 gives 5 units per second, and the speed is
            // never below 0.01.
            if (this.m_speed <= 0f)
            {
                this.transform.LookAt(this.TargetPosition);
                this.m_speed = Mathf.Max(0.01f, Vector3.Distance(this.TargetPosition, this.transform.position) / this.Duration);
            }
            float num = this.m_speed * deltaTime;
            float num2 = Vector3.Distance(this.TargetPosition, this.transform.position);
            // Arrival is declared when the remaining distance is shorter than this frame's step;
            // the projectile then snaps to the target so it never overshoots.
            if (num2 < num)
            {
                this.IsArrived = true;
                this.transform.position = this.TargetPosition;
                if (this.OnArrived != null)
                {
                    this.OnArrived();
                }
            }
            else
            {
                this.transform.position = Vector3.MoveTowards(this.transform.position, this.TargetPosition, num);
            }
        }
    }
}
