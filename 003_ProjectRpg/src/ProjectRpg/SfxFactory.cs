/*
 * Spawns and retires sfx objects through the ResourceManager's sfx loader. One chain of LoadSfx
 * overloads fills in defaults (zero offset, identity rotation, unit scale) and ends in an overload
 * that adjusts the loaded object's existing transform. A second family places the sfx at an
 * invoker or lead transform and passes follow settings to the SfxComponent. Each successful load
 * ends in ActiveSfxComponent, which makes sure an SfxComponent exists, sets its SfxID and
 * activates it. Retiring is two-step: DestroySfx asks the component to deactivate, and the
 * component later calls OnCollbackDeactivatedSfx, which returns the object to the sfx pool under
 * its SfxID.
 */
using UnityEngine;

namespace ProjectRpg
{    public static class SfxFactory
    {
        public static GameObject LoadSfx(string sfxName)
        {
            return LoadSfx(sfxName, Vector3.zero);
        }

        public static GameObject LoadSfx(string sfxName, Vector3 position)
        {
            return LoadSfx(sfxName, position, Quaternion.identity);
        }

        public static GameObject LoadSfx(string sfxName, Vector3 position, Quaternion rotation)
        {
            return LoadSfx(sfxName, position, rotation, Vector3.one);
        }

        /// <summary>
        /// Position and rotation are added to the loaded object's current transform, and scale is
        /// multiplied per axis; none of them replace it. A loaded position of (0,1,0) plus a
        /// position of (2,0,0) ends at (2,1,0).
        /// </summary>
        public static GameObject LoadSfx(string sfxName, Vector3 position, Quaternion rotation, Vector3 scale)
        {   
            // position, rotation등의 위치변화를 검증하기에 복잡함. Scale을 같이 넣어 관리하자.
            GameObject sfx = Singleton<ResourceManager>.Instance.LoadSfx(sfxName, null);
            
            // Returns null on a failed load, and LoadProjectile relies on that.
            if (sfx == null)
            {
                DalnoTix.LogError(string.Format("Failed load sfx : {0}", sfxName));
                return null;
            }

            sfx.transform.position += position;
            sfx.transform.localScale = Vector3.Scale(sfx.transform.localScale, scale);
            sfx.transform.rotation *= rotation;

            ActiveSfxComponent(sfxName, sfx);
            return sfx;
        }

        public static GameObject LoadSfx(string sfxName, Transform invokerTransform, Transform leadTransform = null, bool isFollow = false, bool isOnGround = false, bool isTurn = false)
        {
            return LoadSfx(sfxName, invokerTransform, leadTransform, isFollow, isOnGround, isTurn, Vector3.zero);
        }

        /// <summary>
        /// With no lead transform, the invoker stands in and following is forced off. When not
        /// following, the object is placed once at the lead's position, or the ground point below
        /// it when isOnGround, and rotated by the invoker's rotation. In every case the follow
        /// settings and offset are then handed to the SfxComponent.
        /// </summary>
        public static GameObject LoadSfx(string sfxName, Transform invokerTransform, Transform leadTransform, bool isFollow, bool isOnGround, bool isTurn, Vector3 followOffset)
        {
            if (leadTransform == null) // HACK : LeadTransform이 null인 경우 강제로 Follow를 false로 한다. 의미가 없음.
            {
                isFollow = false;
                leadTransform = invokerTransform;
            }

            GameObject sfx = Singleton<ResourceManager>.Instance.LoadSfx(sfxName, null);
            
            if (sfx == null)
            {
                DalnoTix.LogErrorFormat(true, "Failed load sfx : {0}", sfxName);
                return null;
            }

            // follow가 아니면 최초 1회만 세팅된다.
            if (!isFollow)
            {
                sfx.transform.position += isOnGround ? BattleGroundUtil.GroundPosition(leadTransform.position) : leadTransform.position;
                sfx.transform.rotation *= invokerTransform.rotation;
            }

            ActiveSfxComponent(sfxName, sfx).SetTransformInfo(invokerTransform, leadTransform, isFollow, isOnGround, isTurn, followOffset);
            return sfx;
        }

        /// <summary>
        /// Loads the sfx under tmParent and snaps it to the parent's origin and orientation,
        /// dropping any local offset or rotation it had.
        /// </summary>
        public static GameObject LoadSfxToParent(string sfxName, Transform tmParent)
        {
            GameObject sfx = Singleton<ResourceManager>.Instance.LoadSfx(sfxName, tmParent);

            if (sfx == null)
            {
                DalnoTix.LogErrorFormat(true, "Failed load sfx to parent: {0}", sfxName);
                return null;
            }

            sfx.transform.localPosition = Vector3.zero;
            sfx.transform.localRotation = Quaternion.identity;

            ActiveSfxComponent(sfxName, sfx);
            return sfx;
        }

        /// <summary>
        /// Spawns the sfx at startPosition and moves it to targetPosition over duration through its
        /// SfxProjectile. If the object has none, an SfxStrightProjectile is added first.
        /// </summary>
        public static GameObject LoadProjectile(string sfxName, Vector3 startPosition, Vector3 targetPosition, float duration)
        {
            GameObject projectileObject = LoadSfx(sfxName, startPosition);

            if(projectileObject == null)
            {
                return null;
            }

            var projectile = projectileObject.GetComponent<SfxProjectile>();
            if (projectile == null) projectile = projectileObject.AddComponent<SfxStrightProjectile>();
            projectile.TargetPosition = targetPosition;
            projectile.Duration = duration;

            // 이펙트를 제거 처리. (Sfx Object Pool에 돌려 보낸다.)
            projectile.OnArrived += () => DestroySfx(projectileObject);

            return projectileObject;
        }

        /// <summary>
        /// An object with no SfxComponent is logged and destroyed outright. Otherwise SetDeactivate
        /// decides what happens, and no pooling is done here.
        /// </summary>
        public static void DestroySfx(GameObject sfxObject, bool isImmediate = false)
        {   
            var sfxComp = sfxObject.GetComponent<SfxComponent>();
            if (sfxComp == null)
            {
                DalnoTix.LogError("runtime Destroyed SfxObject : not found sfx component : " + sfxObject.name);
                Object.Destroy(sfxObject);
                return;
            }

            if (!sfxComp.SetDeactivate(isImmediate))
            {   
                return;
            }
            // 지속Sfx의 경우 Deactivate Animation이 끝날 때 까지 Pool에 추가하지 않고 계속 유지한다.
        }

        public static void OnCollbackDeactivatedSfx(GameObject sfxObject)
        {
            // 여기는 SfxComponent에서 호출한다.
            OnSfxDoFinish(sfxObject);
        }

        /// <summary>
        /// Null objects are ignored. Objects with an SfxComponent go to the sfx pool keyed by its
        /// SfxID; any others are destroyed.
        /// </summary>
        static void OnSfxDoFinish(GameObject sfxGameObject)
        {
            if(sfxGameObject == null)
            {
                return;
            }

            SfxComponent sfx = sfxGameObject.GetComponent<SfxComponent>();
            if (sfx != null)
            {
                ResourceManager.ReturnToSfxPool(sfx.SfxID, sfxGameObject);
            }
            else
            {
                Object.Destroy(sfxGameObject);
            }
        }

        /// <summary>
        /// The SfxID is only set while empty, so a reused pooled object keeps its first ID, which
        /// is the key used when returning it to the pool. SetActivate runs on every load, reused
        /// objects included.
        /// </summary>
        static SfxComponent ActiveSfxComponent(string sfxID, GameObject sfx)
        {
            var sfxComp = sfx.GetComponent<SfxComponent>();
            if (sfxComp == null) sfxComp = sfx.AddComponent<SfxComponent>();
            if (string.IsNullOrEmpty(sfxComp.SfxID))
            {
                sfxComp.SfxID = sfxID;
            }

            sfxComp.SetActivate();
            return sfxComp;
        }
    }
}
