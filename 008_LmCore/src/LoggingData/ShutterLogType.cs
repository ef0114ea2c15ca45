/*
 * Four shutter log kinds: plain and summarized forms, numbered 1 and 2.
 */
namespace LmCore.LoggingData {
    enum ShutterLogType {
        ShutterLog1,
        SummarizedShutterLog1,
        ShutterLog2,
        SummarizedShutterLog2,
    }
}
