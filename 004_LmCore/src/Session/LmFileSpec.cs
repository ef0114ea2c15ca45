/*
 * Fixed names, file-number ranges and reserved numbers for session files, with range checks over
 * them. The root, common-setting, access and auth-user numbers occupy 131067 to 131071. These sit
 * directly after the auth-settings range 130967 to 131066, which holds 100 numbers.
 */
namespace LmCore.Session
{
    internal class LmFileSpec
    {
        internal static readonly string ROOT_FILENAME = "root";
        internal static readonly string COMMONSETTING_FILENAME = LmData.Properties.Constants.Default.LmFileNameCommon;
        internal static readonly string AUTH_FILENAME = "auth";
        internal static readonly string AUTH_USERS_FILENAME = "AuthUsers";
        internal static readonly string AUTH_SETTINGS_FILENAME = "AuthSettings";

		internal static readonly int FirstMarkingFileNo = LmData.Properties.Constants.Default.MarkingFileIDMin;
		internal static readonly int LastMarkingFileNo = LmData.Properties.Constants.Default.MarkingFileIDMax;
		/// <summary>
		/// Parsed once at type initialization; a resource string that is not an integer makes
		/// int.Parse throw during the static setup.
		/// </summary>
		internal static readonly int FirstResourceFileNo = int.Parse(LmData.Properties.Resources.FirstResourceFileNo);
		internal static readonly int LastResourceFileNo = int.Parse(LmData.Properties.Resources.LastResourceFileNo);
		internal static readonly int FirstAuthSettingsFileNo = 130967;
		internal static readonly int LastAuthSettingsFileNo = 131066;

        // Value はマーキング系ファイルの範囲より後ろにあることが前提。
        internal const int PRIMARY_ROOT_FILENO = 131071;
        internal const int SECONDARY_ROOT_FILENO = 131068;
        internal const int COMMONSETTING_FILENO = 131069;
        internal const int ACCESS_FILENO = 131070;
        internal const int AUTH_USERS_FILENO = 131067;


		internal static bool IsInRangeLmFileID(int fno)
		{
			// The range runs up to the primary root number, so every reserved number above counts
			// as valid, including 131071 itself.
			return ((FirstMarkingFileNo <= fno) && (fno <= PRIMARY_ROOT_FILENO));
		}

		internal static bool IsInRangeMarkingFileNo(int fno)
		{
			return ((FirstMarkingFileNo <= fno) && (fno <= LastMarkingFileNo));
        }

		internal static bool IsInRangeAuthSettingsFileNo(int fno)
		{
			return ((FirstAuthSettingsFileNo <= fno) && (fno <= LastAuthSettingsFileNo));
        }
    }
}
