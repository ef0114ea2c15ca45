/*
 * Caches VecConvertParameter objects by key. Each one is created on demand through
 * VecConvertParameterFactory from the resource file that LogoFileRegistrationSpec reports as
 * registered for that key. GetInstance hands out one shared instance, so every caller shares its
 * single list of key and parameter pairs. GetParameter checks the registration before the cache,
 * so a key whose file is no longer registered loses its entry and gets null. The container owns
 * the cached parameters: Clear and ClearAll remove them and dispose them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using LmCore.MarkingData;
using LmCore.MarkingEdit;

namespace LmCore.Utility
{
    /// <summary>
    /// VecConvertParameter のキャッシュを保持するコンテナに関するユーティリティクラスです。
    /// </summary>
    internal class CachedVecConvertParameterContainer
    {
        /// <summary>
        /// 唯一のインスタンスを保持するフィールドです。
        /// </summary>
        private static CachedVecConvertParameterContainer instance;

        /// <summary>
        /// キャッシュを保持するリストです。
        /// </summary>
        private readonly List<Tuple<string, VecConvertParameter>> cachedItems;

        /// <summary>
        /// CachedVecConvertParameterContainerクラスのインスタンスを初期化します。
        /// </summary>
        [DebuggerStepThrough]
        private CachedVecConvertParameterContainer()
        {
            // Holds at most one entry per key, because the list is private and GetParameter adds
            // to it only after FindFromCache misses. Each lookup scans the whole list.
            this.cachedItems = new List<Tuple<string, VecConvertParameter>>();
        }

        /// <summary>
        /// 自身のインスタンスを返します。
        /// </summary>
        /// <returns></returns>
        [DebuggerStepThrough]
        internal static CachedVecConvertParameterContainer GetInstance()
        {
            // Created lazily on the first call; later calls return the same object and its cache.
            if (instance == null)
            {
                instance = new CachedVecConvertParameterContainer();
            }
            return instance;
        }

        /// <summary>
        /// キーからベクトルデータ変換パラメータを取得します。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="rootFile"></param>
        /// <returns></returns>
        internal VecConvertParameter GetParameter(string key, RootFile rootFile)
        {
            // A null or empty key yields null without touching the registration or the cache.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            var spec = LogoFileRegistrationSpec.GetInstance();
            // A null rootFile passes null resource files to GetRegisteredFile.
            var resourceFiles = rootFile?.ResourceFilesInternal;
            var resourceFile = spec.GetRegisteredFile(key, resourceFiles);
            // For an unregistered key, any cached parameter is evicted and disposed so it cannot
            // be served later, and then null is returned.
            if (resourceFile == null)
            {
                this.Clear(key);
                return null;
            }

            // On a hit the shared cached instance is returned. It stays owned by the cache and is
            // disposed by Clear or ClearAll.
            var cachedItem = this.FindFromCache(key);
            if (cachedItem != null)
            {
                return cachedItem.Item2;
            }

            var filepath = resourceFile.Filepath;
            var innerFilepath = resourceFile.InnerFilepath;
            VecConvertParameter newParameter = null;
            try
            {
                newParameter = VecConvertParameterFactory.GetInstance().Create(filepath, innerFilepath, resourceFile, rootFile, FunctionLimitChecker.Current);
            }
            catch
            {
                newParameter?.Dispose();
                throw;
            }
            // Only a successfully created parameter gets here. If Create throws, the exception
            // propagates and the key stays uncached, so the next call tries to create it again.
            this.cachedItems.Add(Tuple.Create(key, newParameter));
            return newParameter;
        }

        /// <summary>
        /// キーに対応したキャッシュを削除します。
        /// </summary>
        /// <param name="key"></param>
        internal void Clear(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            // The entry is removed before it is disposed, so later lookups cannot return the
            // disposed parameter.
            var item = this.FindFromCache(key);
            if (item != null)
            {
                this.cachedItems.Remove(item);
                var parameter = item.Item2;
                parameter?.Dispose();
            }
        }

        /// <summary>
        /// 全てのキャッシュを削除します。
        /// </summary>
        internal void ClearAll()
        {
            var count = this.cachedItems.Count;
            if (0 < count)
            {
                // Takes a snapshot and empties the list before disposing, so the list is already
                // empty when each Dispose runs.
                var array = this.cachedItems.ToArray();
                this.cachedItems.Clear();
                foreach (var item in array)
                {
                    var parameter = item.Item2;
                    parameter?.Dispose();
                }
            }
        }

        /// <summary>
        /// キャッシュ済みのアイテムからキーに対応したアイテムを探して返します。
        /// </summary>
        /// <param name="key"></param>
        /// <returns>アイテムが見つからなかった場合は null。</returns>
        private Tuple<string, VecConvertParameter> FindFromCache(string key)
        {
            // Keys are matched with StringHelper.CompareOrdinalIgnoreCase, and the first match
            // wins. Null on a miss is what GetParameter and Clear test for.
            return this.cachedItems.FirstOrDefault(i => StringHelper.CompareOrdinalIgnoreCase(i.Item1, key));
        }
    }
}
