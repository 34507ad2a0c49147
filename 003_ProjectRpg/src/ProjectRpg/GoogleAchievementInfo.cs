/*
 * Holds one Google achievement's ID and its numeric plugin state, where completion means the
 * unlocked state.
 */
namespace ProjectRpg
{
    public class GoogleAchievementInfo
    {
        public const int STATE_UNLOCKED = 0;   // 완료됨
        public const int STATE_REVEALED = 1;   // 완료되지 않음
        public const int STATE_HIDDEN = 2;   // 완료되지 않은 비밀 업적

        public GoogleAchievementInfo(string achievementId, int state)
        {
            AchievementID = achievementId;
            State = state;
        }

        public string AchievementID
        {
            get;
            private set;
        }

        public int State
        {
            get;
            private set;
        }

        public bool IsComplete
        {
            get { return State == STATE_UNLOCKED; }
        }

        /// <summary>
        /// Changes only the local State; it sends nothing to the service.
        /// </summary>
        public void SetComplete()
        {
            State = STATE_UNLOCKED;
        }
    }

}
