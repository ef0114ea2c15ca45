/*
 * Supplies two fixed sets of character codes through a single lazily created instance: a block of
 * registered user characters and a list of control characters. Both methods build a new list on
 * every call, so a caller may change its result without affecting anyone else.
 */
using System.Collections.Generic;

namespace LmCore.Utility
{
    /// <summary>
    /// 文字コードのリストを管理するクラスです。
    /// </summary>
    public class CharacterCodeList
    {
        /// <summary>
        /// //NULL
        /// </summary>
        private const char NUL = '\xE010';

        /// <summary>
        /// //Unit Separator
        /// </summary>
        private const char US = '\xE02F';

        /// <summary>
        /// //Delete (-1バイト調整の為レンジ外になる)
        /// </summary>
        private const char DEL = '\xE031';

        /// <summary>
        /// //Function 1
        /// </summary>
        private const char FNC1 = '\xE032';

        /// <summary>
        /// 唯一のインスタンスを保持するフィールドです。
        /// </summary>
        private static CharacterCodeList instance = null;

        /// <summary>
        /// CharacterCodeListクラスのインスタンスを初期化します。
        /// </summary>
        private CharacterCodeList()
        {
        }

        /// <summary>
        /// 唯一のインスタンスを提供します。
        /// </summary>
        /// <returns>CharacterCodeListのインスタンス。</returns>
        public static CharacterCodeList GetInstance()
        {
            // Created on first use and reused afterwards; the instance holds no state.
            if (instance == null)
            {
                instance = new CharacterCodeList();
            }

            return instance;
        }

        /// <summary>
        /// 登録ユーザー文字のコレクションを返します。
        /// </summary>
        /// <returns>登録ユーザー文字。</returns>
        public IEnumerable<char> GetRegisteredUserCharacters()
        {
            // Fifty consecutive codes, with start inclusive and end exclusive, so the last code is
            // start + 49.
            int start = 0xE0BC;
            int end = start + 50;

            List<char> characters = new List<char>();
            for (int i = start; i < end; i++)
            {
                characters.Add((char)i);
            }

            return characters;
        }

        /// <summary>
        /// 制御文字のコレクションを返します。
        /// </summary>
        /// <returns>制御文字。</returns>
        public IEnumerable<char> GetControlCharacters()
        {
            List<char> characters = new List<char>();
            // NUL through US inclusive is one contiguous block of 32 codes.
            for (char ch = NUL; ch <= US; ch++)
            {
                characters.Add(ch);
            }
            // DEL and FNC1 are added separately after the block, so the result has 34 entries and
            // is not one contiguous range.
            characters.Add(DEL);
            characters.Add(FNC1);

            return characters;
        }
    }
}
