/*
 * Extension methods for DispatcherCollectionEx that pair removal with disposal and bracket bulk
 * changes in BeginUpdate/EndUpdate. When a bulk change or sort throws, the collection is ended,
 * emptied and abandoned before the exception is rethrown; items are disposed during emptying
 * unless told otherwise. Null collections are skipped, though RemoveWithDispose still disposes the
 * item.
 */
using System;
using System.Collections;
using System.Linq;

using LmCore.Utility;

namespace Navi.Utilities
{
	public static class DispatcherCollectionExtensionMethods
	{
		/// <summary>
		/// Dispose 可能なコレクションに対しての Replace を提供します。
		/// Replace した以前の値は Dispose されます。
		/// </summary>
		public static void ReplaceWithDispose<T>(this DispatcherCollectionEx<T> collection, int index, T newItem)
			where T : IDisposable
		{
			if (null != collection)
			{
				var oldItem = collection[index];

				// The old item is disposed only after the new one is in place, so the collection
				// never holds a disposed item.
				collection[index] = newItem;

				if (null != oldItem)
					oldItem.Dispose();
			}
		}

		/// <summary>
		/// Dispose 可能なコレクションに対しての Remove を提供します。
		/// Remove したインスタンスは Dispose されますが、
		/// もしコレクションに格納されていなかった場合でも Dispose されます。
		/// </summary>
		public static void RemoveWithDispose<T>(this DispatcherCollectionEx<T> collection, T item)
			where T : IDisposable
		{
			if (null != collection)
				collection.Remove(item);

			if (null != item)
				item.Dispose();
		}

		/// <summary>
		/// Dispose 可能なコレクションに対しての Clear を提供します。
		/// Clear したすべての要素は Dispose されます。
		/// </summary>
		public static void ClearWithDispose<T>(this DispatcherCollectionEx<T> collection)
			where T : IDisposable
		{
			if (null != collection)
			{
				var count = collection.Count;
				if (0 < count)
				{
					// Takes a snapshot first so items are disposed after they have left the
					// collection.
					var array = collection.ToArray();

					collection.Clear();

					foreach (var item in array)
					{
						if (null != item)
							item.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Item の Dispose が必要かどうかを引数で指定できる点を除いて、
		/// BeginUpdate... EndUpdate を囲んだ処理と等価です。
		/// </summary>
		public static void Update<T>(this DispatcherCollectionEx<T> collection, Action<DispatcherCollectionEx<T>> action, bool doDisposeItems = true)
		{
			if (null == collection || null == action)
				return;

			try
			{
				collection.BeginUpdate();

				action(collection);

				// EndUpdate is called on both paths, and before cleanup in the failure path, so
				// the collection leaves update mode before Clear runs.
				collection.EndUpdate();
			}
			catch
			{
				collection.EndUpdate();

				ClearCore(collection, doDisposeItems);

				collection.Abandon();

				throw;
			}
		}

		public static void Sort<T>(this DispatcherCollectionEx<T> collection, IComparer comparer)
		{
			if (null == collection || null == comparer)
				return;

			if (0 < collection.Count) // Count == 0 のときに Sort するのは意味が無いため省く
			{
				try
				{
					collection.BeginUpdate();

					// ArrayList.Adapter wraps the collection without copying, so the sort reorders
					// it in place through its indexer.
					ArrayList.Adapter(collection).Sort(comparer);

					collection.EndUpdate();
				}
				catch
				{
					collection.EndUpdate();

					ClearCore(collection, doDispose: true);

					collection.Abandon();

					throw;
				}
			}
		}

		/// <summary>
		/// 引数で指定した Action の実行に例外が発生した場合などに、コレクションのインスタンス本体を使い物にならないものにできる、
		/// Abandon が実行される点を除いて、
		/// try { action() } finally { collection.Abandon() } と等価です。
		/// </summary>
		public static void Abandon<T>(this DispatcherCollectionEx<T> collection, Action action, bool doDisposeItems = true)
		{
			if (null == collection || null == action)
				return;

			try
			{
				action();
			}
			finally
			{
				// Runs whether or not action throws, so the collection is always cleared and
				// abandoned on return.
				ClearCore(collection, doDisposeItems);

				collection.Abandon();
			}
		}

		private static void ClearCore<T>(DispatcherCollectionEx<T> collection, bool doDispose)
		{
			var count = collection.Count;
			if (0 < count)
			{
				var array = collection.ToArray();

				collection.Clear();

				if (doDispose)
				{
					foreach (var item in array)
					{
						// T is unconstrained here, so disposal is checked per item; for example,
						// strings are cleared but not disposed.
						if (item is IDisposable disposable)
							disposable.Dispose();
					}
				}
			}
		}
	}
}
