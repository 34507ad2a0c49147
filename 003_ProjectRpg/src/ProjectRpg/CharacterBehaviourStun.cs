/*
 * Behaviour for the stun state that adds nothing to the base's battle component reference.
 */
using UnityEngine;

namespace ProjectRpg
{
    public class CharacterBehaviourStun : CharacterBehaviour
    {
    }
}
