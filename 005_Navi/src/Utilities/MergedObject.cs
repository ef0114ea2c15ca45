/*
 * Shows several objects to TypeDescriptor consumers as one component. GetMergedProperties builds
 * one MergedPropertyDescriptor for each property of the first target that every target has with
 * the same name and type, then caches the list until ClearDescriptorCache. Each descriptor keeps
 * the target-side descriptors in the order of Targets and reads or writes them index by index. The
 * constructor subscribes to the targets' change events and forwards them as this object's events;
 * Abandon removes those handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Navi.Utilities
{
    /// <summary>
    /// 複数選択されたオブジェクトを一つのオブジェクトとしてプロパティグリッドに見せます。
    /// すべての対象が同じ名前と型で持つプロパティだけを公開し、値がすべて等しい場合はその値を、
    /// 異なる場合は null を返します。値の設定はすべての対象に行います。
    /// </summary>
    public class MergedObject : ICustomTypeDescriptor, INotifyPropertyChanged
    {
        /// <summary>
        /// Null means not yet built. The first GetProperties builds it, and ClearDescriptorCache
        /// resets it.
        /// </summary>
        private PropertyDescriptorCollection descriptorCache;

        /// <summary>
        /// 対象のオブジェクトを指定して初期化し、対象の変更通知を中継します。
        /// </summary>
        /// <param name="targets">対象のオブジェクト</param>
        public MergedObject(object[] targets)
        {
            // A null array becomes empty, so no descriptors are made and GetProperties returns an
            // empty collection.
            this.Targets = targets ?? new object[0];
            foreach (var notify in this.Targets.OfType<INotifyPropertyChanged>())
            {
                // These handlers keep this object reachable from every target until Abandon
                // removes them.
                notify.PropertyChanged += this.OnTargetPropertyChanged;
            }
        }

        /// <summary>プロパティの値が変更されたときに発生します。</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>対象のオブジェクトを取得します。</summary>
        public object[] Targets { get; }

        /// <summary>対象からの変更通知を中継しない場合は true。</summary>
        public bool IgnoreRaisePropertyChanged { get; set; }

        /// <summary>
        /// <see cref="IgnoreRaisePropertyChanged"/> にかかわらず変更を通知します。
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        public void ForceRaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>共通プロパティの一覧を作り直させます。</summary>
        public void ClearDescriptorCache()
        {
            this.descriptorCache = null;
        }

        /// <summary>対象の変更通知の中継をやめます。</summary>
        public void Abandon()
        {
            foreach (var notify in this.Targets.OfType<INotifyPropertyChanged>())
            {
                notify.PropertyChanged -= this.OnTargetPropertyChanged;
            }
        }

        private void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.IgnoreRaisePropertyChanged)
            {
                // The target's own event args are passed on with this object as the sender. The
                // names match because the merged descriptors reuse the target property names.
                this.PropertyChanged?.Invoke(this, e);
            }
        }

        private PropertyDescriptorCollection GetMergedProperties()
        {
            if (this.descriptorCache != null)
            {
                return this.descriptorCache;
            }
            var merged = new PropertyDescriptorCollection(null);
            if (0 < this.Targets.Length)
            {
                // Index i here belongs to Targets[i]; MergedPropertyDescriptor reads and writes by
                // that same index.
                var perTarget = this.Targets.Select(t => TypeDescriptor.GetProperties(t)).ToArray();
                foreach (PropertyDescriptor first in perTarget[0])
                {
                    // Find with ignoreCase false needs an exact name match; a target without the
                    // property yields null.
                    var all = perTarget.Select(c => c.Find(first.Name, false)).ToArray();
                    // A property missing from any target, or typed differently (e.g. int on one
                    // target and double on another), is left out.
                    if (all.All(d => d != null && d.PropertyType == first.PropertyType))
                    {
                        // The merged properties follow the order of the first target's properties.
                        merged.Add(new MergedPropertyDescriptor(first, all));
                    }
                }
            }
            this.descriptorCache = merged;
            return merged;
        }

        /// <summary>
        /// 各対象の同名プロパティをまとめて読み書きする記述子です。
        /// </summary>
        private sealed class MergedPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor first;
            /// <summary>
            /// Parallel to Targets: descriptors[i] is used only with Targets[i].
            /// </summary>
            private readonly PropertyDescriptor[] descriptors;

            /// <summary>
            /// base(first) takes over the name and attributes of the first target's property.
            /// </summary>
            public MergedPropertyDescriptor(PropertyDescriptor first, PropertyDescriptor[] descriptors)
                : base(first)
            {
                this.first = first;
                this.descriptors = descriptors;
            }

            public override Type ComponentType => typeof(MergedObject);

            /// <summary>
            /// Read-only as soon as any target's property is read-only, so a write cannot reach
            /// only some of the targets.
            /// </summary>
            public override bool IsReadOnly => this.descriptors.Any(d => d.IsReadOnly);

            public override Type PropertyType => this.first.PropertyType;

            public override TypeConverter Converter => this.first.Converter;

            /// <summary>
            /// Reset is turned off for the merged view; ResetValue below does nothing.
            /// </summary>
            public override bool CanResetValue(object component) => false;

            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// Always false, so the value is never shown as changed from its default.
            /// </summary>
            public override bool ShouldSerializeValue(object component) => false;

            public override object GetValue(object component)
            {
                var targets = ((MergedObject)component).Targets;
                var values = targets.Select((t, i) => this.descriptors[i].GetValue(t)).ToArray();
                // Object.Equals(a, b) also handles nulls; e.g. values 5, 5, 5 give 5, while 5, 6
                // give null. A descriptor exists only when there is at least one target, so
                // values[0] is present.
                return values.All(v => Equals(v, values[0])) ? values[0] : null;
            }

            public override void SetValue(object component, object value)
            {
                var targets = ((MergedObject)component).Targets;
                for (int i = 0; i < targets.Length; i++)
                {
                    // Writes the same value to each target in order. If a setter throws, the
                    // targets before it keep the new value.
                    this.descriptors[i].SetValue(targets[i], value);
                }
            }
        }

        #region ICustomTypeDescriptor

        AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);

        string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);

        string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);

        TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);

        /// <summary>
        /// No property is marked as the default.
        /// </summary>
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => null;

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => this.GetMergedProperties();

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            // A property is kept only if it matches every requested attribute; a null filter keeps
            // all. The result is a new collection and is not cached.
            var matched = this.GetMergedProperties().Cast<PropertyDescriptor>()
                .Where(d => attributes == null || attributes.All(a => d.Attributes.Matches(a)));
            return new PropertyDescriptorCollection(matched.ToArray());
        }

        /// <summary>
        /// Returns the MergedObject itself, so GetValue and SetValue receive it as the component
        /// and read its Targets.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;

        #endregion
    }
}
