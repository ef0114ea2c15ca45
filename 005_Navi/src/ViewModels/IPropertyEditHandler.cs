/*
 * Edits properties on a target: it resolves the instance behind the target, checks whether it can
 * be edited, and commits either one descriptor value or a batch of descriptor and value pairs,
 * with an optional refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Navi.ViewModels
{
    internal interface IPropertyEditHandler
    {
        object GetTargetInstance(object target);
        bool CanEditProperty(object target);
        void CommitPropertyValue(object target, PropertyDescriptor descriptor, object newValue, bool enableRefresh);
        void CommitPropertyValues(object target, IEnumerable<Tuple<PropertyDescriptor, object>> newValues, bool enableRefresh);
    }
}
