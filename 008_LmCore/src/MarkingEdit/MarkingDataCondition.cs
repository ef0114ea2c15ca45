/*
 * Tracks with a single shared counter whether saving edits to the information memory is in
 * progress. BeginEditing and EndEditing change the count through Interlocked, so overlapping or
 * nested saves add up. IsEditing stays true until every BeginEditing has been matched by an
 * EndEditing.
 */
using System.Diagnostics;
using System.Threading;

namespace LmCore.MarkingEdit
{
    public class MarkingDataCondition
    {
        #region Singleton

        private static MarkingDataCondition instance;
        [DebuggerStepThrough]
        private MarkingDataCondition()
        {
        }

        /// <summary>
        /// シングルトンインスタンスを、遅延生成および取得します。
        /// </summary>
        /// <returns>シングルトンインスタンス</returns>
        [DebuggerStepThrough]
        public static MarkingDataCondition GetInstance()
        {
            // 遅延生成
            instance ??= new MarkingDataCondition();

            return instance;
        }

        #endregion

        private long _editingCount;


        /// <summary>
        /// 情報メモリへの保存（編集反映）を実施中か取得します。
        /// </summary>
        public bool IsEditing
        {
            get => Interlocked.Read(ref _editingCount) != 0;
        }

        internal void BeginEditing()
        {
            Interlocked.Increment(ref _editingCount);
        }

        internal void EndEditing()
        {
            Interlocked.Decrement(ref _editingCount);
        }
    }
}
