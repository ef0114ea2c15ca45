/*
 * Defines key-to-display-name entries for a property grid, plus a collection that looks them up.
 * The three definition classes add nothing to the abstract base; their type alone marks whether an
 * entry names a type, a category or a property, and FindDisplayName<T> uses that type to search
 * only one kind. Every entry has NameKey and DisplayName dependency properties, both defaulting to
 * an empty string, so they can be set or bound in XAML.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LmCore.Utility;

namespace ZenlaLix.WPF.Utilities
{
    ///<summary>PropertyGridの表示名設定の定義の基本クラスです。</summary>
    public abstract class PropertyGridDisplayNameDefinitionBase : DependencyObject
    {
        /// <summary>NameKeyプロパティの識別子を表します。</summary>
        public static readonly DependencyProperty NameKeyProperty
            = DependencyProperty.Register("NameKey", typeof(string), typeof(PropertyGridDisplayNameDefinitionBase), new PropertyMetadata(string.Empty));

        /// <summary>DisplayNameプロパティの識別子を表します。</summary>
        public static readonly DependencyProperty DisplayNameProperty
            = DependencyProperty.Register("DisplayName", typeof(string), typeof(PropertyGridDisplayNameDefinitionBase), new PropertyMetadata(string.Empty));

        ///<summary>PropertyGridDisplayNameDefinitionBaseクラスの新しいインスタンスを初期化します。</summary>
        protected PropertyGridDisplayNameDefinitionBase()
        {
        }

        ///<summary>キー名を取得または設定します。</summary>
        public string NameKey
        {
            // An entry left with the default empty key can never be found, because FindDisplayName
            // returns early for a null or empty key.
            get { return (string)GetValue(NameKeyProperty); }
            set { SetValue(NameKeyProperty, value); }
        }

        ///<summary>表示名を取得または設定します。</summary>
        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }
    }

    ///<summary>プロパティグリッドの型の表示名設定の定義クラスです。</summary>
    public class TypeDisplayNameDefinition : PropertyGridDisplayNameDefinitionBase
    {
        ///<summary>TypeDisplayNameDefinitionクラスの新しいインスタンスを初期化します。</summary>
        public TypeDisplayNameDefinition()
        {
        }
    }

    ///<summary>プロパティグリッドのカテゴリの表示名設定の定義クラスです。</summary>
    public class CategoryDisplayNameDefinition : PropertyGridDisplayNameDefinitionBase
    {
        ///<summary>CategoryDisplayNameDefinitionクラスの新しいインスタンスを初期化します。</summary>
        public CategoryDisplayNameDefinition()
        {
        }
    }

    ///<summary>プロパティグリッドのプロパティの表示名設定の定義クラスです。</summary>
    public class PropertyDisplayNameDefinition : PropertyGridDisplayNameDefinitionBase
    {
        ///<summary>PropertyDisplayNameDefinitionクラスの新しいインスタンスを初期化します。</summary>
        public PropertyDisplayNameDefinition() 
        {
        }
    }

    ///<summary>PropertyGridDisplayNameDefinitionBase クラスのコレクションです。</summary>
    public class PropertyGridDisplayNameDefinitions : FreezableCollection<PropertyGridDisplayNameDefinitionBase>
    {
        ///<summary>PropertyGridDisplayNameDefinitionsクラスの新しいインスタンスを初期化します。</summary>
        public PropertyGridDisplayNameDefinitions()
        {
        }

        ///<summary>PropertyGridDisplayNameDefinitionsクラスの新しいインスタンスを初期化します。</summary>
        ///<param name="collection">格納する要素のコレクション。</param>
        public PropertyGridDisplayNameDefinitions(IEnumerable<PropertyGridDisplayNameDefinitionBase> collection) : base(collection)
        {
        }

        ///<summary>PropertyGridDisplayNameDefinitionsクラスの新しいインスタンスを初期化します。</summary>
        ///<param name="capacity">初期容量。</param>
        public PropertyGridDisplayNameDefinitions(int capacity) : base(capacity)
        {
        }

        ///<summary>この <see cref="System.Windows.Freezable"/> の新しい<see cref="PropertyGridDisplayNameDefinitions"/> インスタンスを初期化します。</summary>
        protected override Freezable CreateInstanceCore()
        {
            // Returning this type from CreateInstanceCore keeps Freezable clones of the collection
            // usable with FindDisplayName.
            return new PropertyGridDisplayNameDefinitions();
        }

        ///<summary>表示名を検索して見つかった表示名を返します。</summary>
        ///<typeparam name="T">PropertyGridDisplayNameDefinitionBaseを継承した型。</typeparam>
        ///<param name="key">キー名。</param>
        ///<returns>keyと一致する表示名。見つからない場合は、空文字を返す。</returns>
        internal string FindDisplayName<T>(string key) where T : PropertyGridDisplayNameDefinitionBase
        {
            // A null or empty key returns string.Empty at once, without searching.
            if (!string.IsNullOrEmpty(key))
            {
                // OfType<T> keeps only entries of T or a subclass, and the first one
                // StringHelper.CompareOrdinal accepts, in collection order, wins, so a later
                // duplicate key is ignored. Example:
                // FindDisplayName<CategoryDisplayNameDefinition>("Layout") skips a
                // PropertyDisplayNameDefinition keyed "Layout", while calling it with the base
                // type searches every entry.
                T data = this.OfType<T>().FirstOrDefault(d => StringHelper.CompareOrdinal(d.NameKey, key));
                if (null != data)
                {
                    // A match whose DisplayName is empty also yields an empty string, so callers
                    // cannot tell it apart from no match.
                    return data.DisplayName;
                }
            }

            return string.Empty;
        }
    }
}
