/*
 * Contracts for data given automatically assigned numbers, and for classes whose values may be
 * overridden, reporting override state and changed property names.
 */
using System.Collections.Generic;

namespace LmCore.MarkingData
{
	using LmCore.Utility;

	/// <summary>
	/// 自動採番を採用したデータが実装する
	/// </summary>
	public interface IAutoNumberingSupported
	{
		/// <summary>
		/// Both get and set are required, so numbering code can read and assign the number.
		/// </summary>
		int ID
		{
			get;
			set;
		}
	}

    /// <summary>オーバライドされ得る値を含んだクラスが実装する</summary>
    public interface IChagedProperty
    {
        /// <summary>どこかでオーバライドされているかを判定します。</summary>
        bool Overrided{ get;}

        /// <summary>オーバライドされているプロパティ名</summary>
        List<string> ChangedProperty { get; }

        /// <summary>
        /// データ登録可能か否か
        /// </summary>
        bool CanResist { get; set;}
    }
}
