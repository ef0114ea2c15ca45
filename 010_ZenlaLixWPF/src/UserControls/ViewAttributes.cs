using System;

namespace LmCore.UserControls
{
    /// <summary>
    /// Gives a view its fixed key, with optional "name:value" layout hints.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DepictKeyAttribute : Attribute
    {
        public DepictKeyAttribute(string key, string[] options = null)
        {
            this.Key = key;
            this.Options = options ?? new string[0];
        }

        public string Key { get; }

        public string[] Options { get; }
    }

    /// <summary>
    /// Places a view at an index of the application setup (see <see cref="ApplicationSetupConstants"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationSetupAttribute : Attribute
    {
        public ApplicationSetupAttribute(int index)
        {
            this.Index = index;
        }

        public int Index { get; }
    }

    /// <summary>
    /// The indexes of the views in the application setup.
    /// </summary>
    public static class ApplicationSetupConstants
    {
        public const int HostConnectorHomeIndex = 0;
        public const int HiddenVersionIndex = 1;
        public const int HiddenOperationInfoHomeIndex = 2;
        public const int AccessAuthoritySetting = 3;
    }

    /// <summary>
    /// How a mapped view binds the value it shows.
    /// </summary>
    public enum MappingPreferredBinding
    {
        Default,
        ValueText,
    }

    /// <summary>
    /// Maps a source type to the view type that shows it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MapAttribute : Attribute
    {
        public MapAttribute(Type source, Type view)
        {
            this.Source = source;
            this.View = view;
        }

        public Type Source { get; }

        public Type View { get; }

        public MappingPreferredBinding PreferredBinding { get; set; }
    }

    /// <summary>
    /// Gives a view its component key; DataType names the component level.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ComponentKeyAttribute : Attribute
    {
        public ComponentKeyAttribute(string key)
        {
            this.Key = key;
        }

        public string Key { get; }

        public Type DataType { get; set; }
    }

    /// <summary>Component level of a page.</summary>
    public sealed class Level1PageComponent
    {
    }

    /// <summary>Component level of a detail view.</summary>
    public sealed class Level4Component
    {
    }

    /// <summary>Component level of an auxiliary view.</summary>
    public sealed class Level5Component
    {
    }

    /// <summary>What an icon is shown for.</summary>
    public enum IconType
    {
        View,
    }

    /// <summary>
    /// The icon (a pack URI) of a view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IconAttribute : Attribute
    {
        public IconAttribute(string uri)
        {
            this.Uri = uri;
        }

        public string Uri { get; }

        public IconType DataType { get; set; }
    }

    /// <summary>
    /// Marks a control whose text is never translated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NonLocalizedStringAttribute : Attribute
    {
    }

    /// <summary>
    /// The separator between the parts of the value a control edits.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TypeSplitterAttribute : Attribute
    {
        public TypeSplitterAttribute(string separator)
        {
            this.Separator = separator;
        }

        public string Separator { get; }
    }
}

namespace ZenlaLix.WPF.UserControls
{
    /// <summary>
    /// The display name and description of a view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string name, string description)
        {
            this.Name = name;
            this.Description = description;
        }

        public string Name { get; }

        public string Description { get; }
    }
}

namespace LmData.Communication
{
    /// <summary>The host connection view, as mapped by <see cref="LmCore.UserControls.MapAttribute"/>.</summary>
    public interface IHostConnector
    {
    }

    /// <summary>The hidden version information view.</summary>
    public interface IHiddenVersionInfoView
    {
    }

    /// <summary>The hidden operation information view.</summary>
    public interface IHiddenOperationInfoView
    {
    }

    /// <summary>The access authority setting view.</summary>
    public interface IAccessAuthoritySettingView
    {
    }
}

namespace LmData.Communication.IPClient
{
    /// <summary>The network setting of an IP client.</summary>
    public sealed class NetworkSettingView
    {
        /// <summary>A network address, edited as text.</summary>
        public sealed class Network
        {
        }
    }
}

namespace PocketGlobal
{
    /// <summary>The help view.</summary>
    public interface HelpView
    {
    }
}
