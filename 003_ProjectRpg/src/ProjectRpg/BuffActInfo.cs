/*
 * Holds one buff on a battle object: its handle, creator, ID, level, total duration and remaining
 * time, which starts equal to the duration and changes only through RefreshRemainTime.
 */
namespace ProjectRpg
{
	public class BuffActInfo
	{
		public BuffActInfo(int creatorHandle, BuffID buffID, int level, int duration, int buffHandle)
		{
			this.BuffHandle = buffHandle;
			this.CreatorHandle = creatorHandle;
			this.BuffID = buffID;
			this.Level = level;
			this.Duration = duration;
			this.RemainTime = this.Duration;
		}

		public int BuffHandle
		{
			get;
			private set;
		}

		public int CreatorHandle
		{
			get;
			private set;
		}

		public BuffID BuffID
		{
			get;
			private set;
		}

		public int Level
		{
			get;
			private set;
		}

		public int Duration
		{
			get;
			private set;
		}

		public int RemainTime
		{
			get;
			private set;
		}

		/// <summary>
		/// A duration of zero or less marks the buff as permanent.
		/// </summary>
		public bool IsPermanent
		{
			get { return this.Duration <= 0; }
		}

		public float RemainTimeRate
		{
			get
			{
				if (this.IsPermanent)
				{
					return 1f;
				}

				// Example: 3 remaining of 4 gives 0.75; 6 of 4 clamps to 1 and a negative
				// remainder to 0.
				return UnityEngine.Mathf.Clamp01((float)this.RemainTime / (float)this.Duration);
			}
		}

		public void RefreshRemainTime(int remainTime)
		{
			this.RemainTime = remainTime;
		}
	}
}
