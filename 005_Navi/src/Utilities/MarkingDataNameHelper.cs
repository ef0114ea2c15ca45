/*
 * Builds display strings for marking data: a type label, an item name, and an excerpt. The excerpt
 * falls back to object-specific content when a marking object has no name. Each method tests types
 * in order and returns an empty string when no branch matches.
 */
using System.IO;
using LmCore.MarkingData;
using LmCore.Utility;
namespace Navi.Utilities {
    internal static class MarkingDataNameHelper {
        public static string ToTypeName(this MarkingDataBase source) {
            // The first matching pattern wins, so the branch order decides the label for a value
            // that fits several types. File IDs are padded to four digits, for example ID 7 named
            // A gives "[0007] A".
            if(source is MarkingFile file) {
                return $"[{file.ID:D4}] {file.Name}";
            }
            else if(source is ThreeDimensionalShape threeDimensional) {
                return threeDimensional.ShapeType.GetDisplayName();
            }
            else if(source is ObjectGroup objectGroup) {
                return objectGroup.Type.ToDisplayTypeName();
            }
            else if(source is BarcodeObject barcode) {
                return barcode.Kind.GetDisplayName();
            }
            else if(source is MarkingObjectBase markingObject) {
                return markingObject.GetType().ToDisplayName();
            }

            else if(source is SettingBase setting) {
                string name = setting.Name;
                // A setting with a null or empty name falls back to its type's display name.
                if(string.IsNullOrEmpty(name)) {
                    name = setting.GetType().ToDisplayName();
                }
                return name;
            }

            return string.Empty;
        }
        public static string ToItemName(this MarkingDataBase source) {

            if(source is (
                ObjectGroup or
                MarkingObjectBase or
                ThreeDimensionalShape)) {
                // A null Name becomes empty, and every other type always gives an empty string.
                return source.Name ?? string.Empty;
            }
            return string.Empty;
        }


        private static string ToIndividualInfo(this MarkingDataBase source) {
            if(source is TextObject textObject) {
                return textObject.Data.ToSingleLine();
            }
            else if(source is LookupTextObject lookupTextObject) {
                // A lookup text object shows its starting row index as text.
                return lookupTextObject.StartRowIndex.ToString();
            }
            else if(source is TrueTypeObject trueTypeObject) {
                return trueTypeObject.Data.ToSingleLine();
            }
            else if(source is LogoObject logoObject) {
                string path = logoObject.DataResourceKey;
                if(string.IsNullOrEmpty(path)) {
                    return string.Empty;
                }
                else {
                    // Only the file-name part of the resource key is kept, for example
                    // images/logo.png gives logo.png.
                    return Path.GetFileName(path);
                }
            }
            return string.Empty;
        }

        public static string ToExcerptedText(this MarkingDataBase source) {
            string itemName = source.ToItemName();

            // Only a MarkingObjectBase whose item name is null or empty falls back to its content.
            // Anything else keeps what ToItemName returned.
            if(source is MarkingObjectBase markingObject && string.IsNullOrEmpty(itemName)) {
                itemName = markingObject.ToIndividualInfo();
            }
            return itemName;
        }
    }
}
