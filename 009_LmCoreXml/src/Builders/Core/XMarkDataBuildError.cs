/*
 * Names the results a mark-data build can report, from None to Unknown.
 */
namespace LmCore.Xml.Builders.Core; 

public enum XMarkDataBuildError {
    None,
    InvalidFilePath,
    InconvertibleValue,
    Unknown
}
