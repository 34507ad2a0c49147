// Stand-in for the AssetBundle Manager (namespace AssetBundles): every asset name counts as held in
// a bundle of its own, and loading one hands out the engine stand-in's blank placeholder asset of
// that name. Loads finish at once; the manager keeps count of the bundles loaded and not yet
// unloaded. This is a stand-in, not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        public enum LogMode
        {
            All,
            JustErrors
        }

        public static LogMode logMode = LogMode.All;

        private static readonly HashSet<string> s_loadedBundles = new HashSet<string>();
        private static bool s_isManifestLoaded;

        public static string BaseDownloadingURL { get; set; }

        public static bool IsDownloadCompleted { get; private set; }

        public static int LoadedAssetBundleCount
        {
            get { return s_loadedBundles.Count; }
        }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            BaseDownloadingURL = absolutePath;
        }

        /// <summary>Loads the manifest, which names the bundles and their hashes.</summary>
        public static AssetBundleLoadAssetOperation Initialize()
        {
            s_isManifestLoaded = true;
            Log(LogMode.All, "manifest loaded from " + BaseDownloadingURL);
            return new AssetBundleLoadAssetOperation(null);
        }

        public static IEnumerator LoadAllAssets()
        {
            IsDownloadCompleted = true;
            yield break;
        }

        public static bool IsInAssetBundles(string assetName)
        {
            return !string.IsNullOrEmpty(assetName);
        }

        public static T LoadAsset<T>(string assetName) where T : Object
        {
            if (!IsInAssetBundles(assetName))
            {
                return null;
            }
            s_loadedBundles.Add(BundleName(assetName));
            return Resources.Load<T>(assetName);
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetName, Type type)
        {
            if (!IsInAssetBundles(assetName))
            {
                Log(LogMode.JustErrors, "no asset bundle holds " + assetName);
                return new AssetBundleLoadAssetOperation(null);
            }
            s_loadedBundles.Add(BundleName(assetName));
            return new AssetBundleLoadAssetOperation(Resources.Load(assetName, type));
        }

        /// <summary>Loads the bundle that holds the level; the caller then loads the scene itself.</summary>
        public static AssetBundleLoadOperation LoadLevelAsync(string levelName, bool isAdditive)
        {
            if (!IsInAssetBundles(levelName))
            {
                return null;
            }
            s_loadedBundles.Add(BundleName(levelName));
            return new AssetBundleLoadAssetOperation(null);
        }

        public static void UnloadAssetBundleByAssetName(string assetName)
        {
            if (!string.IsNullOrEmpty(assetName))
            {
                s_loadedBundles.Remove(BundleName(assetName));
            }
        }

        /// <summary>"bundle:hash" of each bundle loaded now; null before the manifest is loaded.</summary>
        public static string[] GetAssetBundleHashInfos()
        {
            if (!s_isManifestLoaded)
            {
                return null;
            }
            using (MD5 md5 = MD5.Create())
            {
                return s_loadedBundles.OrderBy(name => name, StringComparer.Ordinal)
                    .Select(name => name + ":" + string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(name)).Select(b => b.ToString("x2"))))
                    .ToArray();
            }
        }

        private static string BundleName(string assetName)
        {
            return assetName.ToLowerInvariant();
        }

        private static void Log(LogMode mode, string message)
        {
            if (mode == LogMode.JustErrors)
            {
                Debug.LogError("[AssetBundleManager] " + message);
            }
            else if (logMode == LogMode.All)
            {
                Debug.Log("[AssetBundleManager] " + message);
            }
        }
    }
}
