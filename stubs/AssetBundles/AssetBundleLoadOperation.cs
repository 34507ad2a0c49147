// Stand-in for the AssetBundle Manager's load operations (namespace AssetBundles): an operation a
// coroutine can wait on, finished as soon as it is made, handing out the asset it loaded. This is a
// stand-in, not the real library.
using System.Collections;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        public abstract bool IsDone();

        public abstract float Progress();
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        private readonly Object m_asset;

        internal AssetBundleLoadAssetOperation(Object asset)
        {
            m_asset = asset;
        }

        public override bool IsDone()
        {
            return true;
        }

        public override float Progress()
        {
            return 1f;
        }

        public T GetAsset<T>() where T : Object
        {
            return m_asset as T;
        }
    }
}
