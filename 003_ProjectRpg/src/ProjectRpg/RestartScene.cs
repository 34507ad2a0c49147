/*
 * Resets the game on start by destroying root GameObjects, waiting one frame, and then loading the
 * init scene. It keeps this object, the main camera, and DOTween's component holder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ProjectRpg
{
    class RestartScene : MonoBehaviour
    {
        private void DestroyObjectForRestart()
        {
            var destroyObjects = new List<GameObject>();
            Transform[] transforms = FindObjectsOfType<Transform>();

            foreach (var tran in transforms)
            {
                // Only roots are collected, because destroying a root also destroys its children.
                if (tran.parent != null
                    || tran.gameObject == gameObject
                    || tran.gameObject == Camera.main.gameObject)
                {
                    continue;
                }

                if (tran.GetComponent<DG.Tweening.Core.DOTweenComponent>() != null)
                {
                    continue;
                }

                destroyObjects.Add(tran.gameObject);
            }

            // Objects are gathered first and destroyed afterwards, so nothing is destroyed while
            // the found transforms are still being checked.
            foreach (var obj in destroyObjects)
            {
                DestroyImmediate(obj);
            }
            destroyObjects.Clear();
        }

        static void LoadStartScene()
        {
            SceneManager.LoadScene(SceneName.InitScene.ToString());
        }

        IEnumerator Start()
        {
            DalnoTix.Log("Start Restart Scene");

            DestroyObjectForRestart();
            // Yielding a non-special value in a coroutine waits one frame before the load.
            yield return true;

            LoadStartScene();
        }
    }
}
