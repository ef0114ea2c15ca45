/*
 * Internal backlight status levels: normal, warning and error.
 */
namespace LmCore.MarkingData
{
    enum PotBacklightStatus
    {
        Normal,
        Warning,
        Error,
    }
}
