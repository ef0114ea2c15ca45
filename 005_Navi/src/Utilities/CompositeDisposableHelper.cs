/*
 * Keeps named IDisposable entries in a LivetCompositeDisposable by wrapping each one in a
 * TaggedDisposable. AddTaggedDisposable creates the container on demand through its ref parameter
 * and refuses duplicate tags. GetTaggedDisposable returns the wrapped item of the first match, and
 * RemoveTaggedDisposable takes out every match and can dispose it. SafeDispose disposes all
 * entries and then the container.
 */
using Livet;
using System;
using System.Linq;
using System.Collections.Generic;
using LmCore.Utility;
namespace Navi.Utilities
{
    internal static class CompositeDisposableHelper
    {
        public static void AddTaggedDisposable(ref LivetCompositeDisposable disposables, string tag, IDisposable taggedTartget)
        {
            string tagResolved = tag ?? string.Empty;
            // A null or empty tag makes the call a no-op even when disposables is null, so no
            // container is created in that case.
            if (string.IsNullOrEmpty(tagResolved))
            {
                return;
            }
            if (disposables == null)
            {
                // The new container is assigned through ref, so it lands in the caller's field. It
                // cannot already hold the tag, so the duplicate check is skipped.
                disposables = new LivetCompositeDisposable();
            }
            else
            {
                int count = disposables.OfType<TaggedDisposable>()
                    .Where(d => StringHelper.CompareOrdinal(tagResolved, d.Tag ?? string.Empty)).Count();
                // A tag that is already present throws ArgumentException instead of adding a
                // second entry under the same tag.
                if (0 < count)
                {
                    throw new ArgumentException($"指定されたtag({tagResolved})はすでに存在します。");
                }
            }

            // A null target adds nothing, even though the container may already have been created
            // above.
            if (taggedTartget!=null)
            {
                TaggedDisposable taggedDisposable = new TaggedDisposable(tagResolved, taggedTartget);
                disposables.Add(taggedDisposable);
            }
        }
        public static void RemoveTaggedDisposable(LivetCompositeDisposable disposables, string tag, bool dispose = true)
        {
            string tagResolved = tag ?? string.Empty;
            if (string.IsNullOrEmpty(tagResolved))
            {
                return;
            }
            if (disposables != null)
            {
                // Every entry with the tag is collected into an array first, so the container is
                // not changed while the query is still reading it.
                TaggedDisposable[] removal = disposables.OfType<TaggedDisposable>()
                    .Where(d => StringHelper.CompareOrdinal(tagResolved, d.Tag ?? string.Empty)).ToArray();
                foreach (TaggedDisposable r in removal)
                {
                    disposables.Remove(r);
                    if (dispose)
                    {
                        r.Dispose();
                    }
                }
            }
        }
        public static void SafeDispose(this LivetCompositeDisposable disposables)
        {
            if (disposables==null)
            {
                return;
            }
            // Any exception is swallowed. If an item throws, the items after it in the snapshot
            // are not disposed and the container's own Dispose is not reached.
            try
            {
                // The container is snapshotted and then cleared, so the loop disposes the items
                // and the container's Dispose finds nothing left to dispose again.
                IDisposable[] items = disposables.ToArray();//lambdaなしのためにあえてArray
                disposables.Clear();
                foreach (var disposable in items)
                {
                    disposable.Dispose();
                }
                disposables.Dispose();

            }catch
            {
            }
        }

        /// <summary>
        /// 指定したtagの最初のデータを返す
        /// </summary>
        /// <param name="tag"></param>
        /// <returns>nullreturn：指定したtagなし or tagを指定していない</returns>
        public static IDisposable GetTaggedDisposable(LivetCompositeDisposable disposables, string tag)
        {
            //内容of文字列がないなら意味がない
            string resolvedTag = tag ?? string.Empty;
            if (string.IsNullOrEmpty(resolvedTag))
            {
                return null;
            }
            if (disposables !=null)
            {
               TaggedDisposable taggedDisposable = disposables.OfType<TaggedDisposable>()
                    .Where(d => StringHelper.CompareOrdinal(resolvedTag, d.Tag ?? string.Empty))?.FirstOrDefault();
               // Returns the wrapped item, not the TaggedDisposable. Once that wrapper has been
               // disposed its Item is null, so null comes back.
               return taggedDisposable?.Item;
            }else
            {
                return null;
            }
        }

        public class TaggedDisposable : IDisposable
        {
            private bool disposed;

            public TaggedDisposable(string tag,IDisposable item)
            {
                this.Tag = tag;
                this.Item = item;
            }


            public string Tag { get; private set; }
            internal IDisposable Item { get; private set; }

            #region Dispose

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (!disposed)
                {
                    try
                    {
                        if (disposing && Item != null)
                        {
                            Item.Dispose();
                            Item = null;
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // This runs in finally, so an item that throws still leaves the wrapper
                        // marked disposed and it is never retried. A call with disposing false
                        // only sets the flag.
                        disposed = true;
                    }
                }
            }

            #endregion
        }
    }
}
