/*
 * Lists the character box screen states and the contract each state panel meets: open and close
 * guards, enable with a character, disable, and hooks for selection, effect cover and model
 * hiding.
 */
namespace ProjectRpg.CharacterBoxUI
{
    public enum BoxState
    {
        /// <summary>
        /// 정보(기본)
        /// </summary>
        Info = 0,

        /// <summary>
        /// 강화
        /// </summary>
        Growth,

        /// <summary>
        /// 각성
        /// </summary>
        Awakening,

        Equipment,
        /// <summary>
        /// Because it stays last, _Count equals the number of states before it (4).
        /// </summary>
        _Count,
    }

    public interface IBoxStateUI
    {
        bool IsCanOpen { get; }

        bool IsCanClose { get; }

        void EnableStateUI(GameCharacterInfo characterInfo);

        void DisableStateUI();

        void OnEventCharacterSelected(GameCharacterInfo characterInfo);

        void OnEventEffectCover();

        void OnHideModelAndSfxInUI();

        void OnUnHideModelAndSfxInUI();
    }
}
