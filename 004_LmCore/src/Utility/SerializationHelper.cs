/*
 * Moves marking data out of their owner and back in around serialization.
 * DetachSerializingDataFrom removes the selected items from the owner and returns them in an
 * ArrayList. After deserialization, the Get methods read that list back, and
 * AttachDeserializedDataTo re-adds the items with ID registration, event registration and change
 * notifications suppressed. ResetDeserializedData empties the list and nulls the caller's
 * reference.
 */
using LmCore.MarkingData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace LmCore.Utility
{
    internal static class SerializationHelper
    {
        internal static ArrayList DetachSerializingDataFrom<T>(this MarkingDataBase owner, IEnumerable container, Predicate<T> selector = null) where T : MarkingDataBase
        {
            if (owner != null && container != null)
            {
                // 対象データをSerialize対象リストに待避
                if (selector == null) selector = i => { return true; };
                // Materialized with ToArray before any Remove, so removing items from the owner
                // does not alter the sequence being iterated.
                T[] serializedDataArray = container
                    .OfType<T>()
                    .Where(i => selector(i))
                    .ToArray();
                if (0 < serializedDataArray.Count())
                {
                    foreach (var o in serializedDataArray)
                    {
                        owner.Remove(o);
                    }
                    return new ArrayList(serializedDataArray);
                }
            }
            // Null is returned both for null arguments and when nothing matches, never an empty
            // list.
            return null;
        }

        /// <summary>
        /// 指定したコンテナにデータがあるかを評価する
        /// </summary>
        /// <param name="serializedList">コンテナ</param>
        /// <returns>評価結果</returns>
        internal static bool HasSerializedData(this ArrayList serializedList)
        {
            return (null != serializedList) && (0 < serializedList.Count);
        }

        internal static IEnumerable<T> GetDeserializedDataFrom<T>(this ArrayList serializedList)
        {
            if (!(HasSerializedData(serializedList)))
            {
                return Enumerable.Empty<T>();
            }
            // OfType is lazy, so the result reads the list when it is enumerated; it must be
            // consumed before ResetDeserializedData clears the same list.
            return serializedList.OfType<T>();
        }

        internal static T GetFirstDeserializedDataFrom<T>(ArrayList serializedList)
        {
            T rv = default(T);
            if (HasSerializedData(serializedList))
            {
                rv = serializedList.OfType<T>().FirstOrDefault();
            }
            return rv;
        }

        internal static void ResetDeserializedData(ref ArrayList serializedList)
        {
            if (null != serializedList)
            {
                serializedList.Clear();
                // The parameter is passed by ref so that the caller's field itself becomes null.
                serializedList = null;
            }
        }

        internal static void AttachDeserializedDataTo<T>(this MarkingDataBase owner, MarkingDataBase.MarkingDataCollection<T> container, IEnumerable<T> newItems) where T : MarkingDataBase
        {
            // newItems is enumerated once for Count() and again by the loop below.
            if (owner != null && container != null && newItems != null && 0 < newItems.Count())
            {
                // 対象データをListに再登録
                bool skipIdRegistration = container.IsSkipIdRegistration;
                bool skipEventRegistration = container.IsSkipEventRegistration;
                try
                {
                    // The flags are set on container while the items are added through owner.Add.
                    // Both skip flags are restored to their saved values on both paths, but
                    // SuppressRaiseCollectionChanged is reset to false rather than to its earlier
                    // value.
                    container.IsSkipIdRegistration = true;    // ID登録を無効化
                    container.IsSkipEventRegistration = true;    // イベント登録を無効化
                    container.SuppressRaiseCollectionChanged = true;    // コレクション変更通知イベントを発火させない
                    foreach (var o in newItems)
                    {
                        owner.Add(o);
                    }
                    container.IsSkipIdRegistration = skipIdRegistration;    // ID登録を元に戻す
                    container.IsSkipEventRegistration = skipEventRegistration;    // イベント登録を元に戻す
                    container.SuppressRaiseCollectionChanged = false;    // コレクション変更通知イベント発火を元に戻す
                }
                catch
                {
                    container.IsSkipIdRegistration = skipIdRegistration;    // ID登録を元に戻す
                    container.IsSkipEventRegistration = skipEventRegistration;    // イベント登録を元に戻す
                    container.SuppressRaiseCollectionChanged = false;    // コレクション変更通知イベント発火を元に戻す
                    throw;
                }
            }
            return;
        }
    }
}
