/*
 * String helpers for player input limits and for reading tags out of asset and animation strings.
 * The name length checks measure text with GetTextByteCount, which counts non-ASCII characters
 * double, against fixed inclusive ranges. The parsing helpers turn names into enum values through
 * Enum.Parse or regular expressions. GetElementalAwaFlag and ToAnimationEventStringParameter work
 * as a pair: one writes a flag as a three-digit prefix and the other reads it back.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ProjectRpg;
using UnityEngine;

namespace ProjectRpg
{
    /// ------------------------------------------------------------------------------------------------
    /// 각종 문자열 확장 기능 입니다.
    /// ------------------------------------------------------------------------------------------------
    public static class StringExtention
    {
        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// 특정 문자열이 닉네임으로 사용할 수 있는 길이인지 검사한다.
        /// </summary>
        /// 
        /// <param name="name">문자열</param>
        /// 
        /// <returns>닉으로 사용 가능(true) , 닉으로 사용 불가능 (false)</returns>
        /// ------------------------------------------------------------------------------------------------
        public static bool IsValidLengthForNick(this string name)
        {
            // Counts bytes, not characters, so the inclusive range 4 to 14 admits "abcd" (4) and
            // seven Hangul syllables (14) but rejects "abc" (3) and eight syllables (16).
            int nameAsciiLength = GetTextByteCount(name);

            if (nameAsciiLength < MinNickAsciiLength || nameAsciiLength > MaxNickAsciiLength)
            {
                return false;
            }
            return true;
        }


        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// 특정 문자열이 길드명으로 사용할 수 있는 길이인지 검사한다.
        /// </summary>
        /// 
        /// <param name="name">문자열</param>
        /// 
        /// <returns>길드명으로 사용 가능(true) , 길드명으로 사용 불가능 (false)</returns>
        /// ------------------------------------------------------------------------------------------------
        public static bool IsValidLengthForGuildName(this string name)
        {
            // Same weighting with a range of 4 to 28: fourteen Hangul syllables pass at 28 and
            // fifteen fail at 30.
            int nameAsciiLength = GetTextByteCount(name);

            if (nameAsciiLength < MinGuildNameAsciiLength || nameAsciiLength > MaxGuildNameAsciiLength)
                return false;

            return true;
        }

        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// 길드 소개 Input 의 글자수 제한
        /// </summary>
        /// ------------------------------------------------------------------------------------------------
        public static bool IsValidLengthForDesc(this string name)
        {
            // Unlike the name checks this uses the plain character count, so 150 Hangul syllables
            // pass, and there is no minimum, so an empty description is accepted.
            var nameLength = name.Length;
            if (nameLength > MaxDescLength)
                return false;

            return true;
        }

        //limit for nickname
        static int MinNickAsciiLength = 4; //do compare if <
        static int MaxNickAsciiLength = 14; //do compare if >

        //limit for guildname
        static int MinGuildNameAsciiLength = 4;
        static int MaxGuildNameAsciiLength = 28;

        //limit for Description
        static int MaxDescLength = 150;

        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// 문자열의 바이트 수를 반환
        /// </summary>
        /// 
        /// <param name="text">바이트 수를 확인할 문자열</param>
        /// 
        /// <returns>해당 문자열의 바이트 수</returns>
        /// ------------------------------------------------------------------------------------------------
        public static int GetTextByteCount(this string text)
        {
            int byteCount = 0;
            foreach (char c in text)
            {
                // Every UTF-16 code unit below 128 counts 1 and any other counts 2, so "ab가" gives
                // 4, and a character outside the BMP, being two code units, counts 4. A null
                // string throws when enumerated.
                int CharCode = (int)c;
                if (CharCode < 128)
                    byteCount += 1;
                else
                    byteCount += 2;
            }
            return byteCount;
        }


        //{{{ ToString extensions
        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// MecanimObjectComponent.DummyType 문자열로 변환합니다.
        /// </summary>
        /// ------------------------------------------------------------------------------------------------
        public static MecanimObjectComponent.DummyType ToDummyType(this string aString)
        {
            // Null or empty maps to HeadDummy00 rather than failing.
            if (string.IsNullOrEmpty(aString))
                return MecanimObjectComponent.DummyType.HeadDummy00;

            // Enum.Parse throws ArgumentException on an unknown name, but a numeric string such as
            // "99" parses to an undeclared value, which the IsDefined check then reports.
            var dummyType = (MecanimObjectComponent.DummyType)Enum.Parse(typeof(MecanimObjectComponent.DummyType), aString);

            if (Enum.IsDefined(typeof(MecanimObjectComponent.DummyType), dummyType) == false)
                Debug.LogError("잘못된 SfxTargetType 이름 전달 : " + dummyType);

            return dummyType;
        }

        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// MecanimObjectComponent.SfxTargetType 문자열로 변환합니다.
        /// </summary>
        /// ------------------------------------------------------------------------------------------------
        public static MecanimObjectComponent.SfxTargetType ToSfxTargetType(this string aString)
        {
            // Null or empty defaults to Me; other strings follow the same Enum.Parse and IsDefined
            // path as ToDummyType.
            if (string.IsNullOrEmpty(aString))
                return MecanimObjectComponent.SfxTargetType.Me;

            var sfxType = (MecanimObjectComponent.SfxTargetType)Enum.Parse(typeof(MecanimObjectComponent.SfxTargetType), aString);

            if (Enum.IsDefined(typeof(MecanimObjectComponent.SfxTargetType), sfxType) == false)
                Debug.LogError("잘못된 SfxTargetType 이름 전달 : " + sfxType);

            return sfxType;
        }

        /// <summary>
        /// 모델 이름을 ChrID로 변환합니다.
        /// </summary>
        [Obsolete("런닝 중 연산이 아닌 Unity 컴파일 때 생각해 주어라.")]
        public static ChrID ToChrIDFromModelName(this string aString)
        {
            #region Check Parameters
            if (string.IsNullOrEmpty(aString))
                return ChrID.None;
            #endregion

            var jsonString = string.Empty;

            // Three model names are matched by substring to fixed ChrID names before the general
            // pattern is tried.
            if (aString.Contains("Model_05_Bossrisalvo"))
                jsonString = "Enemy700003";
            else if (aString.Contains("Model_05_Bossmimir"))
                jsonString = "Enemy620011";
            else if (aString.Contains("Model_05_Bossragnar"))
                jsonString = "EnemyTrial11010301";
            else
            {
                // Groups: 1 Model, 2 two digits, 3 name parts joined by underscores, 4 element, 5
                // optional Awa. The replacement keeps 5, 3, 4 in that order, so
                // Model_01_Knight_Fire_Awa becomes AwaKnightFire and then AwakenKnightFire, and
                // Model_01_Knight_Fire becomes KnightFire. The Awa replacement applies to every
                // occurrence, not only the prefix.
                var pattern = @"^(Model)_(\d\d)_([A-Z][a-z]*(?:_(?:[A-Z][a-z]*|\d+)+)*)_(None|Fire|Water|Wind|Light|Dark)(?:_(Awa))?$";
                jsonString = Regex.Replace(aString, pattern, "$5$3$4").Replace("Awa", "Awaken");
            }
            // A string that does not match the pattern passes through unchanged, so Enum.Parse
            // throws ArgumentException unless it already names a ChrID.
            return (ChrID)Enum.Parse(typeof(ChrID), jsonString);
        }

        /// <summary>
        /// ElementalType를 추출합니다. (같은 문자열이 인벤에 있기는 한데 어떻게 해야하나..ㅠ)
        /// </summary>
        [Obsolete("런닝 중 연산이 아닌 Unity 컴파일 때 생각해 주어라.")]
        public static ElementalType GetCharacterElementalType(this string aString)
        {
            #region Check Parameters
            if (string.IsNullOrEmpty(aString))
                return ElementalType.None;
            #endregion

            // Enum.GetNames returns the names ordered by value, and the first name that matches
            // wins.
            var elementalNames = Enum.GetNames(typeof(ElementalType));
            return elementalNames.Where(
                name =>
                {
                    // "\b"는 "_"를 단어 경계로 보지 않으므로 "_"까지 경계로 포함하여 단어의 앞뒤를 명확하게 끊어준다.
                    var pattern = "(?<=[\\W_])" + name + "(?=[\\W_]|$)";
                    // The lookbehind needs a separator before the name, so a name at the very
                    // start of the string is not found. Model_01_Knight_Fire gives Fire, and a
                    // string with no match gives default(ElementalType), the value 0.
                    return Regex.IsMatch(aString, pattern);
                })
            .Select(name => (ElementalType)Enum.Parse(typeof(ElementalType), name))
            .FirstOrDefault();
        }

        /// <summary>
        /// 어워큰인지 여부를 추출합니다. (같은 문자열이 인벤에 있기는 한데 어떻게 해야하나..ㅠ)
        /// 사식 어워큰은 "Awa"로 판정해서는 안된다. 이건 땜빵크션.
        /// </summary>
        [Obsolete("런닝 중 연산이 아닌 Unity 컴파일 때 생각해 주어라.")]
        public static bool IsCharacterNameAwaken(this string aString)
        {
            #region Check Parameters
            if (string.IsNullOrEmpty(aString))
                return false;
            #endregion

            // Awa must stand between separators or at the end, so Knight_Fire_Awa matches but
            // Knight_Awakened and a leading Awa_ do not.
            return Regex.IsMatch(aString, "(?<=[\\W_])Awa(?=[\\W_]|$)");
        }

        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// GameConstant.ElementalAwaFlag로 변환합니다.
        /// 그러한 string이 없을 경우 GameConstant.ElementalAwaFlag.None을 리턴합니다.
        /// </summary>
        /// ------------------------------------------------------------------------------------------------
        public static GameConstant.ElementalAwaFlag GetElementalAwaFlag(this string aString)
        {
            if (string.IsNullOrEmpty(aString))
                return GameConstant.ElementalAwaFlag.None;

            try
            {
                var value = 0;
                // Reads only the first three characters, so "002Attack" gives 2. A string shorter
                // than three throws ArgumentOutOfRangeException, which is caught below; a
                // non-numeric prefix makes TryParse fail and leaves value at 0, which is cast as
                // is.
                int.TryParse(aString.Substring(0, 3), out value);
                return (GameConstant.ElementalAwaFlag)value;
            }
            catch (FormatException fe)
            {
                DalnoTix.Log(fe.Message);
                return GameConstant.ElementalAwaFlag.None;
            }
            catch (ArgumentOutOfRangeException ae)
            {
                DalnoTix.Log(ae.Message);
                return GameConstant.ElementalAwaFlag.None;
            }
        }

        /// ------------------------------------------------------------------------------------------------
        /// <summary>
        /// GameConstant.ElementalAwaFlag을 animation event의 string parameter에 삽입합니다.
        /// GameConstant.ElementalAwaFlag가 None일 경우 값을 0으로 리턴합니다. 
        /// </summary>
        /// ------------------------------------------------------------------------------------------------
        public static string ToAnimationEventStringParameter(this string aString, GameConstant.ElementalAwaFlag emlmentalAwaFlag)
        {
            // D3 pads the flag to three digits, so flag 2 with "Attack" gives "002Attack", which
            // GetElementalAwaFlag reads back; values from 0 to 999 survive the round trip.
            return string.Format("{0:D3}{1}", (int)emlmentalAwaFlag, aString);
        }
        //}}}
    }
}
