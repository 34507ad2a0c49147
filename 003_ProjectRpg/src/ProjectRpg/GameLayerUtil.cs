/*
 * Extension methods that assign Unity layers to a GameObject and, in the recursive variants, to
 * every descendant reached through its transform hierarchy. The GameLayer overloads get a layer
 * index by passing the enum value's name to LayerMask.NameToLayer, so each enum member's name must
 * match a layer defined in the project. A separate static class holds sorting-layer name constants
 * and an array listing them.
 */
using UnityEngine;

namespace ProjectRpg
{
	public static class GameLayerUtil
	{
		public static void SetLayerRecursively(this GameObject obj, int newLayer)
		{
			if (null == obj)
			{
				return;
			}

			obj.layer = newLayer;
			foreach (Transform child in obj.transform)
			{
				if (null == child)
				{
					continue;
				}
				SetLayerRecursively(child.gameObject, newLayer);
			}
		}

		public static void SetLayer(this GameObject obj, GameLayer newLayer)
		{
			// Sets only this object's layer; its children keep whatever layers they had.
			obj.layer = LayerMask.NameToLayer(newLayer.ToString());
		}

		public static void SetLayerRecursively(this GameObject obj, GameLayer newLayer)
		{
			GameLayerUtil.SetLayerRecursively(obj, LayerMask.NameToLayer(newLayer.ToString()));
		}

		public static void CheckAndSetLayerRecursively(this GameObject obj, GameLayer newLayer)
		{
			int layer = LayerMask.NameToLayer(newLayer.ToString());
			// The whole subtree walk is skipped when the root already has the target layer, so
			// children still on other layers stay unchanged in that case.
			if (obj.layer != layer)
			{
				GameLayerUtil.SetLayerRecursively(obj, layer);
			}
		}

		public static void SetLayerRecursively(this GameObject obj, int newLayer, bool passSFXObj)
		{
			if (null == obj)
			{
				return;
			}

			obj.layer = newLayer;
			foreach (Transform child in obj.transform)
			{
				if (null == child)
				{
					continue;
				}

				// The root always takes newLayer, even if it has a ParticleSystem; the particle
				// check applies only to children.
				if (passSFXObj)
				{
					ParticleSystem particleSystem = child.gameObject.GetComponent<ParticleSystem>();
					if (particleSystem == null)
					{
						SetLayerRecursively(child.gameObject, newLayer, true);
					}
					else
					{
						// A child with a ParticleSystem gets layer 0, and because 0 is passed
						// down, its entire subtree ends up on layer 0 too.
						SetLayerRecursively(child.gameObject, 0, true);
					}
				}
				else
					SetLayerRecursively(child.gameObject, newLayer, false);
			}
		}
	}

	public static class RendererSortingLayer
	{
		public const string Default = "Default";
		public const string UIParticles = "UIParticles";

		/// <summary>
		/// A static array field rather than a constant, so any code can replace or edit its
		/// entries.
		/// </summary>
		public static string[] Layers = { Default, UIParticles };
	}
}
