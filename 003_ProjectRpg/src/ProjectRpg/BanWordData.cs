/*
 * ScriptableObject that holds four ban-word lists and matches strings against them. A text asset
 * fills the lists one line per entry, and the main loader sorts each line by its asterisk markers
 * and separators. CreateDataLists empties the lists; the loaders only append, so loading the same
 * asset twice duplicates its entries. IsValidWord tests a string as a whole, while IsValidText
 * also splits it into pieces and tests each piece against the prefix and whole-word lists. Input
 * is lowercased for those checks but list entries are not, and the name list is compared against
 * the input as given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectRpg
{
    public class BanWordData : ScriptableObject
    {
        [SerializeField] private List<string> m_wholeWordList;
        [SerializeField] private List<string> m_prefixWordList;

        [SerializeField] private List<string> m_containWordList;

        [SerializeField] private List<string> m_nameBanWordList;

        /// <summary>
        /// Only line breaks split the data file, so a single entry may itself contain spaces or
        /// punctuation.
        /// </summary>
        private static readonly char[] SeparatingCharsForBanWordData = {'\n', '\r'};
        /// <summary>
        /// Word boundaries, used both when loading, to spot multi-word entries, and in IsValidText,
        /// to split the input.
        /// </summary>
        private static readonly char[] SeparatingChars = {' ', '\n', '\r', ',', '?', ':', '~', '/', '.'};


        /// <summary>
        /// Replaces all four lists with new empty ones, discarding any serialized or previously
        /// loaded entries.
        /// </summary>
        public void CreateDataLists()
        {
            m_wholeWordList = new List<string>();
            m_prefixWordList = new List<string>();
            m_containWordList = new List<string>();

            m_nameBanWordList = new List<string>();
        }

        /// <summary>
        /// Each line goes to one list according to its asterisks: "*abc*" becomes the contain entry
        /// "abc", and "abc*" becomes the prefix entry "abc". A line with no trailing asterisk
        /// becomes a whole-word entry, or a contain entry if it holds a separator. Entries are
        /// stored exactly as written.
        /// </summary>
        public void LoadBanWordData(TextAsset textAsset)
        {
            string[] lines = textAsset.text.Split(SeparatingCharsForBanWordData);

            foreach (string line in lines)
            {
                // Splitting on both \r and \n leaves an empty string between them in CRLF text;
                // those empty strings are skipped here.
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                if (!line.EndsWith("*"))
                {
                    string[] separatedBanWords = line.Split(SeparatingChars);

                    // A line with a separator is kept as a substring entry, because IsValidText
                    // compares whole words only against separator-free pieces, so a phrase there
                    // could never match. For example, "bad word" goes to the contain list.
                    if (separatedBanWords.Length > 1)
                    {
                        Debug.Log("ban word phrase : " + line);
                        m_containWordList.Add(line);
                    }
                    else
                    {
                        m_wholeWordList.Add(line);                        
                    }

                    continue;
                }

                // The line ends with an asterisk; if it also starts with one, both are trimmed:
                // "*xyz*" (length 5) gives Substring(1, 3) = "xyz".
                if (line.StartsWith("*"))
                {
                    m_containWordList.Add(line.Substring(1, line.Length - 2));
                }
                else
                {
                    // Only the trailing asterisk is removed: "xyz*" gives "xyz".
                    m_prefixWordList.Add(line.Substring(0, line.Length - 1));
                }
            }
        }

        /// <summary>
        /// Every nonempty line is added verbatim to the name list, with no asterisk handling.
        /// </summary>
        public void LoadBanWordDataToNameWordList(TextAsset textAsset)
        {
            string[] lines = textAsset.text.Split(SeparatingCharsForBanWordData);

            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                m_nameBanWordList.Add(line);
            }
        }

        /// <summary>
        /// Every nonempty line, asterisks included, is added verbatim as a substring entry.
        /// </summary>
        public void LoadBanWordDataToContainWordList(TextAsset textAsset)
        {
            string[] lines = textAsset.text.Split(SeparatingCharsForBanWordData);
            
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                
                m_containWordList.Add(line);
            }
        }

        /// <summary>
        /// Any hit returns false. The name check uses the original casing. The other three checks
        /// run on the whole lowercased string, so here the prefix and whole-word checks see the
        /// full input, not its separate words.
        /// </summary>
        public bool IsValidWord(string word, bool isName)
        {
            if (isName && CheckNameBanWordList(word))
            {
                return false;
            }

            string lowerCaseWord = word.ToLower();

            if (CheckContainWordList(lowerCaseWord))
            {
                return false;
            }

            if (CheckPrefixWordList(lowerCaseWord))
            {
                return false;
            }

            if (CheckWholeWordList(lowerCaseWord))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Substring entries are checked against the whole lowercased text, and prefix and
        /// whole-word entries against each piece. For example, with the prefix entry "foo", "hi
        /// foobar" splits into "hi" and "foobar" and fails on the second piece.
        /// </summary>
        public bool IsValidText(string text, bool isName)
        {
            if (isName && CheckNameBanWordList(text))
            {
                return false;
            }

            string lowerCaseText = text.ToLower();

            if (CheckContainWordList(lowerCaseText))
            {
                return false;
            }

            // Splits the original text and lowercases each piece afterwards; consecutive
            // separators produce empty pieces.
            string[] words = text.Split(SeparatingChars);

            foreach (string word in words)
            {
                string lowerCaseWord = word.ToLower();

                if (CheckPrefixWordList(lowerCaseWord))
                {
                    return false;
                }

                if (CheckWholeWordList(lowerCaseWord))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CheckContainWordList(string word)
        {
            for (int i = 0; i < m_containWordList.Count; i++)
            {
                if (word.Contains(m_containWordList[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckPrefixWordList(string word)
        {
            for (int i = 0; i < m_prefixWordList.Count; i++)
            {
                if (word.StartsWith(m_prefixWordList[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckWholeWordList(string word)
        {
            for (int i = 0; i < m_wholeWordList.Count; i++)
            {
                if (word.Equals(m_wholeWordList[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rejects a name that starts or ends with any entry. For example, the entry "gm" rejects
        /// both "gmKing" and "bigm". The comparison is case-sensitive because callers pass the name
        /// unlowered.
        /// </summary>
        bool CheckNameBanWordList(string word)
        {
            for (int i = 0; i < m_nameBanWordList.Count; i++)
            {
                if (word.StartsWith(m_nameBanWordList[i]))
                {
                    return true;
                }

                if (word.EndsWith(m_nameBanWordList[i]))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
