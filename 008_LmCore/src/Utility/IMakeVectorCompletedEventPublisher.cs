/*
 * Declares one method through which a caller raises the make-vector-completed event.
 */
namespace LmCore.Utility
{
    using System;

    public interface IMakeVectorCompletedEventPublisher
    {
        void RaiseMakeVectorCompletedEvent(object sender, EventArgs e);
    }
}
