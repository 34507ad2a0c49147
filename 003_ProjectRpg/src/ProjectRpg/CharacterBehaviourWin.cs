/*
 * Behaviour for the win state that adds nothing to the base's battle component reference.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterBehaviourWin : CharacterBehaviour
    {
    }
}
