/*
 * Scopes one save period on a MarkingDataCondition: construction calls BeginEditing and Dispose
 * calls EndEditing, so a using block keeps IsEditing true while it runs. A null target makes both
 * steps do nothing.
 */
using System;
using LmCore.MarkingData;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// 情報メモリへの保存（編集反映）を行う保存スコープを表します。
    /// </summary>
    public class MarkingDataEditingRegion : IDisposable
    {
        private MarkingDataCondition _target;

        /// <summary>
        /// <see cref="MarkingDataEditingRegion"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public MarkingDataEditingRegion(MarkingDataCondition target)
        {
            _target = target;
            _target?.BeginEditing();
        }

        /// <summary>
        /// このインスタンスによって使用されているすべてのリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            try
            {
                _target?.EndEditing();
                // Clearing the target makes any later Dispose call skip EndEditing, so each region
                // decrements the count at most once.
                _target = null;
            }
            catch
            {
            }

            GC.SuppressFinalize(this);
        }
    }
}
