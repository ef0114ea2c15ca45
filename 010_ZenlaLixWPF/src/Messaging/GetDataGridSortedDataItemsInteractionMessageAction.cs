/*
 * Returns a run of consecutive items from the associated DataGrid, taken in the grid's current
 * display order, which already includes sorting and filtering. The message names a start item and
 * a count. The result is null when the request cannot be placed, and an empty list when too few
 * rows follow the start item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using Livet.Behaviors.Messaging;
using Livet.Messaging;
using Navi.Messaging;

namespace ZenlaLix.WPF.Messaging
{
    /// <summary>
    /// データグリッドの表示順に従ってソートされたデータ一覧を取得するメッセージアクション
    /// </summary>
    public class GetDataGridSortedDataItemsInteractionMessageAction :
        InteractionMessageAction<DataGrid>
    {
        public GetDataGridSortedDataItemsInteractionMessageAction()
        {
        }

        /// <summary>
        /// メッセージをViewに反映します。
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <remarks>InvokeActionメソッドを通じて実行されます。</remarks>
        protected override void InvokeAction(InteractionMessage message)
        {
            // The response type must be IList; a null payload leaves the response unchanged.
            if (message is GenericResponsiveInteractionMessage<GetDataGridSortedDataItemsMessageArgs, IList> casted)
            {
                GetDataGridSortedDataItemsMessageArgs info = casted.Value;
                if (info != null)
                {
                    casted.Response = GetSortedDataItems(
                        info.StartData, info.Count);
                }
            }
        }

        /// <summary>
        /// Example: 10 rows, start item at index 7. A count of 3 returns items 7, 8 and 9, while a
        /// count of 4 returns an empty list because 10 &lt; 11.
        /// </summary>
        private IList GetSortedDataItems(object startData, int count)
        {
            DataGrid dataGrid = AssociatedObject;
            // The grid, the start item and a non-zero count are all required; otherwise the result
            // is null.
            if (dataGrid == null) return null;
            // 入力チェック
            if (startData == null || count == 0) return null;

            // 取得開始位置の取得
            int startIndex = dataGrid.Items.IndexOf(startData);
            // A start item that is not in the current view, for example because it is filtered
            // out, gives null.
            if (startIndex < 0) return null;
            // Items.Count reflects the filtered view, not the source collection.
            int rowCount = dataGrid.Items.Count;
            // The request is all-or-nothing: a partial list is never returned. A negative count
            // passes this check, skips the loop, and yields an empty list.
            if (rowCount < startIndex + count)
            {
                // 指定の数を取得できないので、空のリストを返す
                return new List<object>();
            }

            var result = new List<object>();
            // 行の取得
            for (int i = 0; i < count; i++)
            {
                // GetItemAt reads by view position, so the order follows the column sort shown to
                // the user.
                object item = dataGrid.Items.GetItemAt(startIndex + i);
                result.Add(item);
            }

            return result;
        }
    }
}
