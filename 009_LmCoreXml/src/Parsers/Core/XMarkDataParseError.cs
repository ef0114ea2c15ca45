/*
 * Names the parse results, from None through path, version, data and format problems to Unknown.
 */
namespace LmCore.Xml.Parsers.Core; 

public enum XMarkDataParseError {
    None,
    InvalidFilePath,
    NewerSpecVersion,
    MissingRequiredData,
    DuplicateUniqueData,
    InconvertibleValue,
    UnimportableData,
    InconsistentData,
    UnknownData,
    InvalidFormat,
    Unknown
}
