/*
 * Describes changes to the management numbers of marking items. Each change info stores a type
 * name, a name, and the old and new numbers, and formats them for display through a resource
 * string. The event args carry a list of these infos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmData;
using LmData.Properties;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// アイテムの管理No変更状況を保持するクラスを表します。
    /// </summary>
    public class MarkingObjectNumberChangeInfo
    {
        internal MarkingObjectNumberChangeInfo(string typeName, string name, int oldNumber, int newNumber)
        {
            TypeName = typeName;
            Name = name;
            OldNumber = oldNumber;
            NewNumber = newNumber;
        }


        internal string TypeName { get; private set; }

        internal string Name { get; private set; }

        internal int OldNumber { get; private set; }

        internal int NewNumber { get; private set; }


        /// <summary>
        /// このインスタンスを表す<see cref="string"/>型のインスタンスを取得します。
        /// </summary>
        /// <returns>インスタンスを表す<see cref="string"/>型のインスタンス。</returns>
        public override string ToString()
        {
            // The first format argument is always empty. TypeName is used only in place of a null
            // or empty Name.
            var typeName = string.Empty;
            var name = Name;

            // Nameが空の場合、TypeNameを使用する
            if (string.IsNullOrEmpty(name))
            {
                // Example: Name "", TypeName "Text", numbers 3 to 5: the format receives ("",
                // "Text", 3, 5).
                name = TypeName;
            }

            // Name + 変更情報のマーキングオブジェクト管理No情報文字列を作成する
            return string.Format(Resources.RES_MarkingObjectNumberChangeInfoFormat,
                typeName, name, OldNumber, NewNumber);
        }
    }


    /// <summary>
    /// アイテムの管理Noが変更された場合に発生するイベントに付随する情報を保持するクラスを表します。
    /// </summary>
    public class MarkingObjectNumberChangedEventArgs : EventArgs
    {
        #region コンストラクタ

        internal MarkingObjectNumberChangedEventArgs(IEnumerable<MarkingObjectNumberChangeInfo> infoList)
        {
            // A null list becomes empty. A non-null sequence is copied into a new list, so later
            // changes to the source do not show in ChangeInfo.
            ChangeInfo = (infoList != null) ? infoList.ToList() : new List<MarkingObjectNumberChangeInfo>();
        }

        #endregion


        #region 公開プロパティ

        /// <summary>
        /// 管理No変更状況を保持するクラスのインスタンスのリストを取得します。
        /// </summary>
        public IEnumerable<MarkingObjectNumberChangeInfo> ChangeInfo { get; private set; }

        #endregion
    }
}
