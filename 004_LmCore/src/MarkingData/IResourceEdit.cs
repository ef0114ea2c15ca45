using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// Editing state flags for a resource. All except CanEditParam can be set by callers.
    /// </summary>
    public interface IResourceEdit
    {
        /// <summary>
        /// リソースが編集中かどうかを取得します。
        /// </summary>
        bool IsEditing { get; set; }

        /// <summary>
        /// リソースのパラメータを編集できるかどうかを取得します
        /// </summary>
        bool CanEditParam { get; }

        /// <summary>
        /// リソースの変更を取得または設定します。
        /// </summary>
        bool ResourceUpdated { get; set; }

        /// <summary>
        /// リソースが他の編集可能なオブジェクトによって変更されたかを取得または設定する
        /// </summary>
        bool IsChangedByOtherObject { get; set; }

        /// <summary>
        /// リソースの使用時にエラーが発生したかどうかを取得または設定する
        /// </summary>
        bool IsGenerateError { get; set; }
    }

    /// <summary>
    /// Internal to this assembly. The old data arrives as object, so implementers must cast it
    /// themselves.
    /// </summary>
    internal interface IUpdateByUpdatedProperties
    {
        /// <summary>
        /// 更新プロパティーを利用して、編集情報を更新します。
        /// </summary>
        /// <param name="oldData">古いデータ。</param>
        void UpdateByUpdatedProperties(object oldData);
    }
}
