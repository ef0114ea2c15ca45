/*
 * Validates a named property value, returning false together with an error message through the out
 * parameter.
 */
namespace Navi.Utilities
{
    public interface IPropertyValidationHandler
    {
        bool Validate(string propertyName, object value, out string errorMessage);
    }
}
