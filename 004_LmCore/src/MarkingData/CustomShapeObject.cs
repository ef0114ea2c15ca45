/*
 * A marking object whose shape is made of custom shape elements kept in the base settings
 * collection, each identified by ID. Depending on the constructor, the collection starts empty, is
 * filled with disabled line elements for every index, or gets a given element at ID 0 with the
 * rest filled. FillOutElements later adds a disabled line for any missing ID, and Elements returns
 * a fresh, ID-sorted list. For external-data serialization, the elements are detached before
 * writing; after reading they are merged with existing ones, sorted by ID and attached again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections;

using LmData.Properties;
using LmCore.Utility;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 異型形状オブジェクト
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(CustomShapeObjectConverter))]
    [LocalizedDisplayName("RES_CustomShapeName")]
    [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V2000_1)]
    public class CustomShapeObject : MarkingObjectBase, IPlatformCompatibleObject
    {
        #region メンバ関数

        /// <summary>
        /// オブジェクト内に要素を生成する
        /// </summary>
        public CustomShapeObject(bool isBuildElements) :
            this(string.Empty)
        {
            // Chains to the named constructor with an empty name, and creates elements only when
            // asked.
            if (isBuildElements)
            {
                BuildElements();
            }
        }

        /// <summary>
        /// 形状に応じたデフォルト値で生成する
        /// </summary>
        /// <param name="firstElement">先頭に配置する小形状項目</param>
        public CustomShapeObject(CustomShapeElement firstElement) :
            base(string.Empty, MarkingObjectType.CUSTOM_SHAPE)
        {
            // Example: with an index range of 0 to 3, the given element becomes ID 0 and disabled
            // lines take IDs 1 to 3.
            BuildElements(firstElement);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CustomShapeObject(string name) :
            base(name, MarkingObjectType.CUSTOM_SHAPE)
        {
        }

        #endregion // メンバ関数

        #region パブリックプロパティ

        /// <summary>
        /// 異型形状オブジェクトのID
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder((int)DisplayOrder.ID)]
        public override int ID
        {
            // Overridden only to attach the refresh and order attributes; the value itself lives
            // in the base.
            get { return base.ID; }
            set { base.ID = value; }
        }

        /// <summary>
        /// 旧オブジェクトNo.1
        /// </summary>
        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [LocalizedCategoryName("ControlCat")]
        [PropertyOrder((int)DisplayOrder.FormerObjectNumber1)]
        [LocalizedDisplayName("RES_FormerCustomShapeObjectNumber1")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_FEATURE_V1300_1)]
        public int? FormerObjectNumber1
        {
            // Computed from ID on each read; it is read-only and null when the converter yields no
            // number.
            get { return LmdauObjectNumberConverter.GetInstance().TryConvertToFormerCustomShapeObjectNumber(ID); }
        }

        /// <summary>
        /// 旧オブジェクトNo.2
        /// </summary>
        [TypeConverter(typeof(ReadOnlyNullableConverter))]
        [ReadOnly(true)]
        [MergableProperty(false)]
        [LocalizedCategoryName("ControlCat")]
        [PropertyOrder((int)DisplayOrder.FormerObjectNumber2)]
        [LocalizedDisplayName("RES_FormerCustomShapeObjectNumber2")]
        [LocalizedDescription("")]
        [TargetFunctionLimits(FunctionLimitKeys.FLK_MSZ_COMPATIBILITY)]
        public int? FormerObjectNumber2
        {
            get { return LmuObjectNumberConverter.GetInstance().TryConvertToFormerCustomShapeObjectNumber(ID); }
        }

        /// <summary>
        /// X方向描画位置
        /// </summary>
        [LocalizedDisplayName("RES_MarkingPositionX")]
        public override int PositionX
        {
            get { return base.PositionX; }
            set { base.PositionX = value; }
        }

        /// <summary>
        /// Y方向描画位置
        /// </summary>
        [LocalizedDisplayName("RES_MarkingPositionY")]
        public override int PositionY
        {
            get { return base.PositionY; }
            set { base.PositionY = value; }
        }

        /// <summary>
        /// 小形状項目
        /// </summary>
        [Browsable(false)]
        public IList<CustomShapeElement> Elements
        {
            get
            {
                // ToList builds a new list on each call, so adding to or removing from it does not
                // change the object; Add and Remove do.
                return Settings.OfType<CustomShapeElement>()
                    .OrderBy(e => e.ID)
                    .ToList();
            }
        }

        #endregion // パブリックプロパティ

        #region プライベートメンバ変数

        /// <summary>
        /// シリアル化中のデータ
        /// </summary>
        private ArrayList serializedElements = null;

        #endregion // プライベートメンバ変数

        #region シリアル化

        /// <summary>
        /// デシリアル化した直後のイベントハンドラ
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The owner link of the inner settings is restored on every deserialization, since
            // OnSerializing clears it for external data.
            SetInnerSettingsOwner(this);

            if (DeserializationUsage.ExternalData == DeserializationContextHelper.ConvertToUsage(context))
            {
                // Only external data carries detached elements that have to be merged back.
                MergeDeserializedSettings();
            }
        }

        /// <summary>
        /// シリアル化する前のイベントハンドラ
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            if (SerializationUsage.ExternalData == SerializationContextHelper.ConvertToUsage(context))
            {
                // The detached elements wait in serializedElements until a deserialization merges
                // them.
                serializedElements = SerializationHelper.DetachSerializingDataFrom<CustomShapeElement>(this,
                                                                                                        this.settings,
                                                                                                        null);

                // The settings lose their owner for the external write.
                SetInnerSettingsOwner(null);
            }
        }

        /// <summary>
        /// デシリアル化したデータをマージする
        /// </summary>
        private void MergeDeserializedSettings()
        {
            if (this.settings != null)
            {
                bool hasDeserializedData = SerializationHelper.HasSerializedData(this.serializedElements);
                if (hasDeserializedData)
                {
                    // Combines the elements already in settings with the restored ones into one
                    // list.
                    var reproductiveList = this.settings.OfType<CustomShapeElement>().ToList();
                    reproductiveList.AddRange(SerializationHelper.GetDeserializedDataFrom<CustomShapeElement>(this.serializedElements));
                    // Sorts by ascending ID; for example, existing IDs 0 and 2 plus a restored 1
                    // give 0, 1, 2.
                    reproductiveList.Sort((CustomShapeElement x, CustomShapeElement y) => x.ID - y.ID);

                    // 重複設定値プロパティ追加時の不具合のために
                    var toRemove = this.settings.OfType<CustomShapeElement>().ToList();
                    // Every current element is removed because the combined list already holds it
                    // and is attached as a whole.
                    foreach (CustomShapeElement item in toRemove)
                    {
                        Remove(item);
                    }

                    SerializationHelper.AttachDeserializedDataTo(this, this.settings, reproductiveList);
                }
            }

            // Runs even when settings is null or nothing was restored, so buffered data is cleared
            // after each merge attempt.
            SerializationHelper.ResetDeserializedData(ref this.serializedElements);
        }

        #endregion // シリアル化

        #region パブリックメソッド

        /// <summary>
        /// コレクションに足りない小形状項目を補充する
        /// </summary>
        public void FillOutElements()
        {
            // Walks IDs 0 through CustomShapeElementIndexMax and adds a disabled line for each
            // gap. IDs already present, even duplicated ones, are left as they are, and each check
            // rebuilds the Elements list.
            for (int i = 0; i <= Constants.Default.CustomShapeElementIndexMax;i++ )
            {
                CustomShapeElement element = Elements.Where(e => e.ID == i).FirstOrDefault();
                if (null == element)
                {
                    LineElement toAdd = new LineElement(this) { ID = i, IsEnabled = false };
                    Add(toAdd);
                }
            }
        }

        #endregion // パブリックメソッド

        #region プライベートメソッド

        /// <summary>
        /// 各形状項目の設定値を作成する
        /// </summary>
        private void BuildElements()
        {
            BuildElements(null);
        }

        /// <summary>
        /// 形状に応じたデフォルト値で形状項目を生成する
        /// </summary>
        /// <param name="first">先頭に配置する小形状項目</param>
        private void BuildElements(CustomShapeElement first)
        {
            if (first != null)
            {
                // The given element is forced to ID 0, overwriting whatever ID it had.
                first.ID = 0;
                Add(first);
            }

            int startIndex = Constants.Default.CustomShapeElementIndexMin;
            int endIndex = Constants.Default.CustomShapeElementIndexMax;

            // With a first element the loop starts at 1, whatever CustomShapeElementIndexMin is.
            for (int i = (first != null) ? 1 : startIndex; i <= endIndex; i++)
            {
                int elementIndex = i;

                // Filler elements are disabled lines, one per remaining ID.
                LineElement element = new LineElement(this) { ID = elementIndex, IsEnabled = false };
                Add(element);
            }
        }

        #endregion // プライベートメソッド

#region 列挙型定義

        /// <summary>
        /// プロパティの表示順序定義
        /// </summary>
        private enum DisplayOrder
        {
            // 「制御」カテゴリ(0未満)
            ID = -4,
            /// <summary>
            /// The control category uses negative values: ID is -4, the two former numbers are -3
            /// and -2, and LayerId is -1.
            /// </summary>
            FormerObjectNumber1,
            FormerObjectNumber2,
            LayerId = -1,

            // 「基本」カテゴリ(0以上) 
            Name = 0,
            /// <summary>
            /// The basic category counts up from Name at 0 to PulseCycleOffset at 8.
            /// </summary>
            IsMarkable,
            IsWorkImage,
            PositionX,
            PositionY,
            Angle,
            LaserPowerOffset,
            ScanSpeedOffset,
            PulseCycleOffset
        }

#endregion //列挙型定義

    } // end of class CustomShapeObject
}
