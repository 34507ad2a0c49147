using System.Globalization;

namespace ProjectRpg
{
    /// <summary>
    /// 문자열 변환 기능
    /// </summary>
    public static class StringUtil
    {
        /// <summary>
        /// Reads a comma separated list of numbers, e.g. "10, 20.5" gives { 10, 20.5 }. A part
        /// that is not a number reads as 0.
        /// </summary>
        public static float[] StringToFloats(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new float[0];
            }

            string[] parts = value.Split(',');
            float[] result = new float[parts.Length];
            for (int i = 0; i < parts.Length; ++i)
            {
                float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
            }
            return result;
        }
    }
}
