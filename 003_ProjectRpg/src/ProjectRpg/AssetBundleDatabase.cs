/*
 * A Unity asset that lists asset bundles, each entry holding the bundle name, its size as a long,
 * and the names of its assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class AssetBundleDatabase : ScriptableObject
    {
        public List<AssetBundleData> Datas = new List<AssetBundleData>();
        [System.Serializable]
        public class AssetBundleData
        {
            public string AssetBundleName = string.Empty;
            public long AssetBundleSize = 0;
            public List<string> AssetNames = new List<string>();
        }
    }
}
