/*
 * Caches one XmlSerializer per type in a single shared factory and uses it to write objects to XML
 * files and read them back. Serialize looks up the serializer by the object's runtime type, while
 * Deserialize looks it up by T. Both go through the same locked dictionary, so each type's
 * serializer is built once and then reused by every caller and thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace LmCore.Utility
{
    /// <summary>
    /// <see cref="XmlSerializer"/> を型ごとに一度だけ作成して使い回すファクトリーです。
    /// </summary>
    public sealed class XmlSerializerFactoryEx
    {
        /// <summary>
        /// Created eagerly when the class is first used; GetInstance hands out this one object, so
        /// every caller shares the same cache.
        /// </summary>
        private static readonly XmlSerializerFactoryEx instance = new XmlSerializerFactoryEx();
        /// <summary>
        /// Keyed by Type, and entries are never removed, so a serializer lives as long as the
        /// process.
        /// </summary>
        private readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

        private XmlSerializerFactoryEx()
        {
        }

        /// <summary>
        /// 唯一のインスタンスを取得します。
        /// </summary>
        public static XmlSerializerFactoryEx GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 指定した型のシリアライザーを取得します。
        /// </summary>
        /// <param name="type">シリアル化する型。</param>
        /// <returns>シリアライザー。</returns>
        public XmlSerializer CreateSerializer(Type type)
        {
            // Dictionary is not thread-safe. Without the lock, two threads could both miss on the
            // same type, and the second Add would throw on the duplicate key.
            lock (this.serializers)
            {
                if (!this.serializers.TryGetValue(type, out var serializer))
                {
                    serializer = new XmlSerializer(type);
                    this.serializers.Add(type, serializer);
                }

                return serializer;
            }
        }
    }

    /// <summary>
    /// XML ファイルへのシリアル化と逆シリアル化を行います。
    /// </summary>
    public static class XmlSerializationUtil
    {
        /// <summary>
        /// オブジェクトを XML ファイルに書き出します。
        /// </summary>
        /// <param name="path">ファイルのパス。</param>
        /// <param name="obj">書き出すオブジェクト。</param>
        public static void Serialize(string path, object obj)
        {
            ThrowIf.Null(obj, nameof(obj));
            // The key is obj.GetType(), not a declared type, so an instance of a derived class
            // gets its own cache entry.
            var serializer = XmlSerializerFactoryEx.GetInstance().CreateSerializer(obj.GetType());
            // FileMode.Create truncates an existing file or creates a new one.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                serializer.Serialize(stream, obj);
            }
        }

        /// <summary>
        /// XML ファイルからオブジェクトを読み込みます。
        /// </summary>
        /// <typeparam name="T">読み込む型。</typeparam>
        /// <param name="path">ファイルのパス。</param>
        /// <returns>読み込んだオブジェクト。ファイルが無いか読み込めない場合は null。</returns>
        public static T Deserialize<T>(string path) where T : class
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }

            try
            {
                var serializer = XmlSerializerFactoryEx.GetInstance().CreateSerializer(typeof(T));
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    // The `as` cast yields null when the deserialized object is not a T.
                    return serializer.Deserialize(stream) as T;
                }
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer reports malformed or mismatched XML as InvalidOperationException.
                // Other failures, such as IOException from the stream, still propagate.
                return null;
            }
        }
    }
}
