/*
 * Carries no data and, being Inherited = true, still applies to properties that override a marked
 * one.
 */
using System;

namespace LmCore.Utility
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class InstanceValidationTriggerAttribute : Attribute
    {
        #region Constructor

        public InstanceValidationTriggerAttribute() : base()
        {
        }

        #endregion
    }
}
