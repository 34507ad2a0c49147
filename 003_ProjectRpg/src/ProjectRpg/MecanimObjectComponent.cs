/*
 * Defines an abstract MonoBehaviour base for animated battle objects that holds only three nested
 * enums: kinds of animation event, named dummy attachment points, and targets for effects.
 */
using UnityEngine;

namespace ProjectRpg
{
    public abstract class MecanimObjectComponent : MonoBehaviour
    {
        //==========================================================================================
        // Enum ÏÑ†Ïñ∏!
        //==========================================================================================
        public enum AnimationEventType
        {
            /// <summary>
            /// Each member has an explicit value, so an enum stored as its integer keeps its
            /// meaning if members are reordered.
            /// </summary>
            Effect = 0,
            Projectile = 1,
            Sfx = 2,
            Audio = 3,
            Etc = 4,
        }

        public enum DummyType
        {
            HeadDummy00 = 0,
            HurtDummy00 = 1,
            CenterDummy00 = 2,
            BottomDummy00 = 3,
            WeaponDummy00 = 4,
            WeaponDummy01 = 5,
            WeaponDummy02 = 6,
            WeaponDummy03 = 7,
            WeaponDummy04 = 8,
            AwaDummy00 = 9,
            BossDummy00 = 10,
        }

        public enum SfxTargetType
        {
            Me = 0,
            Single = 1,
            AllyAll = 2,
            EnemyAll = 3,
            AllyCorpseAll = 4,
            EnemyCorpseAll = 5,
            Zone = 6,
        }
    }
}
