/*
 * Wraps another object so that component-model consumers such as a property grid see only a chosen
 * subset of its properties. The ICustomTypeDescriptor members pass attributes, converters, events
 * and other metadata through to TypeDescriptor for the wrapped object. Both GetProperties
 * overloads instead collect its full property list through GetPropertiesCore and narrow it with
 * FilterByName. GetPropertyOwner hands back the wrapped object, so property reads and writes land
 * there. After Initialize, change notifications from the wrapped object are re-raised with this
 * wrapper as sender, and Dispose detaches that subscription again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LmCore.Utility
{
    
    public class NameFilteredObject : ICustomTypeDescriptor, INotifyPropertyChanged, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Set once Dispose(bool) has run, so a later Dispose call returns at once and does not try
        /// to unsubscribe again.
        /// </summary>
        private bool _disposed;
        private readonly object _referencedObj;
        /// <summary>
        /// Left null when the constructor receives a null or empty array. Both GetProperties
        /// overloads then return an empty collection, so the wrapper shows no properties at all.
        /// </summary>
        private readonly string[] _propertyNames;

        #endregion

        #region Constructors

        public NameFilteredObject(object refObj, string[] names)
        {
            _referencedObj = refObj;
            if (names != null && 0 < names.Length)
            {
                _propertyNames = names;
            }
        }

        #endregion

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Methods

        /// <summary>
        /// Subscribes to the wrapped object's PropertyChanged only when it implements
        /// INotifyPropertyChanged; otherwise no event is ever relayed. Each call adds another
        /// subscription, so calling it twice raises every relayed event twice.
        /// </summary>
        public void Initialize()
        {
            INotifyPropertyChanged notify = _referencedObj as INotifyPropertyChanged;
            if (notify != null)
            {
                notify.PropertyChanged += OnReferencedObjectPropertyChanged;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Public Properties

        public object ReferencedObject
        {
            get { return _referencedObj; }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Re-raises the wrapped object's notification with this wrapper as sender but with the
        /// original event arguments, so listeners see the same property name. The notification is
        /// not checked against _propertyNames.
        /// </summary>
        private void OnReferencedObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only the disposing path detaches the handler. Any exception from removing it is
        /// swallowed, and the finally block marks the object disposed either way, so a failed
        /// unsubscribe is not retried.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            try
            {
                if (disposing)
                {
                    INotifyPropertyChanged notify = _referencedObj as INotifyPropertyChanged;
                    if (notify != null)
                    {
                        notify.PropertyChanged -= OnReferencedObjectPropertyChanged;
                    }
                }
            }
            catch
            { }
            finally
            {
                _disposed = true;
            }
        }

        #endregion

        #region Implementations for the ICustomTypeDescriptor

        /// <summary>
        /// Each metadata member below follows one pattern. With no wrapped object it returns an
        /// empty collection, null or a plain TypeConverter. Otherwise it asks TypeDescriptor with
        /// noCustomTypeDesc set to true, which reads the wrapped object's type metadata without
        /// going through its own custom descriptor.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            if (_referencedObj == null)
            {
                return AttributeCollection.Empty;
            }
            return TypeDescriptor.GetAttributes(_referencedObj, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            if (_referencedObj == null)
            {
                return null;
            }
            return TypeDescriptor.GetClassName(_referencedObj, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            if (_referencedObj == null)
            {
                return null;
            }
            return TypeDescriptor.GetComponentName(_referencedObj, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            if (_referencedObj == null)
            {
                return new TypeConverter();
            }
            return TypeDescriptor.GetConverter(_referencedObj, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            if (_referencedObj == null)
            {
                return null;
            }
            return TypeDescriptor.GetDefaultEvent(_referencedObj, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            if (_referencedObj == null)
            {
                return null;
            }
            return TypeDescriptor.GetDefaultProperty(_referencedObj, true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            if (_referencedObj == null)
            {
                return null;
            }
            return TypeDescriptor.GetEditor(_referencedObj, editorBaseType, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            if (_referencedObj == null)
            {
                return EventDescriptorCollection.Empty;
            }
            return TypeDescriptor.GetEvents(_referencedObj, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            if (_referencedObj == null)
            {
                return EventDescriptorCollection.Empty;
            }
            return TypeDescriptor.GetEvents(_referencedObj, attributes, true);
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            if (_referencedObj != null && _propertyNames != null)
            {
                var originals = GetPropertiesCore(_referencedObj, null);
                return FilterByName(originals, _propertyNames);
            }
            return PropertyDescriptorCollection.Empty;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            if (_referencedObj != null && _propertyNames != null)
            {
                var originals = GetPropertiesCore(_referencedObj, attributes);
                return FilterByName(originals, _propertyNames);
            }
            return PropertyDescriptorCollection.Empty;
        }

        /// <summary>
        /// Every descriptor, whichever one is passed, is owned by the wrapped object, so GetValue
        /// and SetValue on the filtered descriptors act on it rather than on this wrapper.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return _referencedObj;
        }

        #endregion

        #region Private Methods for the ICustomTypeDescriptor

        /// <summary>
        /// Picks the descriptor source in priority order: first a TypeConverter that supports
        /// properties, then the object's own ICustomTypeDescriptor, then plain TypeDescriptor
        /// reflection with custom descriptors bypassed. A null attributes array selects the
        /// parameterless overloads.
        /// </summary>
        private PropertyDescriptorCollection GetPropertiesCore(object component, Attribute[] attributes)
        {
            if (component == null)
            {
                return PropertyDescriptorCollection.Empty;
            }

            var converter = TypeDescriptor.GetConverter(component);
            if (converter != null && converter.GetPropertiesSupported())
            {
                // This path ignores the attribute filter, so attributes passed to
                // GetProperties(Attribute[]) have no effect for such objects.
                return converter.GetProperties(component);
            }

            var customTypeDescriptor = (component as ICustomTypeDescriptor);
            if (customTypeDescriptor != null)
            {
                return (attributes != null) ? customTypeDescriptor.GetProperties(attributes) : customTypeDescriptor.GetProperties();
            }
            else
            {
                return (attributes != null) ? TypeDescriptor.GetProperties(component, attributes, true) : TypeDescriptor.GetProperties(component, true);
            }
        }

        private PropertyDescriptorCollection FilterByName(PropertyDescriptorCollection descriptors, IEnumerable<string> propertyNames)
        {
            if (descriptors == null || propertyNames == null)
            {
                return PropertyDescriptorCollection.Empty;
            }

            // Keeps the descriptors whose Name is in the list, in their original order; matching
            // is exact and case-sensitive, and names that match no property are ignored. For
            // example, names {"Width","Height"} over properties X, Width and Height yield Width
            // and Height.
            var removes = descriptors.Cast<PropertyDescriptor>().Where((d) => propertyNames.Contains(d.Name)).ToArray();
            return new PropertyDescriptorCollection(removes);
        }

        #endregion
    }
}
