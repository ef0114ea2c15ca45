/*
 * Converts ZLM marking files as a singleton built on CompatibleMarkingFileConverter. It supplies
 * the section converters, a default file number, the SET section step and a step run after each
 * section. That step stamps every marking object with the layer key it is stored under. It then
 * sorts each layer's list by object type and then ID, and adds the objects to object groups. In 3D
 * each layer goes to the group with the same key; in 2D all layers go to the first group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LmCore.Conversion.Zlm.Internals.SectionConverters;
using LmCore.MarkingData;

namespace LmCore.Conversion.Zlm
{
    #region クラス定義

    /// <summary>
    /// ZLM用形式ファイルからのデータ個別変換クラスです。
    /// </summary>
    internal class ZlmFileConverter : CompatibleMarkingFileConverter
    {
        #region シングルトン実装

        /// <summary>
        /// このクラスの唯一のインスタンスです。
        /// </summary>
        private static ZlmFileConverter instance = null;

        /// <summary>
        /// ZlmFileConverter クラスの新しいインスタンスを初期化します。
        /// </summary>
        private ZlmFileConverter()
        {
        }

        /// <summary>
        /// このクラスのシングルトンインスタンスを返します。
        /// </summary>
        /// <returns>このクラスの唯一のインスタンスです。</returns>
        public static ZlmFileConverter GetInstance()
        {
            if (instance == null)
            {
                instance = new ZlmFileConverter();
            }
            return instance;
        }

        #endregion

        /// <summary>
        /// ZLM用ファイルセクション変換オブジェクトの列挙値を構築します。
        /// </summary>
        /// <returns>ZLM用ファイルのセクション変換オブジェクトの列挙値です。</returns>
        protected override IEnumerable<SectionConverter> BuildConverters()
        {
            // Sixteen section converters are built anew on each call.
            List<SectionConverter> zlmConverters = new List<SectionConverter>()
			{
				new ZlmAllConditionSectionConverter(),
				new ZlmBarSectionConverter(),
				new ZlmCadSectionConverter(),
				new ZlmCntSectionConverter(),
				new ZlmLaserSectionConverter(),
				new ZlmLimSectionConverter(),
				new ZlmLineSectionConverter(),
				new ZlmMatrixSectionConverter(),
				new ZlmMojiSectionConverter(),
				new ZlmSftSectionConverter(),
				new ZlmStringSectionConverter(),
				new ZlmTableSectionConverter(),
				new ZlmPointRadSectionConverter(),
				new ZlmLayerSectionConverter(),
				new ZlmSurfaceSectionConverter(),
				new ZlmModelSectionConverter(),
			};

            return zlmConverters;
        }

        /// <summary>
        /// ZLM用のMarkingFileオブジェクトの初期化を行います。
        /// </summary>
        /// <param name="file">初期化を行うMarkingFileオブジェクトです。</param>
        /// <param name="defaultId">ファイルに含まれないIDが存在する場合に使用する、デフォルトのID。</param>
        protected override void SetDefaultFileNo(MarkingFile file, int? defaultId)
        {
            // A missing default ID gives file number 9999.
            file.ID = (!defaultId.HasValue ? 9999 : defaultId.Value);
        }

        /// <summary>
        /// ZLB用SET形式ファイルセクション変換オブジェクトを実行します。
        /// </summary>
        /// <param name="context">ファイル変換の構築に使用できる情報を含むコンテキストオブジェクトです。</param>
        /// <param name="targets">変換対象のデータオブジェクトが格納された構造体です。</param>
        /// <returns>ファイル変換に際して出力されたログ情報を含むオブジェクトの列挙値です。</returns>
        protected override IEnumerable<FileConversionLog> ConvertSetSection(
            FileConversionContext context,
            SectionConverterTargets targets)
        {
            // A fresh converter per call keeps its Logs limited to this conversion.
            ZlmSetSectionConverter converter = new ZlmSetSectionConverter();
            converter.ConvertSection(context, targets);

            return converter.Logs;
        }

        /// <summary>
        /// 指定したセクション変換オブジェクトが実行された後に行う処理を規定します。
        /// </summary>
        /// <param name="context">ファイル変換の構築に使用できる情報を含むコンテキストオブジェクトです。</param>
        /// <param name="targets">変換対象のデータオブジェクトが格納された構造体です。</param>
        protected override void OnSectionConverted(FileConversionContext context, SectionConverterTargets targets)
        {
            // オブジェクトにレイヤ番号を設定してから確定させる
            this.AddSortedObjectToObjectGroup(context, targets);
        }

        /// <summary>
        /// 対象のマーキングデータ集合を、各種パラメータに基づいて分類し、指定したオブジェクトグループに追加します。
        /// </summary>
        /// <param name="context">ファイル変換の構築に使用できる情報を含むコンテキストオブジェクトです。</param>
        /// <param name="targets">変換対象のデータオブジェクトが格納された構造体です。</param>
        private void AddSortedObjectToObjectGroup(FileConversionContext context, SectionConverterTargets targets)
        {
            #region レイヤ順での分割

            foreach (KeyValuePair<int, List<MarkingObjectBase>> kv in targets.MarkingObjects)
            {
                int key = kv.Key;
                foreach (MarkingObjectBase elem in kv.Value)
                {
                    // The dictionary key is the layer number, written onto each object before
                    // grouping.
                    elem.LayerId = key;
                }
            }

            #endregion

            #region オブジェクト順での分割

            foreach (KeyValuePair<int, List<MarkingObjectBase>> kv in targets.MarkingObjects)
            {
                kv.Value.Sort((a, b) =>
                {
                    // Example: a LOGO with ID 5 and a BARCODE with ID 9 compare as 3 - 0 = 3, so
                    // the barcode sorts first. Two objects of the same order fall back to ID
                    // order.
                    int order = this.GetMarkingOrder(a) - this.GetMarkingOrder(b);

                    if (order == 0)
                    {
                        order = a.ID - b.ID;
                    }

                    return order;
                });
            }

            #endregion

            #region オブジェクトグループに値を追加

            if (context.Is3D)
            {
                // 3Dの時は分割済み
                foreach (KeyValuePair<int, List<MarkingObjectBase>> kv in targets.MarkingObjects)
                {
                    // The group is looked up by layer key, so every layer in MarkingObjects needs
                    // a group under that key.
                    ObjectGroup target = targets.Groups[kv.Key];
                    foreach (MarkingObjectBase obj in kv.Value)
                    {
                        target.Add(obj);
                    }
                }
            }
            else
            {
                // 2Dの時はレイヤ分割のみ
                ObjectGroup target = targets.Groups.First().Value;
                // All layers go into the first group, in the enumeration order of MarkingObjects,
                // each layer already sorted by type and ID.
                foreach (KeyValuePair<int, List<MarkingObjectBase>> kv in targets.MarkingObjects)
                {
                    foreach (MarkingObjectBase obj in kv.Value)
                    {
                        target.Add(obj);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// 指定したマーキングオブジェクトの加工順序を類推します。
        /// </summary>
        /// <param name="obj">類推するマーキングオブジェクトです。</param>
        /// <returns>加工順序を数値化した値です。</returns>
        private int GetMarkingOrder(MarkingObjectBase obj)
        {
            // BARCODE and any type not listed here both get 0, so they sort together and are
            // ordered by ID.
            int result = 0;
            switch (obj.ObjectType)
            {
                case MarkingObjectType.BARCODE:
                    result = 0;
                    break;
                case MarkingObjectType.LOOKUP_TEXT:
                    result = 1;
                    break;
                case MarkingObjectType.POINTRAD:
                    result = 2;
                    break;
                case MarkingObjectType.LOGO:
                    result = 3;
                    break;
                case MarkingObjectType.CUSTOM_SHAPE:
                    result = 4;
                    break;
            }
            return result;
        }
    }

    #endregion
}
