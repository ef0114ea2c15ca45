/*
 * Renders communication log fields as text, either for on-screen display or for writing to files.
 * Port and direction values each have two mappings: display names come from configurable constants
 * and resources, while file names are fixed literals. Unknown values map to an empty string.
 * Record payloads are rendered either as decoded text in the record's encoding, with control
 * characters replaced by readable tokens, or as space-separated hex. Both forms handle truncated
 * records by joining the stored head and tail around an omitted-byte count through the shared
 * omission format.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using LmCore.Utility;
using LmData.Properties;

namespace LmCore.LoggingData
{
    /// <summary>
    /// 通信履歴の欄を出力用に文字列化する
    /// フォーマット調整担当のクラス
    /// </summary>
    static
    class CommunicationLogFormatter
    {
        /// <summary>
        /// CommandPort の値を文字列に変換する (UI 表示用)
        /// </summary>
        internal static
        string PortToDisplayName(CommandPort port)
        {
            // Display names come from Constants settings or Resources, so they can differ by
            // configuration, unlike the literals used for file output.
            switch(port) {
                case CommandPort.RS232C:
                    return Constants.Default.CommandLog_RS232C;

                case CommandPort.Ethernet:
                    return Constants.Default.CommandLog_Ethernet;

                case CommandPort.Profinet:
                    return Resources.RES_ProfinetName;

                case CommandPort.EtherNetIp:
                    return Resources.RES_EtherNetIpName;

                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// CommandPort の値を文字列に変換する (ファイル出力用)
        /// </summary>
        internal static
        string PortToFixedName(CommandPort port)
        {
            // Fixed literals keep file output independent of display settings; unknown ports give
            // an empty string.
            switch (port) {
                case CommandPort.RS232C:
                    return "RS-232C";

                case CommandPort.Ethernet:
                    return "Ethernet";

                case CommandPort.Profinet:
                    return "PROFINET";

                case CommandPort.EtherNetIp:
                    return "EtherNet/IP";

                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// CommandDirection の値を文字列に変換する (UI 表示用)
        /// </summary>
        internal static
        string DirectionToDisplayName(CommandDirection direction)
        {
            // Receive maps to the right-arrow constant and Send to the left-arrow constant; any
            // other value yields an empty string.
            switch(direction) {
                case CommandDirection.Receive:
                    return Constants.Default.CommandLogTSV_RightArrow;

                case CommandDirection.Send:
                    return Constants.Default.CommandLogTSV_LeftArrow;

                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// CommandDirection の値を文字列に変換する (ファイル出力用)
        /// </summary>
        internal static
        string DirectionToFixedName(CommandDirection direction)
        {
            switch (direction) {
                case CommandDirection.Receive:
                    return "Receive";

                case CommandDirection.Send:
                    return "Send";

                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// 文書の文字符号化方式や制御文字の扱いに則して、生データを文字列化する
        /// </summary>
        internal static
        string BuildEncodedContent(MoldCommunicationLogRecord record)
        {
            // The record is checked with ThrowIf.Null before its bytes, encoding, original length
            // and split parameters are forwarded unchanged.
            ThrowIf.Null(record, "record");

            return BuildEncodedContent(record.Data, record.Encoding, record.DataLength, record.HeadLength, record.HeadFragment, record.TailFragment);
        }


        /// <summary>
        /// 文書の文字符号化方式や制御文字の扱いに則して、生データを文字列化する
        /// </summary>
        /// <param name="data">生データ</param>
        /// <param name="encoding">データ符号化方式</param>
        /// <param name="dlen">オリジナルのデータ長</param>
        /// <param name="hlen">先頭省略切り分け点</param>
        /// <param name="hFragment">先頭切り分け長さ</param>
        /// <param name="tFragment">末尾切り分け長さ</param>
        private static
        string BuildEncodedContent(byte[] data, MarkingData.CommandEncodingOptions encoding, ushort dlen, byte hlen, byte hFragment, byte tFragment)
        {
            // A record without payload renders as empty text.
            if (null == data) {
                return string.Empty;
            }

            var srcEncoding = ResolveEncoding(encoding);
        
            string content;
            // A stored buffer shorter than the original length means only head and tail were kept.
            // For example, dlen 100 with 64 stored bytes, hlen 20, hFragment 1 and tFragment 2
            // decodes bytes 0-18 as the head and bytes 22-63 as the tail. It reports 100 - 64 + 1
            // + 2 = 39 omitted bytes, so 19 + 42 + 39 = 100.
            if (dlen > data.Length) {
                // 先頭省略タイプで保存されているはずだから、分割して ...n ...を挿入
                int hLen = (hlen - hFragment);
                // The hFragment bytes just before hlen are left out of the head and the tFragment
                // bytes just after it are left out of the tail; both are counted as omitted
                // instead of being decoded.
                string hContent = srcEncoding.GetString(data, 0, hLen);

                int tOffset = (hlen + tFragment);
                int tLen = (data.Length - tOffset);
                string tContent = srcEncoding.GetString(data, tOffset, tLen);

                int omissionLength = dlen - data.Length + hFragment + tFragment;

                content = string.Format(Constants.Default.CommandLog_DataOmissionFormat, hContent, omissionLength, tContent);
            }
            else {
                // Only the first dlen bytes are decoded, so any stored bytes past the original
                // length are ignored.
                content = srcEncoding.GetString(data, 0, dlen);
            }

            // 制御コードは表記を変えて表示することにしました
            // 表記変更は本関数を呼び出して作った、ファイルに保存するデータのみに反映させます
            content = ReplaceControlCodes(content);

            // The returned text already has control characters replaced, so it is the file-output
            // form rather than raw decoded text.
            return content;
        }


        /// <summary>
        /// 16進数形式で文字列化する
        /// </summary>
        internal static
        string BuildHexadecimalContent(MoldCommunicationLogRecord record)
        {
            ThrowIf.Null(record, "record");

            return BuildHexadecimalContent(record.Data, record.DataLength, record.HeadLength);
        }


        /// <summary>
        /// 16進数形式で文字列化する
        /// </summary>
        private static
        string BuildHexadecimalContent(byte[] data, ushort dlen, byte hlen)
        {
            // A record without payload renders as empty text.
            if (null == data) {
                return string.Empty;
            }

            string content;
            int bufLen = data.Length;

            // In the truncated case the stored bytes are split at hlen. For example, dlen 100 with
            // 64 stored bytes and hlen 20 gives a 20-byte head, a 44-byte tail and an omission of
            // 36. Unlike the text form, no fragment bytes are dropped.
            if (dlen > bufLen) {
                // 先頭省略タイプなので「先頭部分」「省略」「末尾部分」で区切ってフォーマット表示する
                ushort tailLen = (ushort)((dlen > bufLen) ? bufLen - hlen : 0);

                // まずは 先頭部分
                string heading = (hlen > 0) ? BitConverter.ToString(data, 0, hlen) : string.Empty;

                // 次の尻尾
                string trailing = (tailLen > 0) ? BitConverter.ToString(data, hlen, tailLen) : string.Empty;

                // 最後に省略分の長さの差分を計算
                int omissionLength = dlen - bufLen;

                // An empty head or tail still passes through the format as an empty string.
                content = string.Format(Constants.Default.CommandLog_DataOmissionFormat, heading, omissionLength, trailing);
            }
            else {
                // フルデータ
                content = BitConverter.ToString(data, 0, dlen);
            }

            // ファイルに出力する時は空白区切りにする
            content = content.Replace('-', ' ');

            // BitConverter joins bytes with hyphens. The Replace just above turns every hyphen in
            // the whole result into a space, including any in the omission format text, so
            // 41-42-0D becomes 41 42 0D.
            return content;
        }


        /// <summary>
        /// 制御文字を < NUL > などの形式に置き換える
        /// </summary>
        private static
        string ReplaceControlCodes(string content)
        {
            // Null and empty input both return an empty string.
            if (string.IsNullOrEmpty(content)) {
                return string.Empty;
            }

            // 置き換え実行
            string replaced = Regex.Replace(content, @"[\x00-\x1f]|\x7f", new MatchEvaluator(match => {
                string value = match.Value ?? string.Empty;
                // An empty match contributes nothing.
                if (1 > value.Length) {
                    return string.Empty;
                }

                // Codes 0x00-0x1F index CtrlStr directly, so its 32 entries must stay in code
                // order. 0x7F is the only match at or above 32, so it falls through to DelStr.
                int code = value[0];
                if (CtrlStr.Length <= code) {
                    return DelStr;
                }

                return CtrlStr[code];
            }));

            return replaced;
        }


        /// <summary>
        /// データ符号化方式から文字エンコーディングを決める
        /// </summary>
        private static
        Encoding ResolveEncoding(MarkingData.CommandEncodingOptions option)
        {
            switch (option) {
                case MarkingData.CommandEncodingOptions.GB2312:
                    return EncodingBox.GB2312;

                case MarkingData.CommandEncodingOptions.LATIN1:
                    return EncodingBox.Latin1;

                // ShiftJIS and any unrecognized option both decode with EncodingBox.SJIS.
                case MarkingData.CommandEncodingOptions.ShiftJIS:
                default:
                    return EncodingBox.SJIS;
            }
        }


        /// <summary>
        /// Replacement tokens for codes 0x00 through 0x1F, one per code in ascending order; each
        /// entry's position is the character code it replaces.
        /// </summary>
        private static readonly string[] CtrlStr =
            {
                Constants.Default.Comm_Log_Nul,
                Constants.Default.Comm_Log_Soh,
                Constants.Default.Comm_Log_Stx,
                Constants.Default.Comm_Log_Etx,
                Constants.Default.Comm_Log_Eot,
                Constants.Default.Comm_Log_Enq,
                Constants.Default.Comm_Log_Ack,
                Constants.Default.Comm_Log_Bel,
                Constants.Default.Comm_Log_Bs,
                Constants.Default.Comm_Log_Ht,
                Constants.Default.Comm_Log_Lf,
                Constants.Default.Comm_Log_Vt,
                Constants.Default.Comm_Log_Ff,
                Constants.Default.Comm_Log_Cr,
                Constants.Default.Comm_Log_So,
                Constants.Default.Comm_Log_Si,
                Constants.Default.Comm_Log_Dle,
                Constants.Default.Comm_Log_Dc1,
                Constants.Default.Comm_Log_Dc2,
                Constants.Default.Comm_Log_Dc3,
                Constants.Default.Comm_Log_Dc4,
                Constants.Default.Comm_Log_Nak,
                Constants.Default.Comm_Log_Syn,
                Constants.Default.Comm_Log_Etb,
                Constants.Default.Comm_Log_Can,
                Constants.Default.Comm_Log_Em,
                Constants.Default.Comm_Log_Sub,
                Constants.Default.Comm_Log_Esc,
                Constants.Default.Comm_Log_Fs,
                Constants.Default.Comm_Log_Gs,
                Constants.Default.Comm_Log_Rs,
                Constants.Default.Comm_Log_Us
            };


        /// <summary>
        /// Token for 0x7F, the one matched code outside the range of CtrlStr.
        /// </summary>
        private static readonly string DelStr = Constants.Default.Comm_Log_Del;
    }
}
