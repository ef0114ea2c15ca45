/*
 * Keeps a retired settings type loadable. The class stays serializable with its dictionary field,
 * while every member is marked Obsolete as an error, so any code reference fails to compile. Its
 * properties return fixed values (false, null, false), and the CanResist setter discards its
 * input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    [Serializable()]
    public class SystemReserveSetting3 : SettingBase, IChagedProperty
    {
        #region Private Fields

        /// <summary>
        /// The only field without NonSerialized, so it is the one that takes part in serialization;
        /// the other two are never written.
        /// </summary>
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private Dictionary<string, int> dict = null;

        [NonSerialized()]
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private readonly List<string> changedProperty;

        [NonSerialized()]
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        private readonly bool canResist;

        #endregion


        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        public SystemReserveSetting3(MarkingDataBase scope)
            : base(scope, SettingType.SystemReserveSetting)
        {
        }

        #region Public Properties

        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        [Browsable(false)]
        public bool Overrided { get { return false; } }

        /// <summary>
        /// オーバーライト時に保存するプロパティのリスト
        /// </summary>
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        [Browsable(false)]
        public List<string> ChangedProperty { get { return null; } }

        /// <summary>
        /// 変更されたプロパティの記録
        /// </summary>
        [Obsolete("システム予約(表示用)は削除したが環境設定データの一部であるため互換を保つために残す", true)]
        [Browsable(false)]
        public bool CanResist { get { return false; } set { } }
        #endregion

    }
}
