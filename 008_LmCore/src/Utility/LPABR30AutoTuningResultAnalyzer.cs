/*
 * Turns an auto-tuning reply made of TAG=value entries, each ended by a carriage return, into an
 * LPABR30AutoTuningResult. GetMatchString pulls out the text after each tag. Single numbers go
 * through int.TryParse, and enum fields also go through EnumHelper.ConvertToEnum with a fallback
 * member. The IMGPROC, FLASH and STPROI lists are split on commas and applied only when they hold
 * exactly five, five and four items. A missing or unparsable number is read as 0 before any
 * conversion. If anything throws, the partly built result is disposed and the exception rethrown.
 */
using LmData.Properties;
using System;
using System.Text.RegularExpressions;

namespace LmCore.Utility
{
    /// <summary>
    /// LPABR3.0 データ解析クラスです。
    /// </summary>
    public static class LPABR30AutoTuningResultAnalyzer
    {
        /// <summary>
        /// LPABR3.0 自動チューニング結果を取得します。
        /// </summary>
        /// <param name="data">取得データ</param>
        public static LPABR30AutoTuningResult GetLPABR30AutoTuningResult(string data)
        {
            var result = new LPABR30AutoTuningResult();
            try
            {
                // シャッタースピード(SHUTT)
                int shutter = 0;
                // The extracted text still ends with the carriage return, which int.TryParse
                // accepts as trailing white space, so SHUTT=3 followed by the carriage return
                // yields 3; a failed parse sets shutter to 0.
                int.TryParse(GetMatchString(data, "SHUTT"), out shutter);
                result.ShutterSpeed = EnumHelper.ConvertToEnum<ShutterSpeedType>(shutter, ShutterSpeedType.Type1on60);

                // ゲイン(GAIN)
                int gain = 0;
                int.TryParse(GetMatchString(data, "GAIN"), out gain);
                result.Gain = gain;

                // 画像処理(IMGPROC)
                var filter = GetMatchString(data, "IMGPROC").Split(',');
                // A missing tag gives an empty string, which splits into a single item, so this
                // block is skipped and all five filters stay as the new result held them; the last
                // item keeps the carriage return, which int.TryParse tolerates.
                if (filter.Length == 5)
                {
                    int ft1 = 0;
                    int.TryParse(filter[0], out ft1);
                    result.ImageFilter1 = EnumHelper.ConvertToEnum<ImageFilterType>(ft1, ImageFilterType.None);

                    int ft2 = 0;
                    int.TryParse(filter[1], out ft2);
                    result.ImageFilter2 = EnumHelper.ConvertToEnum<ImageFilterType>(ft2, ImageFilterType.None);

                    int ft3 = 0;
                    int.TryParse(filter[2], out ft3);
                    result.ImageFilter3 = EnumHelper.ConvertToEnum<ImageFilterType>(ft3, ImageFilterType.None);

                    int ft4 = 0;
                    int.TryParse(filter[3], out ft4);
                    result.ImageFilter4 = EnumHelper.ConvertToEnum<ImageFilterType>(ft4, ImageFilterType.None);

                    int ft5 = 0;
                    int.TryParse(filter[4], out ft5);
                    result.ImageFilter5 = EnumHelper.ConvertToEnum<ImageFilterType>(ft5, ImageFilterType.None);
                }

                // 黒レベル(BLKLV)
                int pedestal = 0;
                int.TryParse(GetMatchString(data, "BLKLV"), out pedestal);
                result.BlackLevel = pedestal;

                // ストロボ(FLASH)
                var flash = GetMatchString(data, "FLASH").Split(',');
                // Same count rule as the filters: the five flash values are applied together or
                // not at all.
                if (flash.Length == 5)
                {
                    int ext = 0;
                    int.TryParse(flash[0], out ext);
                    result.ExternalFlash = ext;

                    int ina = 0;
                    int.TryParse(flash[1], out ina);
                    result.InternalFlashA = ina;

                    int inb = 0;
                    int.TryParse(flash[2], out inb);
                    result.InternalFlashB = inb;

                    int inc = 0;
                    int.TryParse(flash[3], out inc);
                    result.InternalFlashC = inc;

                    int ind = 0;
                    int.TryParse(flash[4], out ind);
                    result.InternalFlashD = ind;
                }

                // The four STPROI values are taken as x, y, width and height in that order, and
                // only when exactly four are present.
                var roi = GetMatchString(data, "STPROI").Split(',');
                if (roi.Length == 4)
                {
                    int rx = 0;
                    int.TryParse(roi[0], out rx);
                    result.RegionX = rx;

                    int ry = 0;
                    int.TryParse(roi[1], out ry);
                    result.RegionY = ry;

                    int rw = 0;
                    int.TryParse(roi[2], out rw);
                    result.RegionWidth = rw;

                    int rh = 0;
                    int.TryParse(roi[3], out rh);
                    result.RegionHeight = rh;
                }

                // ミラー(MIRROR)
                int mirror = 0;
                int.TryParse(GetMatchString(data, "MIRROR"), out mirror);
                result.Mirror = EnumHelper.ConvertToEnum<MirrorType>(mirror, MirrorType.Normal);

                // Dot Peen Mark オプション(DPM)
                int dpm = 0;
                int.TryParse(GetMatchString(data, "DPM"), out dpm);
                result.DPMOption = EnumHelper.ConvertToEnum<DPMOptionType>(dpm, DPMOptionType.None);

                // シンボル種(TYPE)
                result.SymbolType = GetMatchString(data, "TYPE").Replace("\r", "");

                // 検出失敗判定時間(TOUT)
                int timeout = 0;
                // Parsed like the other single numbers; an absent TOUT leaves RegionTimeout at 0.
                int.TryParse(GetMatchString(data, "TOUT"), out timeout);
                result.RegionTimeout = timeout;
            }
            catch
            {
                // Disposing here means a caller never receives, and never has to clean up, a
                // result that failed halfway; the bare throw keeps the original stack trace.
                result.Dispose();
                throw;
            }

            return result;
        }

        /// <summary>
        /// 所定タグの書式に合致した文字列を戻します。
        /// </summary>
        /// <param name="data">入力文字列</param>
        /// <param name="tag">タグ</param>
        /// <returns>タグ文字列</returns>
        static string GetMatchString(string data, string tag)
        {
            // 下記形式抽出
            // (TAG=XXXXXXXXXX\r)

            var match = Regex.Match(data, tag + @"=.*?\r");
            // The lazy pattern stops at the first carriage return after the tag, and the returned
            // text keeps that carriage return. The tag is not anchored, so the first place where
            // the tag text is followed by '=' is used. With no match, Value is an empty string and
            // so is the return. Example: GAIN=12 plus a carriage return gives 12 plus the carriage
            // return.
            return match.Value.Replace(tag + "=", "");
        }
    }
}
