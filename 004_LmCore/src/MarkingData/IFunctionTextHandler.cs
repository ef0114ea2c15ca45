using System;
using System.ComponentModel;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// ユーザー固有のファンクションコードの動作を定義するインターフェース
    /// </summary>
    public interface IFunctionTextHandler : IDataErrorInfo, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// ユーザー固有のファンクションコードの元データを取得または設定
        /// </summary>
        string Data { get; set; }

        /// <summary>
        /// ユーザー固有のファンクションコードの編集時にリターンキーを受け付けるかどうかを表す値を返す
        /// </summary>
        /// <returns>リターンキーを受け付けるかどうか</returns>
        bool IsAcceptsReturnForEdit();

        /// <summary>
        /// ユーザー固有のファンクションコードの解釈エラーを取得
        /// </summary>
        string TextErrors { get; }
    }

    /// <summary>
    /// ユーザー固有のファンクションコードの動作を定義するインターフェース
    /// </summary>
    public interface IFunctionTextHandlerComposite2D: IFunctionTextHandler, INotifyPropertyChanged, IDataErrorInfo, ICloneable
    {
        /// <summary>
        /// ユーザー固有のファンクションコードの解釈対象
        /// </summary>
        bool IsComposite { get; }

        /// <summary>
        /// ユーザー固有のファンクションコードのコンポジットデータ
        /// </summary>
        string CompositeData { get; set; }

        /// <summary>
        /// ユーザー固有のファンクションコードの編集時にリターンキーを受け付けるかどうかを表す値を返す
        /// </summary>
        /// <returns>リターンキーを受け付けるかどうか</returns>
        bool IsAcceptsReturnForEditComposite();
    }

    /// <summary>
    /// 任意文字置換のファンクションテキストオブジェクトの動作を定義するインターフェース
    /// </summary>
    public interface IFunctionTextInterpretable
    {
        /// <summary>
        /// ファンクションテキストオブジェクトの文字列解釈情報を取得します。
        /// </summary>
        /// <returns>ファンクションテキストオブジェクトの文字列解釈情報</returns>
        FuncCharInterpretedResults GetFuncCharInterpretedResults();

        /// <summary>
        /// ファンクションテキストオブジェクトの文字列解釈情報を更新します。
        /// </summary>
        void UpdateFuncCharInterpretedResults();
    }

    /// <summary>
    /// フィギュアゾーンが同じオブジェクトと共有する項目のインターフェース
    /// </summary>
    public interface IFunctionTextMarkObject : IFunctionTextInterpretable
    {
        /// <summary>
        /// ファンクションテキストオブジェクトの文字列解釈情報を取得します。
        /// </summary>
        /// <returns>ファンクションテキストオブジェクトの文字列解釈情報</returns>
        new FuncCharInterpretedResults GetFuncCharInterpretedResults();
    }
}
