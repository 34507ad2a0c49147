/*
 * Static front end for ban-word checks, backed by one BanWordData asset that Initialize loads.
 * IsValidName rejects names that contain a GameConstant.InvaliedChars character or a character
 * flagged by EmojiFilter, then checks the name against the ban lists. TryGetFilterdValidText
 * checks other text against the lists only. Both read the loaded asset, so Initialize must have
 * finished with a successful load before either is called.
 */
using System;
using UnityEngine;
using System.Collections;

namespace ProjectRpg
{
    public static class BanWordFilter
    {
        private const string BanWordDataAsset = "BanWordData";

        private static BanWordData m_banWordData;

        public static IEnumerator Initialize(MonoBehaviour ownMonoBehaviour, Action onComplete)
        {           
            yield return LoadBanWordData(ownMonoBehaviour);

            if (null != onComplete)
            {
                onComplete();
            }
        }

        public static bool IsValidName(string name)
        {
            foreach (char invaliedChar in GameConstant.InvaliedChars)
            {
                foreach (char nameChar in name)
                {
                    if (nameChar == invaliedChar)
                    {
                        return false;
                    }
                }
            }

            if (EmojiFilter.ContainsInvalidCharForName(name))
            {
                return false;
            }
            
            return m_banWordData.IsValidWord(name, true);
        }

        /// <summary>
        /// validText is always the input, unchanged; only the return value says whether the text
        /// passed.
        /// </summary>
        public static bool TryGetFilterdValidText(string text, out string validText)
        {
            validText = text;
            
            if (m_banWordData.IsValidText(text, false))
            {
                return true;
            }

            return false;
        }




        /// <summary>
        /// Without a MonoBehaviour the asset is loaded synchronously. With one, the asynchronous
        /// load runs as a coroutine on that object, and this coroutine checks once per frame until
        /// the asset arrives or the callback reports a null result.
        /// </summary>
        static IEnumerator LoadBanWordData(MonoBehaviour ownMonoBehaviour = null)
        {
            if (null == ownMonoBehaviour)
            {
                m_banWordData = ResourceLoader.LoadAsset<BanWordData>(BanWordDataAsset, false);
                yield return null;
                yield break;
            }

            bool isError = false;

            ownMonoBehaviour.StartCoroutine(ResourceLoader.LoadAssetAsync<BanWordData>(BanWordDataAsset,
                dataAsset =>
                {
                    m_banWordData = dataAsset;
                    if (null == dataAsset)
                    {
                        isError = true;
                    }
                }));

            // On a failed load this coroutine ends with m_banWordData still null, and Initialize
            // still calls onComplete afterwards.
            while (null == m_banWordData)
            {
                if (isError)
                {
                    DalnoTix.LogError("failed load BanWordData", true);
                    yield break;
                }

                yield return null;
            }
        }
    }
}
