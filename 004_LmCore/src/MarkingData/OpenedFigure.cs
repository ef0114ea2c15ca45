/*
 * Base class for figures with open start and end points, adding two loop-back distances in the
 * quality adjustment category. The values are shown read-only because they are set automatically,
 * and both are range-checked against the LoopBackMin and LoopBackMax bounds.
 */
using System;
using System.ComponentModel;
using System.Windows;
using LmCore.Utility;
using LmData.Properties;
using System.Diagnostics.CodeAnalysis;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 図形基底クラス
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    public class OpenedFigure : Figure
    {
        //プロパティの表示順
        private enum DisplayOrder
        {
            LoopBackSt,
            LoopBackEnd
        }

        private int loopBackSt;
        private int loopBackEnd;

        /// <summary>
        /// The constructor is protected, so only derived figure types can create one.
        /// </summary>
        protected OpenedFigure(string name)
            : base(name)
        {
            // Assigning through the properties raises change notifications for the initial zero
            // values.
            LoopBackSt = 0;
            LoopBackEnd = 0;
        }

        /// <summary>
        /// ループバック設定：開始位置.ループバック距離（X軸）
        /// </summary>
        [ReadOnly(true)] //自動設定のためリードオンリーにする
        [ShiftableRange(typeof(int),"LoopBackMin","LoopBackMax",ErrorMessageResourceName="E2018",ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.LoopBackSt)]
        [LocalizedDisplayName("LoopBackStName")]
        [LocalizedDescription("")]
        public int LoopBackSt
        {
            get { return loopBackSt; }
            set
            {
                // No range check happens here; the ShiftableRange attribute on the property
                // reports out-of-range values as error E2018.
                loopBackSt = value;
                RaisePropertyChanged(nameof(LoopBackSt));
            }
        }

        /// <summary>
        /// ループバック設定：終了位置.ループバック距離（X軸）
        /// </summary>
        [ReadOnly(true)] //自動設定のためリードオンリーにする
        [ShiftableRange(typeof(int),"LoopBackMin","LoopBackMax",ErrorMessageResourceName="E2018",ErrorMessageResourceType = typeof(Resources))]
        [LocalizedCategoryName("QualityAdjustCat")]
        [PropertyOrder((int)DisplayOrder.LoopBackEnd)]
        [LocalizedDisplayName("LoopBackEndName")]
        [LocalizedDescription("")]
        public int LoopBackEnd
        {
            get { return loopBackEnd; }
            set
            {
                loopBackEnd = value;
                RaisePropertyChanged(nameof(LoopBackEnd));
            }
        }

        ///--------------------------------------------------
        /// <summary>
        /// 注目フィールド変更時の検証処理
        /// </summary> 
        /// <param name="changedObject">注目オブジェクト</param>
        /// <param name="propertyName">注目プロパティ名</param>
        ///--------------------------------------------------
        protected override void DoValidateInstance(object changedObject, string propertyName)
        {
            // Adds no checks of its own and passes validation straight to the base class.
            base.DoValidateInstance(changedObject, propertyName);
        }
    }
}
