/*
 * Two static helpers: ElementalTypeExtention maps an ElementalType to a display colour and to a
 * slot frame sprite, and RankIconExtention maps a RankIconType to its icon sprite. Both sprite
 * lookups load an asset through ResourceLoader by a name built from the enum and keep it in a
 * static dictionary, so each type is loaded once per run and later calls return the cached sprite.
 */
using System.Collections.Generic;
using ProjectRpg;
using UnityEngine;

namespace ProjectRpg
{
    /// ------------------------------------------------------------------------------------------------
    /// 각종 Color 확장 기능입니다.
    /// ------------------------------------------------------------------------------------------------
    public static class ElementalTypeExtention
    {
        static readonly Color32 s_water = new Color32(0, 176, 255, 255);
        static readonly Color32 s_fire = new Color32(255, 0, 0, 255);
        static readonly Color32 s_wind = new Color32(255, 190, 40, 255);
        static readonly Color32 s_dark = new Color32(228, 74, 255, 255);
        static readonly Color32 s_light = new Color32(255, 255, 255, 255);

        static Dictionary<ElementalType, Sprite> s_loadedSprites = new Dictionary<ElementalType, Sprite>();

        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// ElementalType를 색상값으로 변환합니다
        /// </summary>
        /// ------------------------------------------------------------------------------------------------
        public static Color GetColor(this ElementalType type)
        {
            switch (type)
            {
                // None gives gray, and any value outside the five listed elements falls back to
                // the white used for Light; Color32 channels convert to 0-1 floats, so 176 becomes
                // about 0.69.
                case ElementalType.None: return Color.gray;
                case ElementalType.Water: return s_water;
                case ElementalType.Fire: return s_fire;
                case ElementalType.Wind: return s_wind;
                case ElementalType.Dark: return s_dark;
                case ElementalType.Light: return s_light;
                default: return s_light;
            }
        }

        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// GetCharacterSlotElementalFrame
        /// </summary>
        /// ------------------------------------------------------------------------------------------------
        public static Sprite GetCharacterSlotElementalFrame(this ElementalType type)
        {
            if (s_loadedSprites.ContainsKey(type))
                return s_loadedSprites[type];

            // The asset name is the enum name with a prefix, so Fire loads IconFrameFire; whatever
            // LoadAsset returns, null included, is cached and returned from then on.
            var name = "IconFrame" + type;
            var sprite = ResourceLoader.LoadAsset<Sprite>(name);
            s_loadedSprites.Add(type, sprite);
            return sprite;
        }
    }

    /// ------------------------------------------------------------------------------------------------
    /// 각종 Rank 아이콘 확장 기능입니다.
    /// ------------------------------------------------------------------------------------------------
    public static class RankIconExtention
    {
        static Dictionary<RankIconType, Sprite> s_loadedSprites = new Dictionary<RankIconType, Sprite>();

        //---------------------------------------------------------------------------------------------
        public static Sprite GetRankIcon(RankIconType type)
        {
            // None returns null at once without touching the cache; other types load by their bare
            // enum name.
            if (type == RankIconType.None)
                return null;

            if (s_loadedSprites.ContainsKey(type))
                return s_loadedSprites[type];

            var name = type.ToString();
            var sprite = ResourceLoader.LoadAsset<Sprite>(name);
            s_loadedSprites.Add(type, sprite);
            return sprite;
        }
    }
}
