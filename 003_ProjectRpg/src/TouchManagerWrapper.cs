/*
 * Singleton type with no members of its own beyond what Singleton provides.
 */
using UnityEngine;
using TouchScript;

public class TouchManagerWrapper : Singleton<TouchManagerWrapper>
{
}
