/*
 * States of a time measurement: initializing, waiting to start, measuring, completed, or error.
 */
namespace Navi.ViewModels
{
    public enum MeasureTimeState
    {
        Initializing,
        WaitStarting,
        Measuring,
        Completed,
        Error,
    }
}
