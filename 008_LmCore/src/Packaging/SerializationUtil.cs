/*
 * Saves and loads marking data (backup roots, root files, marking files and access authorities) as
 * BinaryFormatter object graphs, in files or streams. Each typed save method checks its arguments
 * and passes a deep copy to a private Serialize, which tags the formatter context with
 * SerializationUsage.LocalData. Each typed file load goes through a private Deserialize that uses
 * a VersionSerializationBinder. The binder refuses types outside an allow-list and records the
 * LmData assembly version named in the stream. Deserialize also returns the delay-initialize items
 * gathered in the DeserializationContext, and the typed wrappers then cast the result and stamp
 * that version onto it.
 */
#region

#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.Utility;
using static LmCore.Utility.DeepCopyHelper;
using static LmCore.Utility.WinFileSystemHelper;

#endregion

#endregion

namespace LmCore.Packaging
{
    /// <summary>
    /// Stateless apart from the shared instance, so one object serves every caller.
    /// </summary>
    internal class SerializationUtil
    {
        private static SerializationUtil instance;

        private SerializationUtil()
        {
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        internal static SerializationUtil GetInstance()
        {
            return instance ?? (instance = new SerializationUtil());
        }

        internal void SerializeBackupRoot(LocalArchiver.BackupRoot backupRoot, string path)
        {
            ThrowIf.Null(backupRoot, nameof(backupRoot));
            ThrowIf.NullOrEmpty(path, nameof(path));

            // The graph that gets written is a copy produced by DeepCopyHelper, not the caller's
            // object.
            Serialize(DeepCopyHelper.DeepCopy(backupRoot), path);
        }

        /// <summary>
        /// Returns null when the file holds some other root type, and still sets
        /// delayInitializeItems in that case.
        /// </summary>
        internal LocalArchiver.BackupRoot DeserializeBackupRoot(string path, out IEnumerable<IDelayInitializeItem> delayInitializeItems)
        {
            ThrowIf.FileNotFound(path, nameof(path));

            var obj = Deserialize(path, out var serializedVersion, out delayInitializeItems);

            if (obj is LocalArchiver.BackupRoot backupRoot)
            {
                var markingData = backupRoot.MarkingData;

                if (markingData != null)
                {
                    // Stamps the marking data with the LmData version the binder read from the
                    // stream.
                    markingData.SerializedVersion = serializedVersion;
                }

                var environment = backupRoot.Environment;

                if (environment != null)
                {
                    var accessAuthorities = environment.AccessAuthorities;
                    // Rebuilds the environment's auth file from its deserialized access
                    // authorities; if the converter returns null, a default file is used instead.
                    var authFile = AuthFileConverter.GetInstance().Convert(accessAuthorities);

                    if (authFile == null)
                    {
                        authFile = AuthFile.CreateDefaultFile(null);
                    }

                    environment.SetAuthFile(authFile);
                }

                return backupRoot;
            }
            else
            {
                return null;
            }
        }

        internal void SerializeRootFile(RootFile rootFile, string path)
        {
            ThrowIf.Null(rootFile, nameof(rootFile));
            ThrowIf.NullOrEmpty(path, nameof(path));

            Serialize(DeepCopyHelper.DeepCopy(rootFile), path);
        }

        internal RootFile DeserializeRootFile(string path, out IEnumerable<IDelayInitializeItem> delayInitializeItems)
        {
            ThrowIf.FileNotFound(path, nameof(path));

            var obj = Deserialize(path, out var serializedVersion, out delayInitializeItems);

            // Returns null for any other root type. Only a RootFile gets the version stamp.
            if (obj is RootFile rootFile)
            {
                rootFile.SerializedVersion = serializedVersion;

                return rootFile;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts a null root, and returns an empty sequence for it or for null detached files.
        /// Null entries are dropped, and ToArray fixes the result once.
        /// </summary>
        internal IEnumerable<MarkingFile> DetachMarkingFiles(RootFile rootFile)
        {
            if (rootFile != null)
            {
                var files = rootFile.DetachSerializedFiles();

                if (files != null)
                {
                    return files.Where(f => f != null).ToArray();
                }
            }

            return Enumerable.Empty<MarkingFile>();
        }

        internal void SerializeMarkingFile(MarkingFile markFile, string path)
        {
            ThrowIf.Null(markFile, nameof(markFile));
            ThrowIf.NullOrEmpty(path, nameof(path));

            // Copied through MarkingFile's own deep-copy method rather than DeepCopyHelper.
            Serialize(MarkingFile.GetDeepCopyFile(markFile), path);
        }

        internal MarkingFile DeserializeMarkingFile(string path, out IEnumerable<IDelayInitializeItem> delayInitializeItems)
        {
            ThrowIf.FileNotFound(path, nameof(path));

            var obj = Deserialize(path, out var serializedVersion, out delayInitializeItems);

            // The serialized version is read but not stored here; the result is null when the root
            // is not a MarkingFile.
            return obj as MarkingFile;
        }

        internal void SerializeAccessAuthorities(AccessAuthorities auth, Stream serializationStream)
        {
            ThrowIf.Null(auth, nameof(auth));
            ThrowIf.Null(serializationStream, nameof(serializationStream));

            // Writes to a caller-owned stream, which is left open.
            Serialize(DeepCopyHelper.DeepCopy(auth), serializationStream);
        }

        internal AccessAuthorities DeserializeAccessAuthorities(string path)
        {
            ThrowIf.FileNotFound(path, nameof(path));

            // Opened read-only with shared read access, and disposed once the stream overload
            // returns.
            using (var stream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return DeserializeAccessAuthorities(stream);
            }
        }

        /// <summary>
        /// Unlike Deserialize, this overload swallows every failure, including a refused type, and
        /// returns null. It creates its own binder, whose recorded version is discarded, and its
        /// delay-initialize items are never collected.
        /// </summary>
        internal AccessAuthorities DeserializeAccessAuthorities(Stream serializationStream)
        {
            ThrowIf.Null(serializationStream, nameof(serializationStream));

            var bf = new BinaryFormatter
            {
                Context = new StreamingContext(StreamingContextStates.All, new DeserializationContext(DeserializationUsage.LocalData)),
                Binder = new VersionSerializationBinder()
            };

            try
            {
                var obj = bf.Deserialize(serializationStream);

                if (obj is AccessAuthorities acs)
                {
                    return acs;
                }
            }
            catch
            {
                // ignore
            }

            return null;
        }

        private void Serialize(object graph, string path)
        {
            ThrowIf.Null(graph, nameof(graph));
            ThrowIf.NullOrEmpty(path, nameof(path));

            // Opened with FileMode.Create and FileShare.None, so an existing file is replaced.
            using (var stream = WinFileSystemHelper.CreateFileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Serialize(graph, stream);
            }
        }

        private void Serialize(object graph, Stream serializationStream)
        {
            ThrowIf.Null(graph, nameof(graph));
            ThrowIf.Null(serializationStream, nameof(serializationStream));

            // Carries a SerializationContext with LocalData usage so that serialized types can see
            // the purpose through StreamingContext.Context.
            var bf = new BinaryFormatter
            {
                Context = new StreamingContext(StreamingContextStates.All, new SerializationContext(SerializationUsage.LocalData))
            };

            bf.Serialize(serializationStream, graph);
        }

        private object Deserialize(string path, out string serializedVersion, out IEnumerable<IDelayInitializeItem> delayInitializeItems)
        {
            ThrowIf.FileNotFound(path, nameof(path));

            using (var stream = WinFileSystemHelper.CreateFileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // A new binder and context for each call, because the binder keeps the version as
                // state and the context gathers items as the graph is read.
                var versionSerializationBinder = new VersionSerializationBinder();
                var ctx = new DeserializationContext(DeserializationUsage.LocalData);
                var sctx = new StreamingContext(StreamingContextStates.All, ctx);
                var bf = new BinaryFormatter
                {
                    Context = sctx,
                    Binder = versionSerializationBinder
                };

                try
                {
                    var obj = bf.Deserialize(stream);
                    // Read only after the whole graph has been bound, so it holds the version from
                    // the last LmData type in the stream.
                    serializedVersion = versionSerializationBinder.Version;
                    // Copied into a new list, so the caller holds a snapshot separate from the
                    // context.
                    delayInitializeItems = new List<IDelayInitializeItem>(ctx.DelayInitializeItems);

                    return obj;
                }
                catch (SerializationException ex)
                {
                    throw new LaserMarkerException("E1006", LaserMarkerException.ErrorType.Warning, ex, PathHelper.GetFileNameWithoutExtension(path));
                }
            }
        }

        /// <summary>
        /// Acts as a type allow-list and also pulls out a version during deserialization; names are
        /// written by the base behaviour.
        /// </summary>
        private class VersionSerializationBinder : SerializationBinder
        {
            private const string targetAssembly = "LmData";

            /// <summary>
            /// The assemblies that hold the serialized marking data, and the framework types that its fields and
            /// collections write besides primitives, enums and structs. A file that names any other type is refused.
            /// </summary>
            private static readonly string[] allowedAssemblies = { targetAssembly, "LmCore" };

            /// <summary>
            /// Compared against FullName, and for generics against the FullName of the generic type
            /// definition, so List`1 covers List&lt;T&gt; for any allowed T.
            /// </summary>
            private static readonly string[] allowedFrameworkTypes =
            {
                "System.String", "System.UnitySerializationHolder", "System.Net.IPAddress", "System.Collections.ArrayList",
                "System.Collections.Generic.List`1", "System.Collections.Generic.Dictionary`2", "System.Collections.Generic.LinkedList`1",
                "System.Collections.ObjectModel.ObservableCollection`1+SimpleMonitor",
                "System.Collections.Generic.GenericEqualityComparer`1", "System.Collections.Generic.ObjectEqualityComparer`1",
                "System.Collections.Generic.EnumEqualityComparer`1", "System.CultureAwareComparer",
                "System.Globalization.CompareInfo", "System.Globalization.SortVersion"
            };

            private string _version;

            public string Version => _version;

            /// <summary>
            /// Called for each type name the formatter meets in the stream.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A substring match, so any assembly name containing "LmData" updates the version.
                if (assemblyName.Contains(targetAssembly))
                {
                    var a = assemblyName.Split(',');
                    _version = a[1].Substring(a[1].IndexOf('=') + 1);
                }

                // The type is resolved first and checked second; a name that does not resolve is
                // refused just like a disallowed one.
                var type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));

                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Unexpected type: " + typeName);
                }

                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays, pointers and by-ref types are judged by their element type, so
                // LmCore.Foo[] passes when LmCore.Foo does.
                if (type.HasElementType)
                {
                    return IsAllowed(type.GetElementType());
                }

                // Every generic argument must pass. For example, Dictionary<string, int> passes
                // because string is listed and int is a value type.
                if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed))
                {
                    return false;
                }

                // Any value type passes, whatever its assembly, and so does any type from the
                // listed assemblies; other types must appear in allowedFrameworkTypes.
                return allowedAssemblies.Contains(type.Assembly.GetName().Name) || type.IsValueType
                    || allowedFrameworkTypes.Contains(type.IsGenericType ? type.GetGenericTypeDefinition().FullName : type.FullName);
            }

            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                base.BindToName(serializedType, out assemblyName, out typeName);
            }
        }
    }
}
