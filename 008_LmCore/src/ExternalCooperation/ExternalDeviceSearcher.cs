/*
 * Finds LPABR30 devices through the currently selected laser marker. A WHO broadcast collects an
 * id per replying IP address, a VER broadcast collects model names, and only addresses whose model
 * matches the configured device name and that also gave a usable WHO reply become SearchResult
 * entries. When offline or when no laser marker is selected, the result is an empty list.
 */
using System;
using System.Collections.Generic;
using LmCore.MarkingData;

// レーザマーカ以外の外部機器を探索

namespace LmCore.ExternalCooperation
{
    public static class ExternalDeviceSearcher
    {
        private static readonly ushort UDP_WHO_PORT = LmData.Properties.Constants.Default.LPABRUDPWhoPort;
        private static readonly int UDP_TIMEOUT = LmData.Properties.Constants.Default.LPABRUDPTimeout;
        /// <summary>
        /// Each command is terminated with a carriage return before it is broadcast.
        /// </summary>
        private static readonly string WHO_CMD = LmData.Properties.Constants.Default.LPABRWhoCmd + '\r';
        private static readonly string VER_CMD = LmData.Properties.Constants.Default.LPABRVerCmd + '\r';

        private static readonly string LPABR30_DEVICE_NAME = LmData.Properties.Constants.Default.LPABR30DeviceName;

        /// <summary>
        /// 検索する探索結果を絞り込む。
        /// </summary>
        /// <returns>検索結果</returns>
        public static List<SearchResult> SearchLPABR30()
        {
            var results = new List<SearchResult>();

            if (SelectedHostHolder.IsOnline &&
                SelectedHostHolder.SelectedHost is LaserMarker sel)
            {
                // WHOコマンド送信
                var dicWho = sel.BroadCast(WHO_CMD, UDP_WHO_PORT, UDP_TIMEOUT);

                var dicSearchedId = new Dictionary<string, string>();
                foreach (var pair in dicWho)
                {
                    try
                    {
                        // The id is the part after the first colon of the first space-separated
                        // block: a reply "A:B C" gives "B". Replies without a colon, or a second
                        // id for the same address, throw and are skipped.
                        string[] blocks = pair.Value.Split(' ');
                        string part1 = blocks[0];
                        string ip = pair.Key;
                        string[] parts2 = part1.Split(':');
                        string id = parts2[1];
                        dicSearchedId.Add(ip, id);
                    }
                    catch
                    {
                    }
                }

                // VER（型名）を確認する。
                var dicSearchedModel = sel.BroadCast(VER_CMD, UDP_WHO_PORT, UDP_TIMEOUT);
                foreach (var pair in dicSearchedModel)
                {
                    try
                    {
                        // Only the text before the first carriage return is compared, ordinally
                        // and case-sensitively.
                        string[] blocks = pair.Value.Split('\r');
                        string part1 = blocks[0];
                        if (string.CompareOrdinal(
                            part1,
                            LPABR30_DEVICE_NAME) == 0)
                        {
                            // A matching device with no usable WHO reply throws here and is left
                            // out of the results.
                            var id = dicSearchedId[pair.Key];

                            var result = new SearchResult(ImageProcessorType.ABR30, pair.Key, id);
                            results.Add(result);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return results;
        }
    }


    public class SearchResult
    {
        #region Constructor

        /// <summary>
        /// The third argument is stored in Port; SearchLPABR30 passes the WHO id there.
        /// </summary>
        public SearchResult(ImageProcessorType type, string ipAddress, string port)
        {
            Type = type;
            IPAddress = ipAddress;
            Port = port;
        }

        #endregion


        public ImageProcessorType Type { get; private set; }

        public string IPAddress { get; private set; }

        public string Port { get; private set; }
    }
}
