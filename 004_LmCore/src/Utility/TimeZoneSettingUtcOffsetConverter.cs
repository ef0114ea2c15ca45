using System;
using System.ComponentModel;
using System.Collections.Generic;

using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// タイムゾーンの標準時間との差を指定するクラスです。
    /// </summary>
    public class TimeZoneSettingUtcOffsetConverter : TypeConverter
    {
        /// <summary>
        ///  TimeZoneSettingUtcOffsetConverter クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TimeZoneSettingUtcOffsetConverter()
        {
        }

        /// <summary>
        /// プロパティの標準値のリストを取得できるかどうかを指定します。
        /// </summary>
        /// <returns>
        /// プロパティ グリッドの一連の値リストから選択できる場合は true。それ以外の場合は false。
        /// </returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        
        /// <summary>
        /// このオブジェクトに対する指定の書式設定コンテキスト内の規定の値セットを取得します。
        /// </summary>
        /// <returns>
        /// <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/> で提供される指定のコンテキスト内での標準値のコレクション。
        /// </returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // 定数定義のときに生成するとConstantsの値が不正になるため、
            // コードを使用する場所で値を取得する
            int min = Constants.Default.UtcOffsetMin;
            int max = Constants.Default.UtcOffsetMax;
            // The loop needs a positive step. The bounds are inclusive and the values are seconds.
            // Example: min -3600, max 3600 and step 1800 give -3600, -1800, 0, 1800, 3600.
            int spanMin = Constants.Default.UtcOffsetSpanMin;
            List<int> utcOffsetList = new List<int>();
            for (int i = min; i <= max; i += spanMin)
            {
                utcOffsetList.Add(i);
            }

            return new StandardValuesCollection(utcOffsetList.ToArray());
        }

        /// <summary>
        /// この変換アダプタを使用して、指定したオブジェクトを指定した型オブジェクトに変換できるかどうかを示します。
        /// </summary>
        /// <returns>変換可能であれば true、それ以外の場合は false。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="destinationType">変換先の <see cref="T:System.Type"/> を指定します。 </param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string)) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// この変換アダプタを使用して、指定した型から値オブジェクトに変換できるかどうかを示します。
        /// </summary>
        /// <returns>変換可能であれば true、それ以外の場合は false。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="sourceType">変換元の <see cref="T:System.Type"/> を指定します。 </param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// 指定した値オブジェクトを指定の型に変換します。
        /// </summary>
        /// <returns>変換された値。</returns>
        /// <param name="context">オプションの書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="culture">オプションの <see cref="T:System.Globalization.CultureInfo"/> を含む <see cref="T:System.Globalization.CultureInfo"/> 。culture パラメータが null の場合、現在のカルチャが前提として使用されます。 </param>
        /// <param name="value">変換する <see cref="T:System.Object"/> を指定します。 </param>
        /// <param name="destinationType">変換先の型を指定する <see cref="T:System.Type"/> を指定します。 </param>
        /// <exception cref="T:System.ArgumentNullException">destinationType パラメータが null です。 </exception>
        /// <exception cref="T:System.NotSupportedException">変換を実行できません。 </exception>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Any int is turned into offset text, whatever destinationType is. Only non-int values
            // reach the base converter.
            if (value != null && value.GetType() == typeof(int))
            {
                var seconds = (int)value;
                return this.ConvertToString(seconds);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        /// 値オブジェクトを指定した型のオブジェクトに変換します。
        /// </summary>
        /// <returns>変換された <see cref="T:System.Object"/>。</returns>
        /// <param name="context">書式設定コンテキストを指定する <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> </param>
        /// <param name="culture">オプションの <see cref="T:System.Globalization.CultureInfo"/> を含む <see cref="T:System.Globalization.CultureInfo"/> 。culture が null の場合、現在のカルチャが前提として使用されます。 </param>
        /// <param name="value">変換する <see cref="T:System.Object"/> 。 </param>
        /// <exception cref="T:System.NotSupportedException">変換を実行できません。 </exception>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value != null && value.GetType() == typeof(string))
            {
                var seconds = (string)value;
                // The text must start with a sign character, as ConvertToString always writes.
                // Remove(0, 1) drops that first character, whatever it is.
                var minus = seconds[0] == '-';
                var hms = seconds.Split(':')[0].Remove(0, 1);
                var mis = seconds.Split(':')[1];
                // Only hours and minutes are read. "+05:30" gives 5*3600 + 30*60 = 19800. Empty
                // text or text without ':' throws IndexOutOfRangeException, and non-numeric parts
                // throw FormatException.
                var sum = int.Parse(hms) * 3600 + int.Parse(mis) * 60;
                // The sign is applied to the whole sum, so "-05:30" gives -19800.
                if (minus) sum *= -1;

                return sum;
            }

            return base.ConvertFrom(context, culture, value);

        }
        /// <summary>
        /// int型データを文字列に変換します。
        /// </summary>
        /// <param name="seconds">UTCとの差を秒数で指定(intのまま)。</param>
        /// <returns>例: マイナス12時間の場合 -43200 が渡ってくるので、"-12:00" を返す。</returns>
        private string ConvertToString(int seconds)
        {
            // The code works on the magnitude so that hours and minutes stay non-negative and the
            // sign is added only once.
            var abs = Math.Abs(seconds);
            var timeSpan = new TimeSpan(0, 0, abs);
            // Only the Hours and Minutes components are used, so seconds are dropped and whole
            // days would be lost. Example: -43200 gives 12:00, which becomes "-12:00".
            var hms = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00");
            // Zero counts as positive and gives "+00:00".
            if (seconds >= 0)
            {
                return "+" + hms;
            }
            else
            {
                return "-" + hms;
            }
        }
    }
}
