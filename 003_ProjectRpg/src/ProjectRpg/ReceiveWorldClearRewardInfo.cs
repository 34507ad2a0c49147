/*
 * Declares an empty MonoBehaviour component with no state or behaviour.
 */
using UnityEngine;

namespace ProjectRpg
{
	public class ReceiveWorldClearRewardInfo : MonoBehaviour
	{

	}
}
