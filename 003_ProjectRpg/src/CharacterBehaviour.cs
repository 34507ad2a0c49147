/*
 * Animator state behaviour base that holds the battle component its derived state callbacks
 * notify.
 */
using UnityEngine;

public class CharacterBehaviour : StateMachineBehaviour
{
    public ProjectRpg.BattleObjectComponent BattleComp { get; set; }
}
