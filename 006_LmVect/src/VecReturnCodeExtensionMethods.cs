using System;
using LmCore.Utility;

namespace LmVect {
    /// <summary>
    /// Static class having extended methods to VecReturnCode enumeration member
    /// </summary>
    public static class VecReturnCodeExtensionMethods {

        /// <summary>
        /// Get formatted error message associated with the return code
        /// </summary>
        /// <param name="retCode">Return code</param>
        /// <param name="getDxfFileName">Function to call to find out the DXF file name</param>
        /// <param name="errorCode">Error Code to be assinged</param>
        /// <returns>Error message associated with the return code, empty if n/a, </returns>
        public static string BuildDraGenerationErrorMessage(this VecReturnCode retCode, 
            Func<string> getDxfFileName, out string errorCode) {

            switch (retCode) {
                // Empty code and empty message together signal success to the caller.
                case VecReturnCode.VEC_ERR_NONE:
                    errorCode = string.Empty;
                    return string.Empty;
                // This message takes no file name, so getDxfFileName is not called.
                case VecReturnCode.VEC_ERR_DXF_RANGE_OVER:
                    errorCode = EnumHelper.GetErrorCode(retCode);
                    return StringHelper.GetErrorMessage(errorCode);
                case VecReturnCode.VEC_ERR_LOGO_DXF_INVALID: 
                case VecReturnCode.VEC_ERR_LOGO_DXF_PAIR:
                case VecReturnCode.VEC_ERR_LOGO_DRA_SIZE:
                case VecReturnCode.VEC_ERR_LOGO_FILE_STRING:
                case VecReturnCode.VEC_ERR_LOGO_FILE_RANGE:
                case VecReturnCode.VEC_ERR_LOGO_FILE_TYPE: {
                        errorCode = EnumHelper.GetErrorCode(retCode);

                        // A null delegate or a null result gives an empty file name in the
                        // message.
                        var dxf = getDxfFileName?.Invoke() ?? string.Empty;
                        return StringHelper.GetErrorMessage(errorCode, dxf);
                    }
            // Every code not listed above maps to this one fixed code, still formatted with the
            // file name.
            default:
                    errorCode = "E2059";

                    var d = getDxfFileName?.Invoke() ?? string.Empty;
                    return StringHelper.GetErrorMessage(errorCode, d) ;
            }
        }
    }
}
