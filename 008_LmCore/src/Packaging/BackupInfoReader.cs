/*
 * Turns the rows of a backup-info management file into a BackupInfo. Read is the override that
 * receives the rows; each row is a string array with the key in column 0 and the value in column
 * 1. For each known key, only the first row whose key matches ordinally is used, and a missing row
 * leaves the BackupInfo default for that item. The steps depend on their order: the spec version
 * can fall back to the navi version read after it, and the control-host flag needs the file type
 * and main version already stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.Utility;

namespace LmCore.Packaging
{
    /// <summary>
    /// バックアップ データ/イメージ情報ファイル解析クラスです。
    /// </summary>
    internal class BackupInfoReader : ManageFileReader<BackupInfo>
    {
        internal BackupInfoReader()
            : base(ManageFileType.BackupInfo)
        {
        }

        /// <summary>
        /// The rows are enumerated again for every key through FirstOrDefault, so the sequence must
        /// support repeated enumeration.
        /// </summary>
        protected override BackupInfo Read(IEnumerable<string[]> rows)
        {
            // 返す値の器を作っておく
            BackupInfo info = new BackupInfo();

            // システム情報キー and 値
            Dictionary<string, string> systemInfoKeyValues = new Dictionary<string, string>();
            // Only keys that have a row are collected. SetSystemInfo then replaces the whole
            // dictionary, so absent keys read back as empty strings.
            foreach (string key in BackupInfo.OrderedSystemInfoKeys)
            {
                // 目的の「行」を取り出して「システム情報」を取得する。
                var targetRow = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(key, i.ElementAtOrDefault(0) ?? string.Empty));
                if (targetRow != null)
                {
                    string value = targetRow.ElementAtOrDefault(1) ?? string.Empty;
                    // Add would throw on a repeated key; OrderedSystemInfoKeys lists each key
                    // once, so this cannot happen with the current list.
                    systemInfoKeyValues.Add(key, value);
                }
            }
            info.SetSystemInfo(systemInfoKeyValues);

            // コメント
            string commentKey = BackupFileSpec.BackupInfoCommentKey;
            var commentRow = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(commentKey, i.ElementAtOrDefault(0) ?? string.Empty));
            if (commentRow != null)
            {
                // The comment is percent-decoded. For example, "a%2Cb" becomes "a,b".
                string value = Uri.UnescapeDataString(commentRow.ElementAtOrDefault(1) ?? string.Empty);
                info.SetComment(value);
            }

            // マーカー名称
            string markerNameKey = BackupFileSpec.BackupInfoMarkerNameKey;
            var markerNameRow = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(markerNameKey, i.ElementAtOrDefault(0) ?? string.Empty));
            if (markerNameRow != null)
            {
                string value = markerNameRow.ElementAtOrDefault(1) ?? string.Empty;
                info.SetMarkerName(value);
            }

            // 作成日時
            string creationTimeKey = BackupFileSpec.BackupInfoCreationTimeKey;
            var creationTimeRow = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(creationTimeKey, i.ElementAtOrDefault(0) ?? string.Empty));
            if (creationTimeRow != null)
            {
                string str = creationTimeRow.ElementAtOrDefault(1) ?? string.Empty;
                DateTime dt;
                // DateTime.TryParse uses the current culture. An empty or unparsable value leaves
                // the creation time null.
                if ((!string.IsNullOrEmpty(str)) && (DateTime.TryParse(str, out dt)))
                {
                    info.SetCreationTime(dt);
                }
            }

            // ファイル種別
            string fileTypeKey = BackupFileSpec.BackupInfoFileTypeKey;
            var fileTypeRow = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(fileTypeKey, i.ElementAtOrDefault(0) ?? string.Empty));
            if (fileTypeRow != null)
            {
                string str = fileTypeRow.ElementAtOrDefault(1) ?? string.Empty;

                // An empty value keeps the default type. Otherwise each NaviFileType's extension
                // is compared with the value ignoring case, and when nothing matches the type is
                // set to -1.
                if (!string.IsNullOrEmpty(str))
                {
                    NaviFileType fileType = (NaviFileType)(-1);
                    foreach (NaviFileType type in Enum.GetValues(typeof(NaviFileType)))
                    {
                        if (StringHelper.CompareOrdinalIgnoreCase(NaviFileTypeExtensions.GetFileExtension(type), str))
                        {
                            fileType = type;
                            break;
                        }
                    }
                    info.SetFileType(fileType);
                }
            }

            // Spec
            SpecVersion specVersion = null;
            string specVersionKey = BackupFileSpec.BackupInfoSpecVersionKey;
            var specVersionRow = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(specVersionKey, i.ElementAtOrDefault(0) ?? string.Empty));
            if (specVersionRow != null)
            {
                string value = specVersionRow.ElementAtOrDefault(1) ?? string.Empty;
                // Parse may return null, in which case an empty spec version is stored and
                // specVersion stays null so the navi fallback below can apply.
                specVersion = SpecVersion.Parse(value);
                info.SetSpecVersion(specVersion?.ToString() ?? string.Empty);
            }

            // Navi
            string naviVersionKey = BackupFileSpec.BackupInfoNaviVersionKey;
            var naviVersionRow = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(naviVersionKey, i.ElementAtOrDefault(0) ?? string.Empty));
            if (naviVersionRow != null)
            {
                string value = naviVersionRow.ElementAtOrDefault(1) ?? string.Empty;
                NaviVersion naviVersion = NaviVersion.Parse(value);
                info.SetNaviVersion(naviVersion?.ToString() ?? string.Empty);

                // The navi fallback applies only when there was no spec row or its value did not
                // parse.
                if ((specVersion == null) && (naviVersion != null))
                {
                    // Spec 未取得時は Navi バージョンから Spec バージョンを再現する。
                    specVersion = naviVersion.ToSpecVersion();
                    info.SetSpecVersion(specVersion.ToString());
                }
            }

            // ファイルバージョン
            string fileVersionKey = BackupFileSpec.BackupInfoFileVersionKey;
            var fileVersionRow = rows.FirstOrDefault(i => StringHelper.CompareOrdinal(fileVersionKey, i.ElementAtOrDefault(0) ?? string.Empty));
            if (fileVersionRow != null)
            {
                string value = fileVersionRow.ElementAtOrDefault(1) ?? string.Empty;
                int val;
                // An unparsable file version leaves the default of 0.
                if (TryParse(value, out val))
                {
                    info.SetFileVersion(val);
                }
            }

            // コントロールホスト由来データ判定
            if (info.GetFileType() == NaviFileType.BackupFile)
            {
                // The flag is computed only for backup files; other file types keep false. The
                // check uses the main version with its build part trimmed.
                string mainVersion = info.GetShortMainVersion();
                bool isFromControlHost = PackagingUtil.GetInstance().IsCreatedFromControlHost(mainVersion);
                info.SetIsCreatedFromControlHost(isFromControlHost);
            }

            return info;
        }
    }
}
