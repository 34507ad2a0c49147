/*
 * Loads assets by name from asset bundles first and falls back to the Resources folder. It offers
 * a synchronous lookup and coroutine loaders with progress reporting, and instantiates loaded
 * prefabs under an optional parent or offset.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;

public static class ResourceLoader
{
	/// <summary>
	/// Returns the bundle asset when found, then the Resources asset, and null when neither source
	/// has it.
	/// </summary>
	public static T LoadAsset<T> (string prefabName, bool isPreload = false) where T : Object
	{
		{
			T newObj = AssetBundleManager.LoadAsset<T>(prefabName);
			if (newObj != null)
			{
				return newObj;
			}
		}

		//resources 폴더
		{
			T newObj = Resources.Load<T>(prefabName);
			if (newObj != null)
			{
				return newObj;
			}
		}

		return null;
	}

	//전투에서 이 함수는 사용하지 말것. 리소스 로드에 랙이 먹는 경우가 발생함. 전투에서는 ResourceLoader.LoadAssetAsync or ResourcePoolManager.instance.GetObjectShare
	[System.Diagnostics.Conditional("DEV_MODE")]
	private static void LoadAssetBattleWarning<T> (string prefabName, bool noBattleWarning = false) where T : Object
	{
		if(noBattleWarning)
			return;
		
		if(Singleton<ProjectRpg.BattleInfo>.Instance.IsActiveBattle == false)
			return;

		//에디터나 플레이시에만 로그 띄우기
		if(Application.isPlaying == false)
			return;
		
		string message = string.Format("Do Not Call LoadAsset[" + typeof(T).Name + "] in ActiveBattle : " + prefabName);
		DalnoTix.LogWarning(message, true);
	}

	public static IEnumerator LoadAssetAsync<T> (string prefabName, System.Action<T> onCompleteLoad) where T : Object
	{
		return LoadAssetAsync<T> (prefabName, onCompleteLoad, null);
	}

	//업데이트 진행상황 콜백 지원
	public static IEnumerator LoadAssetAsync<T> (string prefabName, System.Action<T> onCompleteLoad, System.Action<float> updateProgress) where T : Object
	{
		//Assetbundle
		{
			T prefab = null;
			// A bundle asset is polled every frame with progress reported, and its bundle is
			// unloaded by asset name once the asset has been taken.
			if (AssetBundleManager.IsInAssetBundles (prefabName))
			{
				AssetBundleLoadAssetOperation resReq = AssetBundleManager.LoadAssetAsync (prefabName, typeof(T));

                while (!resReq.IsDone())
                {
					if(updateProgress != null)
						updateProgress(resReq.Progress());

					yield return null;
				}

				prefab = resReq.GetAsset<T>();

                AssetBundleManager.UnloadAssetBundleByAssetName(prefabName);
            }
            else
			{
				// Loaded with the requested type, so a matching sub-asset is returned.
				ResourceRequest resReq = Resources.LoadAsync<T>(prefabName);

				while(resReq.isDone == false)
				{
					if(updateProgress != null)
						updateProgress(resReq.progress);

					yield return null;
				}

				// When the asset is missing, or is not of type T, onCompleteLoad receives null.
				prefab = resReq.asset as T ;
			}

			if(onCompleteLoad != null)
				onCompleteLoad(prefab);
		}

		//완료
		if(updateProgress != null)
			updateProgress(1.0f);		
	}
	
	public static GameObject InstantiatePrefab (string prefabPath, Transform tf = null, bool isParent = true)
	{
		Object prefab = LoadAsset<Object>(prefabPath);

        return (prefab == null) ? null : InstantiatePrefab(prefab, tf, isParent);
	}

	public static GameObject InstantiatePrefab (Object prefab, Transform tf = null, bool isParent = true, bool isPreload = false)
	{
		// The clone is cast as GameObject, so a non-GameObject asset such as a texture produces
		// null and logs an error.
		GameObject newObj = Object.Instantiate(prefab) as GameObject;
		
		if (newObj == null)
		{
			DalnoTix.LogError("Object Instance에 실패 했습니다.", true);
			return null;
		}
		
		SetGameObjectProperties(ref newObj, tf, isParent);

		return newObj;
	}
	
	/// <summary>
	/// Unlike LoadAssetAsync, this coroutine keeps the bundle loaded and reports no progress.
	/// onCompleteLoad is invoked unconditionally, so it must be non-null; it receives null when the
	/// prefab is not found.
	/// </summary>
	public static IEnumerator InstantiatePrefabAsync (string prefabName, System.Action<GameObject> onCompleteLoad, Transform tf = null, bool isParent = true)
	{
		GameObject prefab = null;

		//Assetbundle
		{
			if (AssetBundleManager.IsInAssetBundles (prefabName))
			{
				AssetBundleLoadAssetOperation resReq = AssetBundleManager.LoadAssetAsync (prefabName, typeof(GameObject));

                while (!resReq.IsDone())
                    yield return null;

                prefab = resReq.GetAsset<GameObject>();
			}
			else
			{
				ResourceRequest resReq = Resources.LoadAsync<GameObject>(prefabName);

				while(resReq.isDone == false)
					yield return null;

				prefab = resReq.asset as GameObject;
			}
		}

		onCompleteLoad(prefab == null ? null : InstantiatePrefab(prefab, tf, isParent));
	}
	
	/// <summary>
	/// A null tf leaves the object untouched. With isParent, SetParent with worldPositionStays
	/// false keeps the local transform relative to the new parent. Otherwise tf's world position is
	/// added to the local position without parenting; for example, local (1,0,0) with tf at (5,0,0)
	/// becomes (6,0,0).
	/// </summary>
	public static void SetGameObjectProperties (ref GameObject gameObject, Transform tf, bool isParent)
	{
		if (tf == null)
			return;
		
		if (isParent == true)
		{
			gameObject.transform.SetParent(tf, false);
		}
		else
			gameObject.transform.localPosition += tf.position;
	}
}
