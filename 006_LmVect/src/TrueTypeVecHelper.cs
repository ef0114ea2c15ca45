/*
 * Keeps a TrueType marking object in step with the vector file generated from it. LoadFromTtdFile
 * finds the TrueTypeObjects in a marking file and passes each one with an existing recorded VEC
 * path to TtdFile.Load. PrepareTtdFile checks the font and text, regenerates the file through
 * GenerateTtdFile when needed, resets errors E2611 and E2073 to empty messages and sets the data
 * resource key from the file name. GenerateTtdFile and GetStraightTextWidth both build a
 * TrueTypeParameters from the object's layout properties and give it to a TrueTypeVecGenerator:
 * the first writes the file and the second measures the text width.
 */
using System;
using LmCore.MarkingData;
using LmCore.Utility;
using LmData.Properties;
using LmVect.LogoConv;

namespace LmVect
{
    public static class TrueTypeVecHelper
    {
        /// <summary>
        /// Each TrueTypeObject found in the marking file is loaded in turn, and the per-object
        /// overload skips any object that has no usable file.
        /// </summary>
        public static void LoadFromTtdFile(MarkingFile markFile)
        {
            var truetypes = markFile.FindObjects<TrueTypeObject>();

            foreach (TrueTypeObject truetype in truetypes)
            {
                LoadFromTtdFile(truetype);
            }
        }

        internal static void LoadFromTtdFile(TrueTypeObject truetype)
        {
            string vecFilePath = truetype.VECFilePath;

            // A missing path or a missing file leaves the object unchanged and raises no error.
            if (string.IsNullOrEmpty(vecFilePath) == true)
                return;
            if (System.IO.File.Exists(vecFilePath) == false)
                return;

            // 外部参照中に定義されているtruetype.VECFilePathにはローカルファイルパスが入っているが、
            // truetype.VECFilePathに記録されたファイルパスは対象実行機のレーザーインストールフォルダ\logo内に記録されたものを参照する。
            TtdFile.Load(truetype.VECFilePath, truetype);
        }

        public static bool PrepareTtdFile(TrueTypeObject trueType)
        {
            ThrowIf.Null(trueType, "trueType");

            // Without a font family or text there is nothing to render, so preparation fails
            // before any file is written.
            if (string.IsNullOrEmpty(trueType.FontFamilyName) || string.IsNullOrEmpty(trueType.Data))
            {
                return false;
            }

            // 同一の外部参照ファイル内に複数のobjリソースが存在した場合、
            // objリソースから参照されている共通のVECファイルが複数回上書きされるのを防ぐため、こちらでも修正関係時のみ再生成することとした。
            if (trueType.IsChangedByOtherObject == false || trueType.IsGenerateError == true)
            {
                // A false result here returns at once, so the error messages that GenerateTtdFile
                // set are not reset by the lines below.
                if (GenerateTtdFile(trueType) == false)
                {
                    return false;
                }
            }

            // Reaching this point means generation succeeded or was skipped, so the missing-font
            // and generation errors are both reset to empty messages.
            trueType.SetInstanceError("E2611", string.Empty);
            trueType.SetInstanceError("E2073", string.Empty);

            trueType.SetDataResourceKey(PathHelper.GetFileName(trueType.VECFilePath), true);

            return true;
        }

        /// <summary>
        /// TTD変更.
        /// </summary>
        /// <param name="trueType">TTD.</param>
        /// <returns>成否.</returns>
        public static bool GenerateTtdFile(TrueTypeObject trueType)
        {
            // The result starts as true, so a call where the object is neither being edited nor
            // carrying an earlier error reports success without touching the file.
            bool result = true;

            if ((trueType.IsEditing == true) || (trueType.IsGenerateError == true))
            {
                // The output path is rebuilt on every generation as the logo directory followed by
                // the resource key.
                trueType.VECFilePath = SystemDirectory.PrepareLogoDirectory() + trueType.DataResourceKey;

                string errorID = "E2611";
                string message = string.Empty;
                // A missing font sets E2611 with its message and makes the result false, but
                // generation still goes ahead below. With an installed font, the same call clears
                // E2611 with an empty message.
                if (!trueType.IsInstalledFont())
                {
                    message = StringHelper.GetErrorMessage(errorID);
                    result = false;
                }
                trueType.SetInstanceError(errorID, message);

                using (TrueTypeVecGenerator generator = new TrueTypeVecGenerator())
                {
                    // Angles are stored on the object in millidegrees and converted to radians for
                    // the generator.
                    using (TrueTypeParameters truetypeParameters = new TrueTypeParameters(trueType.Data,
                        trueType.FontFamilyName, 0, 0, 0, trueType.CharHeight, trueType.CharWidth,
                        trueType.CharInterval, trueType.TextWidth, trueType.LineInterval, trueType.Radius,
                        GeometryHelper.MdegToRad(trueType.CharIntervalAngle), GeometryHelper.MdegToRad(trueType.ArcOpenAngle),
                        trueType.HatchingPitch, trueType.HatchingMargin, trueType.Shape, trueType.HOrigin,
                        trueType.VOrigin, trueType.Layout, trueType.IsBold, trueType.IsItalic,
                        trueType.IsHatched, trueType.IsWithoutOutline, trueType.IsKerningEnabled, trueType.HatchingDirection))
                    {
                        try
                        {
                            generator.GenerateTtdFile(trueType.VECFilePath, truetypeParameters, trueType);
                            // ResourceUpdated is set only when the generator returns without
                            // throwing.
                            trueType.ResourceUpdated = true;
                        }
                        catch (ArgumentException)
                        {
                            // An ArgumentException from the generator becomes instance error
                            // E2073, whose message names the TrueType object type. Other exception
                            // types reach the caller.
                            string generateErrorID = "E2073";
                            string generateMessage = StringHelper.GetErrorMessage(generateErrorID, Resources.ObjTypeTrueTypeName);
                            trueType.SetInstanceError(generateErrorID, generateMessage);
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        // 対象TrueTypeのデータに対して設定されているフォントで、印字に必要な横幅を算出する.
        public static int GetStraightTextWidth(TrueTypeObject truetype)
        {
            // Stays 0 when measuring fails.
            int textWidth = 0;

            // Every exception is swallowed, including those from building the parameters, so a
            // caller cannot tell a failure from a measured width of zero.
            try
            {
                using (TrueTypeVecGenerator generator = new TrueTypeVecGenerator())
                {
                    using (TrueTypeParameters parameters = new TrueTypeParameters(truetype.Data,
                    truetype.FontFamilyName, 0, 0, 0, truetype.CharHeight, truetype.CharWidth,
                    truetype.CharInterval, truetype.TextWidth, truetype.LineInterval, truetype.Radius,
                    GeometryHelper.MdegToRad(truetype.CharIntervalAngle), GeometryHelper.MdegToRad(truetype.ArcOpenAngle),
                    truetype.HatchingPitch, truetype.HatchingMargin, truetype.Shape, truetype.HOrigin,
                    truetype.VOrigin, truetype.Layout, truetype.IsBold, truetype.IsItalic,
                    truetype.IsHatched, truetype.IsWithoutOutline, truetype.IsKerningEnabled, truetype.HatchingDirection))
                    {
                        textWidth = generator.GetStraightTextWidth(parameters);
                    }
                }
            }
            catch
            {
                // 何もしない
            }

            return textWidth;
        }
    }
}
