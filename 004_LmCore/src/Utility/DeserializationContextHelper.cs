/*
 * Lets code that only holds a StreamingContext use a DeserializationContext stored in its Context:
 * reading the usage, queueing delay-initialize items and getting working directories. Each method
 * falls back quietly when Context holds something else or null.
 */
using System.Runtime.Serialization;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    public static class DeserializationContextHelper
    {
        /// <summary>
        /// Unlike the other two methods, this is a plain static call, not an extension; without a
        /// DeserializationContext the usage defaults to LocalData.
        /// </summary>
        public static DeserializationUsage ConvertToUsage(StreamingContext context)
        {
            return !(context.Context is DeserializationContext deserializationContext)
                ? DeserializationUsage.LocalData
                : deserializationContext.Usage;
        }

        /// <summary>
        /// 遅延初期化オブジェクトを追加する。
        /// デシリアライズ完了後に順次展開していくため、展開順序については保証しない。
        /// 基本的に遅延初期化オブジェクトは依存関係がないものとする。
        /// （想定するのはテンプレートＯＬＥ機能で使われる画像データキャッシュ）
        /// </summary>
        /// <param name="context">デシリアライズコンテキスト</param>
        /// <param name="item">遅延初期化オブジェクト</param>
        internal static void AddDelayInitializeItem(this StreamingContext context, IDelayInitializeItem item)
        {
            // Without a DeserializationContext the item is dropped, so it is never initialized
            // later.
            if (!(context.Context is DeserializationContext deserializationContext))
            {
                return;
            }

            deserializationContext.DelayInitializeItems.Add(item);
        }

        /// <summary>
        /// デシリアライズ中の作業ディレクトリを準備する。
        /// </summary>
        /// <param name="context">デシリアライズコンテキスト</param>
        /// <param name="type">作業ディレクトリの種類</param>
        /// <returns>作業ディレクトリのファイルパス</returns>
        public static string PrepareWorkingDirectory(this StreamingContext context, ResourceType type)
        {
            // An empty string, not an exception, tells the caller that no directory is available.
            if (!(context.Context is DeserializationContext deserializationContext))
            {
                return string.Empty;
            }

            return deserializationContext.PrepareWorkingDirectory(type);
        }
    }
}
