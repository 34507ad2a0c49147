/*
 * Holds which event world is open and when it ends, keeping an absolute end time so that the
 * remaining time is recomputed on each read. RefreshInfo turns a remaining span from the caller
 * into that end time through ServerTime. Clear resets the ids to zero and the end time to
 * DateTime.MinValue.
 */
namespace ProjectRpg
{
    using System;

    public class OpenEventDungeonInfo
    {
        #region Property

        public int WorldType { get; private set; }
        public int WorldId { get; private set; }
        public DateTime EventDungeonEndTime { get; private set; }
        public TimeSpan RemainTime
        {
            get
            {
                return Singleton<ServerTime>.Instance.GetRemainTime(EventDungeonEndTime, true);
            }
        }
        #endregion


        #region Method

        public OpenEventDungeonInfo()
        {
            this.Clear();
        }

        public void RefreshInfo(int worldId, int worldType, TimeSpan remainTime)
        {
            this.WorldId = worldId;
            this.WorldType = worldType;

            this.EventDungeonEndTime = Singleton<ServerTime>.Instance.GetEndTime(remainTime);
        }

        public void Clear()
        {
            WorldType = 0;
            WorldId = 0;
            this.EventDungeonEndTime = DateTime.MinValue;
        }

		#endregion
	}
}
