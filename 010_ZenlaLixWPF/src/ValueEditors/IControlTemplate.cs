/*
 * Contract for controls that raise TemplateApplied when their template has been applied.
 */
using System;

namespace ZenlaLix.WPF.ValueEditors
{
    public interface IControlTemplate
    {
        event EventHandler TemplateApplied;
    }
}
