/*
 * Two-valued enum that marks serialization as LocalData (0) or ExternalData (1).
 */
using System.Xml.Serialization;
using LmCore.Utility;
using LmCore.MarkingData;


namespace LmCore.Utility
{
    public enum SerializationUsage
    {
        LocalData = 0,
        ExternalData = 1
    }

}
