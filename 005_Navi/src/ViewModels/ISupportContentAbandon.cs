/*
 * A single-method contract for content that can receive an Abandon notification.
 */
namespace Navi.ViewModels
{
    public interface ISupportContentAbandon
    {
        void Abandon();
    }
}
