using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace LmCore.Utility
{
    /// <summary>
    /// System.ComponentModelのPropertyDescriptorを継承した動的表示用クラスです。
    /// </summary>
    public class DynamicDisplayDescriptor : PropertyDescriptor
    {
        // オリジナルのプロパティディスクリプタ
        private readonly PropertyDescriptor original = null;

        // 表示状態
        private readonly bool isBrowsable;

        // 読み取り専用状態
        private bool isReadOnly;

        /// <summary>
        /// プロパティ名(置き換え表示)
        /// </summary>
        private readonly string replaceDisplayName;

        /// <summary>
        /// 並び順
        /// </summary>
        private readonly int order;

        /// <summary>
        /// DynamicDisplayDescriptor クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="descriptor">PropertyDescriptor のインスタンス。プロバイダーが変更したい PropertyDescriptor です。</param>
        internal DynamicDisplayDescriptor(PropertyDescriptor descriptor)
            : this(descriptor, descriptor.IsBrowsable)
        {
        }

        /// <summary>
        /// DynamicDisplayDescriptorクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="descriptor">PropertyDescriptor のインスタンス。プロバイダーが変更したい PropertyDescriptor です。</param>
        /// <param name="browsable">プロパティの表示状態を示す値。</param>
        internal DynamicDisplayDescriptor(PropertyDescriptor descriptor, bool browsable)
            : this(descriptor, browsable, descriptor.IsReadOnly, string.Empty)
        {
        }

        /// <summary>
        /// DynamicDisplayDescriptorクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="descriptor">PropertyDescriptor のインスタンス。プロバイダーが変更したい PropertyDescriptor です。</param>
        /// <param name="replaceDisplayName">置き換えるdisplayName。</param>
        internal DynamicDisplayDescriptor(PropertyDescriptor descriptor, string replaceDisplayName)
            : this(descriptor, descriptor.IsBrowsable, descriptor.IsReadOnly, replaceDisplayName)
        {
        }

        /// <summary>
        /// DynamicDisplayDescriptorクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="descriptor">PropertyDescriptor のインスタンス。プロバイダーが変更したい PropertyDescriptor です。</param>
        /// <param name="browsable">プロパティの表示状態を示す値。</param>
        /// <param name="replaceDisplayName">置き換えるdisplayName。</param>
        internal DynamicDisplayDescriptor(PropertyDescriptor descriptor, bool browsable, string replaceDisplayName)
            : this(descriptor, browsable, descriptor.IsReadOnly, replaceDisplayName)
        {
        }

        /// <summary>
        /// DynamicDisplayDescriptor クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="descriptor">PropertyDescriptor のインスタンス。プロバイダーが変更したい PropertyDescriptor です。</param>
        /// <param name="browsable">プロパティの表示状態を示す値。</param>
        /// <param name="readOnly">プロパティの読み込み専用状態を示す値。</param>
        public DynamicDisplayDescriptor(PropertyDescriptor descriptor, bool browsable, bool readOnly)
            : this(descriptor, browsable, readOnly, string.Empty)
        {
        }

        /// <summary>
        /// DynamicDisplayDescriptor クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="descriptor">PropertyDescriptor のインスタンス。プロバイダーが変更したい PropertyDescriptor です。</param>
        /// <param name="browsable">プロパティの表示状態を示す値。</param>
        /// <param name="readOnly">プロパティの読み込み専用状態を示す値。</param>
        /// <param name="replaceDisplayName">置き換えるdisplayName。</param>
        public DynamicDisplayDescriptor(PropertyDescriptor descriptor, bool browsable, bool readOnly, string replaceDisplayName)
            : base(descriptor)
        {
            // The shorter constructors take browsable and read-only from the wrapped descriptor
            // and pass string.Empty to mean "no replacement name".
            original = descriptor;
            // The flags are fixed for each instance, so a new descriptor has to be built when the
            // values they depend on change.
            this.isBrowsable = browsable;
            this.isReadOnly = readOnly;
            // The sort order is read from the wrapped descriptor once, at construction.
            this.order = this.original.GetOrder();

            // 置き換えるdisplayName
            this.replaceDisplayName = replaceDisplayName;
        }

        /// <summary>
        /// ソートする場合の並び順を取得します。
        /// </summary>
        public int Order
        {
            get { return this.order; }
        }

        /// <summary>
        /// 値が読み取り専用かどうかを示す値を取得します。
        /// </summary>
        public override bool IsReadOnly
        {
            get { return this.isReadOnly; }
        }

        /// <summary>
        /// このプロパティを PropertyGrid で表示するかどうかを示す値を取得します。
        /// </summary>
        public override bool IsBrowsable
        {
            get { return this.isBrowsable; }
        }

        /// <summary>
        /// プロパティの表示名を取得します。
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // A null or empty replacement falls back to the display name taken from the
                // wrapped descriptor's attributes.
                if (string.IsNullOrEmpty(this.ReplaceDisplayName))
                {
                    return base.DisplayName;
                }
                else
                {
                    return this.ReplaceDisplayName;
                }
            }
        }

        /// <summary>
        /// プロパティの説明を取得します。
        /// </summary>
        public override string Description
        {
            // Description and Category come from the attributes that base(descriptor) copied from
            // the wrapped descriptor.
            get { return base.Description; }
        }

        /// <summary>
        /// プロパティのカテゴリを取得します。
        /// </summary>
        public override string Category
        {
            get { return base.Category; }
        }
                        
        /// <summary>
        /// プロパティに置き換え表示されるプロパティ名を取得します。
        /// </summary>
        public string ReplaceDisplayName
        {
            get { return this.replaceDisplayName; }
        }

        /// <summary>
        /// このプロパティが参照するコンポーネントおよび値の型を表すの型を取得します。
        /// </summary>
        public override Type PropertyType
        {
            // Type information and all value access go through the wrapped descriptor, so reads
            // and writes reach the real property.
            get { return this.original.PropertyType; }
        }

        /// <summary>
        /// このメンバーが定義されているコンポーネントの型を取得します。
        /// </summary>
        public override Type ComponentType
        {
            get { return this.original.ComponentType; }
        }

        /// <summary>
        /// 指定されたコンポーネントのプロパティの既定値をリセットできるかどうかを示す値を返します。
        /// </summary>
        /// <param name="component">プロパティの値をリセットするかどうかを判断するコンポーネントです。</param>
        /// <returns>指定されたコンポーネントでプロパティの値を変更できる場合は true。それ以外の場合は false。</returns>
        public override bool CanResetValue(object component)
        {
            return this.original.CanResetValue(component);
        }

        /// <summary>
        /// 指定したコンポーネントの現在の値を取得します。
        /// </summary>
        /// <param name="component">プロパティの値を取得する、コンポーネントです。</param>
        /// <returns>component パラメータで指定したコンポーネントの現在の値です。</returns>
        public override object GetValue(object component)
        {
            return this.original.GetValue(component);
        }

        /// <summary>
        /// 指定したコンポーネントのプロパティ値を、再設定まで既定値にリセットします。
        /// </summary>
        /// <param name="component">プロパティをリセットするコンポーネントです。</param>
        public override void ResetValue(object component)
        {
            this.original.ResetValue(component);
        }

        /// <summary>
        /// 指定したコンポーネントのプロパティ値を値に指定した値に変更します。
        /// </summary>
        /// <param name="component">プロパティ値を設定する、コンポーネント。</param>
        /// <param name="value">component の新しい値。</param>
        public override void SetValue(object component, object value)
        {
            // isReadOnly is not checked here. The read-only flag only tells the editor whether to
            // allow changes.
            this.original.SetValue(component, value);
        }

        /// <summary>
        /// 指定したコンポーネントの値をファイルに保存する必要があるかどうかを示す値を返します。
        /// </summary>
        /// <param name="component">値を保持するかどうかを判断するコンポーネントです。</param>
        /// <returns>通常、この値は true です。ただし、値がその既定値と異なり、省略できる場合には false です。</returns>
        public override bool ShouldSerializeValue(object component)
        {
            return this.original.ShouldSerializeValue(component);
        }

        /// <summary>
        /// 読み込み専用状態にします。
        /// </summary>
        internal void ChangeReadOnlyForce()
        {
            // This is the only change made after construction. It can make a property read-only
            // but never writable again.
            this.isReadOnly = true;
        }
    }
}
