/*
 * Offers rank ID choices for a RankAuxTextInfo property, keyed by the integer value of RankIDType.
 * GetStandardValues stores the ParallelInputType of the object being edited in a field.
 * BuildIndexedDisplayNames reads that field to decide which IDs to list and to format each ID with
 * its I/O range from RankNumberSetting. When the LaserPointSugoroku function is not supported, the
 * table is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// レーザーポイントすごろくの補助テキスト型となる変換クラスです。
    /// </summary>
    public sealed class RankAuxTextIdConverter : AuxTextIndexedOptionConverterBase
    {
        /// <summary>
        /// The last input type seen by GetStandardValues. It keeps its earlier value, or the enum's
        /// default, when the context instance is not a RankAuxTextInfo.
        /// </summary>
        private LmCore.MarkingData.ParallelInputType parallelInputtype;

        /// <summary>
        /// RankAuxTextIdConverterクラスのインスタンスを初期化します。
        /// </summary>
        public RankAuxTextIdConverter()
            : base()
        { }

        /// <summary>
        /// 補助テキスト型の標準値のコレクションを返します。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // 親情報の取得
            // RankAuxTextInfoをキャスト出来なければプロパティの使用が出来ない為、親が存在しない当クラスではnullセットされる。nullの場合は0として扱う。
            if (context.Instance is RankAuxTextInfo rankAuxTextInfo)
            {
                // Set before delegating to the base, so names built afterwards use this object's
                // input type.
                parallelInputtype = rankAuxTextInfo.ParallelInputType;
            }
            return base.GetStandardValues(context);
        }

        /// <summary>
        /// 索引をキーとした表示名のディクショナリーを構築します。
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        protected override Dictionary<int, string> BuildIndexedDisplayNames(CultureInfo culture)
        {
            var enumValues = Enumerable.Empty<RankIDType>();
            // If the feature is not supported, enumValues stays empty and the result has no
            // entries.
            if (FunctionLimitChecker.Current.IsSupported(FunctionLimitKeys.LaserPointSugoroku))
            {
                if (this.parallelInputtype == ParallelInputType.AllInput)
                {
                    // AllInput offers every RankIDType; any other input type is limited to None
                    // and SpecifiedRank.
                    enumValues = Enum.GetValues(typeof(RankIDType)).OfType<RankIDType>();
                }
                else
                {
                    enumValues = new List<RankIDType>() {
                            RankIDType.None,
                            RankIDType.SpecifiedRank,
                        };
                }
            }

            var displayNames = new Dictionary<int, string>();
            if (culture != null)
            {
                foreach (var value in enumValues)
                {
                    var id = (int)value;
                    // The name is the numeric ID, a space, and the range text for that ID and
                    // input type.
                    var displayName = string.Format("{0} {1}", id, RankNumberSetting.GetIoRange(id, this.parallelInputtype));
                    displayNames.Add(id, displayName);
                }
            }
            else
            {
                // Without a culture the same IDs are kept, but with empty names.
                foreach (var value in enumValues)
                {
                    displayNames.Add((int)value, string.Empty);
                }
            }
            return displayNames;
        }
    }
}
