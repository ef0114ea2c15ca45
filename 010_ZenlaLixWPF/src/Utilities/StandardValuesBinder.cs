/*
 * A markup extension that fills a target property with the standard values of a property that it
 * looks up by name on a context object. ProvideValue binds ContextBinding to the attached
 * ShadowProxy property on the target, so the resolved context lives on the target itself. It then
 * watches ShadowProxy through a property descriptor and calls UpdateBinding on every change.
 * CreateBinding builds a one-way Binding over an ObjectDataProvider, which calls
 * StandardValuesProvider.GetValuesAndDisplayNames to produce StandardValueItem objects. For a
 * ComboBox, UpdateRelatedValues points DisplayMemberPath and SelectedValuePath at the two
 * properties of those items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Animation;

using LmCore.Utility;
using Navi.Utilities;
using ZenlaLix.WPF.Converters;

namespace ZenlaLix.WPF.Utilities
{
    /// <summary>
    /// One instance can serve several targets: each successful ProvideValue call attaches its own
    /// handlers, and those handlers capture that call's target object and target property.
    /// </summary>
    [MarkupExtensionReturnType(typeof(BindingBase))]
    public class StandardValuesBinder : MarkupExtension
    {
        /// <summary>
        /// ShadowProxyの依存プロパティ
        /// </summary>
        public static readonly DependencyProperty ShadowProxyProperty =
         DependencyProperty.RegisterAttached("ShadowProxy", typeof(object), typeof(StandardValuesBinder), new UIPropertyMetadata(null));

        /// <summary>
        /// ShadowProxyを取得する
        /// </summary>
        /// <param name="o">DependencyObject</param>
        /// <returns>ShadowProxyの値</returns>
        public static object GetShadowProxy(DependencyObject o)
        {
            return o.GetValue(StandardValuesBinder.ShadowProxyProperty);
        }

        /// <summary>
        /// ShadowProxyを設定する
        /// </summary>
        /// <param name="o">DependencyObject</param>
        /// <param name="value">ShadowProxyの値</param>
        public static void SetShadowProxy(DependencyObject o, object value)
        {
            o.SetValue(StandardValuesBinder.ShadowProxyProperty, value);
        }

        /// <summary>
        /// ContextBinding
        /// </summary>
        public BindingBase ContextBinding { get; set; }

        /// <summary>
        /// The name of the property looked up on the ShadowProxy object; the standard values of
        /// that property's converter become the item list.
        /// </summary>
        public String ConverterOwnerName { get; set; }

        /// <summary>
        /// Returns the provided value of the generated binding. It returns the extension itself
        /// when the target is a shared template property. It returns null when there is no
        /// ContextBinding, when the target is not a dependency property, or when the context cannot
        /// yet supply a list.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (this.ContextBinding != null)
            {
                DependencyObject targetObject;
                DependencyProperty targetProperty;
                bool isParsing;
                if (TryGetTargetItems(serviceProvider, out targetObject, out targetProperty, out isParsing))
                {
                    // Binding ContextBinding to ShadowProxy resolves the context on the target
                    // object itself, so it can be read back later through GetShadowProxy.
                    BindingExpressionBase bindingExpression = BindingOperations.SetBinding(targetObject, ShadowProxyProperty, this.ContextBinding);
                    // The descriptor lets the code observe ShadowProxy changes on an arbitrary
                    // DependencyObject without registering a property-changed callback.
                    DependencyPropertyDescriptor DPD = DependencyPropertyDescriptor.FromProperty(StandardValuesBinder.ShadowProxyProperty, targetObject.GetType());
                    // The handler captures targetObject and targetProperty, so every later change
                    // of the context rebuilds the binding of this exact target property.
                    EventHandler valueChanged = delegate (object s, EventArgs e)
                    {
                        UpdateBinding(targetObject, targetProperty);
                    };
                    DPD.AddValueChanged(targetObject, valueChanged);
                    FrameworkElement element = targetObject as FrameworkElement;
                    if (element != null)
                    {
                        // Records whether Unloaded removed the handler. The first Loaded event
                        // finds this false and does nothing, because the handler is already
                        // attached; without the flag, that event would attach a second handler.
                        bool detached = false;
                        element.Unloaded += delegate
                        {
                            DPD.RemoveValueChanged(targetObject, valueChanged);
                            detached = true;
                        };
                        element.Loaded += delegate
                        {
                            if (detached)
                            {
                                detached = false;
                                DPD.AddValueChanged(targetObject, valueChanged);
                                // The context may have changed while the element was unloaded and
                                // nobody was listening, so the binding is rebuilt right away.
                                UpdateBinding(targetObject, targetProperty);
                            }
                        };
                    }

                    bindingExpression.UpdateSource();

                    // The context is null if ContextBinding has not resolved yet, for example
                    // before a DataContext exists. In that case null is returned here, and the
                    // ValueChanged handler sets the binding once ShadowProxy receives a value.
                    var newContext = GetShadowProxy(targetObject);
                    if (newContext != null)
                    {
                        BindingBase wrappedBinding = CreateBinding(newContext, ConverterOwnerName);
                        if (wrappedBinding != null)
                        {
                            // The ComboBox paths are set before the value is returned, so the
                            // first item list is already shown through DisplayText.
                            UpdateRelatedValues(targetObject);

                            // The inner Binding is given the same service provider, so it yields a
                            // binding expression for the real target property.
                            return wrappedBinding.ProvideValue(serviceProvider);
                        }
                    }
                }
                else if (isParsing)
                {
                    return this;
                }
            }

            return null;
        }

        /// <summary>
        /// Succeeds only when the service provider yields an IProvideValueTarget whose target is a
        /// DependencyObject and whose property is a DependencyProperty. isParsing is set only for
        /// the shared-template case.
        /// </summary>
        private bool TryGetTargetItems(IServiceProvider serviceProvider, out DependencyObject targetDependencyObject, out DependencyProperty targetDependencyProperty, out bool isParsing)
        {
            targetDependencyObject = null;
            targetDependencyProperty = null;
            isParsing = false;

            if (serviceProvider == null)
            {
                return false;
            }

            IProvideValueTarget provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (provideValueTarget == null)
            {
                return false;
            }

            if (provideValueTarget.TargetObject == null)
            {
                return false;
            }

            // In the .NET environment of 3.5, TargegObject may be System.Window.SharedDp.
            // Prohibits SharedDp
            if ("System.Windows.SharedDp" == provideValueTarget.TargetObject.GetType().FullName)
            {
                // isParsing tells ProvideValue to return the extension itself instead of null.
                isParsing = true;
                return false;
            }

            DependencyObject dobj = provideValueTarget.TargetObject as DependencyObject;
            if (dobj == null)
            {
                return false;
            }

            // A target that is a plain CLR property, rather than a dependency property, ends here
            // and leads ProvideValue to return null.
            DependencyProperty dp = provideValueTarget.TargetProperty as DependencyProperty;
            if (dp == null)
            {
                return false;
            }

            targetDependencyObject = dobj;
            targetDependencyProperty = dp;

            return true;
        }

        /// <summary>
        /// バインディングを作成する
        /// </summary>
        /// <param name="dataContext">文脈オブジェクト</param>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns>成功⇒バインディング / 失敗⇒null</returns>
        private BindingBase CreateBinding(object dataContext, string propertyName)
        {
            if (dataContext != null)
            {
                // An unknown property name gives a null descriptor, and therefore a null binding,
                // which leaves the target unchanged.
                PropertyDescriptor PDescriptor = PropertyNameHelper.GetPropertyDescriptor(dataContext, propertyName);
                if (PDescriptor != null)
                {
                    // The descriptor and its owning instance travel together as the
                    // ITypeDescriptorContext that is later passed to the converter.
                    ITypeDescriptorContext context = new ContextInformation(PDescriptor, dataContext);

                    // A property whose converter offers no standard values produces no binding at
                    // all.
                    if (context.PropertyDescriptor.Converter.GetStandardValuesSupported())
                    {
                        ObjectDataProvider provider = StandardValuesProvider.CreateObjectDataProvider(context);

                        // OneWay, because the source is a generated list that the target only
                        // reads.
                        Binding binding = new Binding()
                        {
                            Source = provider,
                            Mode = BindingMode.OneWay,
                        };

                        return binding;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// dpの値を変更する
        /// </summary>
        /// <param name="o">適応先</param>
        /// <param name="dp">依存関係プロパティ</param>
        private void UpdateBinding(DependencyObject o, DependencyProperty dp)
        {
            // Rebuilds the binding for the current ShadowProxy value. When the new context yields
            // no list, the existing binding stays as it is.
            object shadowContext = GetShadowProxy(o);
            if (shadowContext != null)
            {
                var wrappedBinding = this.CreateBinding(shadowContext, this.ConverterOwnerName);
                if (wrappedBinding != null)
                {
                    // Setting it to the main thread
                    if (o.CheckAccess())
                    {
                        // In the main thread
                        if (BindingOperations.GetBinding(o, dp) != null)
                        {
                            // Any existing binding on dp is removed before the binding over the
                            // new context's list is set.
                            BindingOperations.ClearBinding(o, dp);
                        }
                        BindingOperations.SetBinding(o, dp, wrappedBinding);
                        this.UpdateRelatedValues(o);
                    }
                    else
                    {
                        // Invoke blocks the calling thread until the UI thread has carried out the
                        // same clear, set and path update, because the target may only be changed
                        // on its owning thread.
                        o.Dispatcher.Invoke(new Action(() =>
                        {
                            if (BindingOperations.GetBinding(o, dp) != null)
                            {
                                BindingOperations.ClearBinding(o, dp);
                            }

                            BindingOperations.SetBinding(o, dp, wrappedBinding);

                            this.UpdateRelatedValues(o);
                        }
                        ));
                    }
                }
            }
        }

        /// <summary>
        /// 関連するプロパティを更新する
        /// </summary>
        /// <param name="o">対象オブジェクト</param>
        private void UpdateRelatedValues(DependencyObject o)
        {
            // Only a ComboBox gets these paths; any other target must point at DisplayText and
            // Value by itself.
            if (o is ComboBox)
            {
                string displayMemberPath = "DisplayText";
                string selectedValuePath = "Value";
                this.UpdateDependencyProperty(o, ComboBox.DisplayMemberPathProperty, displayMemberPath);
                this.UpdateDependencyProperty(o, Selector.SelectedValuePathProperty, selectedValuePath);
            }
        }

        /// <summary>
        /// 依存関係プロパティを更新する
        /// </summary>
        /// <param name="o">依存関係オブジェクト</param>
        /// <param name="dp">依存関係プロパティ</param>
        /// <param name="newValue">新しい値</param>
        private void UpdateDependencyProperty(DependencyObject o, DependencyProperty dp, object newValue)
        {
            object value = o.GetValue(dp);
            // Both operands are typed as object, so this is a reference comparison.
            if (value != newValue)
            {
                // The binding is cleared first, so the fixed path becomes a plain local value.
                BindingOperations.ClearBinding(o, dp);
                o.SetValue(dp, newValue);
            }
        }
    }

    /// <summary>
    /// ObjectDataProvider calls the instance method of this class by name to produce the item list.
    /// </summary>
    class StandardValuesProvider
    {
        internal StandardValuesProvider()
        {
        }

        internal static ObjectDataProvider CreateObjectDataProvider(ITypeDescriptorContext context)
        {
            ObjectDataProvider dataProvider = new ObjectDataProvider();
            // DeferRefresh holds back the method call until the block is disposed, so the method
            // runs once with all three parameters instead of after each Add.
            using (dataProvider.DeferRefresh())
            {
                dataProvider.ObjectInstance = new StandardValuesProvider();
                dataProvider.MethodName = "GetValuesAndDisplayNames";
                // The parameters are added in the same order as the GetValuesAndDisplayNames
                // signature: type, value converter, context.
                dataProvider.MethodParameters.Add(context.PropertyDescriptor.PropertyType);
                dataProvider.MethodParameters.Add(new WrappedTypeConverter());
                dataProvider.MethodParameters.Add(context);
            }
            return dataProvider;
        }

        /// <summary>
        /// Returns an array of StandardValueItem, or null when no converter offers standard values.
        /// </summary>
        public ICollection GetValuesAndDisplayNames(Type type, IValueConverter converter, ITypeDescriptorContext context)
        {
            TypeConverter typeConverter = null;

            if (context != null)
            {
                PropertyDescriptor pDescriptor = context.PropertyDescriptor;
                if (pDescriptor != null)
                {
                    typeConverter = pDescriptor.Converter;
                }
            }

            // When the context has no descriptor, the converter registered for the type itself is
            // used.
            if (typeConverter == null)
            {
                typeConverter = TypeDescriptor.GetConverter(type);
            }

            if (typeConverter != null)
            {
                var getStandardValuesSupported = typeConverter.GetStandardValuesSupported(context);
                if (getStandardValuesSupported)
                {
                    TypeConverter.StandardValuesCollection vcc = typeConverter.GetStandardValues(context);

                    // Display text comes from the converter under CurrentUICulture, and from
                    // ToString when there is no converter. For example, with no converter, an enum
                    // value Red yields an item with Value Red and DisplayText "Red".
                    var items = from object v in vcc.Cast<object>() select new StandardValueItem(v, converter != null ? (string)converter.Convert(v, typeof(string), context, CultureInfo.CurrentUICulture) : v.ToString());

                    return items.ToArray();
                }
            }

            return null;
        }
    }

    /// <summary>
    /// An immutable pair whose property names, Value and DisplayText, match the paths that
    /// UpdateRelatedValues sets on a ComboBox.
    /// </summary>
    class StandardValueItem
    {
        private readonly object _value;
        private readonly string _displayText;

        public StandardValueItem(object value, string displayText)
        {
            _value = value;
            _displayText = displayText;
        }

        public object Value
        {
            get { return _value; }
        }

        public string DisplayText
        {
            // A null display text is shown as an empty string.
            get { return _displayText ?? string.Empty; }
        }
    }
}
