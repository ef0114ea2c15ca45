/*
 * Applies a fixed set of recommended GS1 DataBar settings to a barcode and its parent group, and
 * builds the dialog text that lists the affected properties. Update clones both objects, writes
 * the recommended values to the clones and hands an old-to-new map to
 * CommonFeatures.UpdateMarkingData. BuildDetailMessage and BuildCompletedMessage each put a
 * different resource heading in front of the same body from BuildMessageBody. BuildMessageBody
 * caches one body per barcode type and composite flag in the single shared instance.
 */
using LmData.Properties;
using LmCore.MarkingData;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;

using System.Linq;
using PropertyValueType = System.Int32;

namespace LmCore.Utility
{
    public class AutoSettingHelper
    {
        #region 初期化

        /// <summary>
        /// Created on the first GetInstance call and then returned to every caller, so the message
        /// cache is shared by all of them.
        /// </summary>
        private static AutoSettingHelper? instance;

        //!< 自動設定ダイアログメッセージ本文のキャッシュ
        private readonly Dictionary<(GS1DataBarObject.GS1DataBarType, bool), string> cachedMessageBody;

        /// <summary>
        /// Private, so instances come only from GetInstance.
        /// </summary>
        private AutoSettingHelper()
        {
            this.cachedMessageBody = new Dictionary<(GS1DataBarObject.GS1DataBarType, bool), string>();
        }

        public static AutoSettingHelper GetInstance()
        {
            return instance ?? (instance = new AutoSettingHelper());
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// リソースに設定された推奨値と同じ値にプロパティを更新する
        /// </summary>
        /// <param name="oldData">元のマーキングデータ</param>
        /// <param name="elementWidth">エレメント幅</param>
        public void Update(GS1DataBarObject oldData, int elementWidth)
        {
            var tmpParent = oldData.GetParent<ObjectGroup>();
            // The originals are never edited; every change goes to these clones, and the map at
            // the end pairs each original with its replacement.
            ObjectGroup? tmpNewParent = tmpParent.CreateClone<ObjectGroup>();
            GS1DataBarObject? tmpObj = oldData.CreateClone<GS1DataBarObject>();
            var type = tmpObj.Type;
            var isComposite = tmpObj.IsComposite;

            // ElementWidth is set first because the group's line width and fill pitch, and the
            // Calc methods further down, all read it back from tmpObj.
            tmpObj.ElementWidth = elementWidth;
            // This is integer halving: an element width of 5 gives a line width and fill pitch of
            // 2.
            tmpNewParent.LineWidth = tmpObj.ElementWidth / 2;
            tmpNewParent.BarcodeFillPitch = tmpObj.ElementWidth / 2;

            // Each pair of cases covers a type and its CCACCB variant with the same values.
            // Unlisted types keep their height ratio, separation height and right guard, but still
            // get the common settings below.
            switch (type)
            {          
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated: // fallthrough
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB:
                    tmpObj.HeightRatio = 3300;
                    tmpObj.RightGuard = 30;
                    break;
                case GS1DataBarObject.GS1DataBarType.Stacked:
                case GS1DataBarObject.GS1DataBarType.StackedCCACCB:
                    tmpObj.HeightRatio = 700;
                    tmpObj.SeparationPatternHeight = 10;
                    tmpObj.RightGuard = 30;
                    break;
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectional:
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:
                    tmpObj.HeightRatio = 3300;
                    tmpObj.SeparationPatternHeight = 10;
                    tmpObj.RightGuard = 30;
                    break;
                case GS1DataBarObject.GS1DataBarType.Limited: // fallthrough
                case GS1DataBarObject.GS1DataBarType.LimitedCCACCB:
                    tmpObj.HeightRatio = 3400;
                    tmpObj.RightGuard = 30;
                    break;
                case GS1DataBarObject.GS1DataBarType.Expanded: // fallthrough
                case GS1DataBarObject.GS1DataBarType.ExpandedCCACCB:
                    tmpObj.HeightRatio = 3400;
                    tmpObj.RightGuard = 30;
                    break;
                default:
                    break;
            }
            // These settings apply to every type, including types that no case above matched.
            tmpObj.Invert = true;
            tmpObj.LeftGuard = 30;
            tmpObj.UseHumanReadable = true;
            tmpObj.IsHumanReadableAutoAdjust = true;
            // Character sizes are recomputed from the new element width, so these calls must stay
            // after ElementWidth is assigned.
            tmpObj.CharHeight = tmpObj.CalcCharHeight(tmpObj.ElementWidth);
            tmpObj.CharWidth = tmpObj.CalcCharWidth(tmpObj.ElementWidth);
            tmpObj.CharInterval = tmpObj.CalcCharInterval(tmpObj.ElementWidth);
            tmpObj.LineInterval = tmpObj.CalcLineInterval(tmpObj.ElementWidth);

            // The composite settings are written only when the original was composite; that flag
            // was read before the clone was changed.
            if (isComposite)
            {
                tmpObj.CompositeRows = 0;
                tmpObj.CompositeRowHeightRatio = 200;
                tmpObj.CompositeSeparationPatternHeight = 10;
                tmpObj.CompositeHorizontalQuietNarrowRatio = 10;
                tmpObj.CompositeUseHumanReadable = true;
            }
            // The keys are the originals and the values are the edited clones. The group is
            // included because its line width and fill pitch were changed on its clone.
            var map = new Dictionary<MarkingDataBase, MarkingDataBase> {
                {tmpParent, tmpNewParent },
                {oldData, tmpObj }
            };

            CommonFeatures.UpdateMarkingData(map, true, true, false);
        }

        /// <summary>
        /// 自動設定ダイアログに表示するメッセージ詳細部分を生成する
        /// </summary>
        /// <param name="type">対象のバーコード種</param>
        /// <param name="isComposite">コンポジットバーコードか？</param>
        /// <returns>メッセージ</returns>
        public string BuildDetailMessage(GS1DataBarObject.GS1DataBarType type, bool isComposite)
        {
            // The heading ends with a line break and the body starts with one, which leaves a
            // blank line between the heading and the first item.
            var sb = new StringBuilder();
            sb.AppendLine(Resources.RES_AutoSettingTargetPropertyText);
            sb.Append(this.BuildMessageBody(type, isComposite));

            return sb.ToString();
        }

        /// <summary>
        /// 自動設定ダイアログに表示するメッセージ本文完了部分を生成する
        /// </summary>
        /// <param name="type">対象のバーコード種</param>
        /// <param name="isComposite">コンポジットバーコードか？</param>
        /// <returns>メッセージ</returns>
        public string BuildCompletedMessage(GS1DataBarObject.GS1DataBarType type, bool isComposite)
        {
            // Same layout as BuildDetailMessage, with the confirm heading instead.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Resources.RES_AutoSettingConfirmText);
            sb.Append(this.BuildMessageBody(type, isComposite));

            return sb.ToString();
        }

        /// <summary>
        /// メッセージ本文部分を生成する
        /// </summary>
        /// <param name="type">対象のバーコード種</param>
        /// <param name="isComposite">コンポジットバーコードか？</param>
        /// <returns>メッセージ</returns>
        private string BuildMessageBody(GS1DataBarObject.GS1DataBarType type, bool isComposite)
        {
            if (this.cachedMessageBody != null)
            {
                // A repeated (type, isComposite) pair returns the stored text without rebuilding
                // it.
                var key = (type, isComposite);
                if (this.cachedMessageBody.ContainsKey(key))
                    return this.cachedMessageBody[key];
            }
            
            var sb = new StringBuilder();
            // These stay null. The lambdas below are expression trees that only name a property,
            // and building them does not evaluate tmpOG or tmpGS1DataBar.
            ObjectGroup? tmpOG = null;
            GS1DataBarObject? tmpGS1DataBar = null;
            // objInfo and gs1BarInfo are the class labels that start each item's path.
            var objInfo = PropertyNameHelper.ToDisplayName(typeof(ObjectGroup));
            var gs1BarInfo = EnumHelper.GetDisplayName(BarcodeKind.GS1DataBar);

            // The group's line width and fill pitch are listed first for every type.
            this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(objInfo, () => tmpOG.LineWidth));
            this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(objInfo, () => tmpOG.BarcodeFillPitch));
            // The Omnidirectional and Limited cases list only the height ratio. The stacked and
            // expanded cases also list the separation pattern height. Any other type lists
            // neither.
            switch (type)
            {
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncated:                   // fallthrough
                case GS1DataBarObject.GS1DataBarType.Limited:                // fallthrough
                case GS1DataBarObject.GS1DataBarType.OmnidirectionalAndTruncatedCCACCB:          // fallthrough
                case GS1DataBarObject.GS1DataBarType.LimitedCCACCB:
                    this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.HeightRatio));
                    break;
                case GS1DataBarObject.GS1DataBarType.Stacked:                // fallthrough
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectional:            // fallthrough
                case GS1DataBarObject.GS1DataBarType.Expanded:               // fallthrough
                case GS1DataBarObject.GS1DataBarType.StackedCCACCB:       // fallthrough
                case GS1DataBarObject.GS1DataBarType.StackedOmnidirectionalCCACCB:   // fallthrough
                case GS1DataBarObject.GS1DataBarType.ExpandedCCACCB:
                    this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.HeightRatio));
                    this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.SeparationPatternHeight));
                    break;
                default:
                    break;
            }
            this.Append(sb, this.CreateAutoSettingSentenceColumn<bool>(gs1BarInfo, () => tmpGS1DataBar.Invert));
            this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.LeftGuard));
            this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.RightGuard));
            
            // Composite barcodes list the composite row settings, then a label for the 1D
            // human-readable flag built from its category and a resource name, then
            // CompositeUseHumanReadable. Non-composite barcodes list UseHumanReadable under its
            // own display name.
            if(isComposite)
            {
                this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.CompositeRows));
                this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.CompositeRowHeightRatio));
                this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.CompositeSeparationPatternHeight));
                this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.CompositeHorizontalQuietNarrowRatio));
                this.Append(sb, TextEditHelper.JoinIgnoreEmpty(LmData.Properties.Constants.Default.PropertyFullPathDelimiter, gs1BarInfo,PropertyNameHelper.GetCategoryName(()=>tmpGS1DataBar.UseHumanReadable),Resources.RES_GS1DataBarObjectUseHumanReadable1DName));
                this.Append(sb, this.CreateAutoSettingSentenceColumn<bool>(gs1BarInfo, () => tmpGS1DataBar.CompositeUseHumanReadable));
            }
            else
            {
                this.Append(sb, this.CreateAutoSettingSentenceColumn<bool>(gs1BarInfo, () => tmpGS1DataBar.UseHumanReadable));
            }
            this.Append(sb, this.CreateAutoSettingSentenceColumn<bool>(gs1BarInfo, () => tmpGS1DataBar.IsHumanReadableAutoAdjust));
            this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.CharHeight));
            this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.CharWidth));
            this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.CharInterval));
            this.Append(sb, this.CreateAutoSettingSentenceColumn<PropertyValueType>(gs1BarInfo, () => tmpGS1DataBar.LineInterval));
            // For example, a non-composite Limited type yields, in order: line width, fill pitch,
            // height ratio, invert, left guard, right guard, human-readable, auto adjust, and the
            // four character settings, each on its own line.
            var messageBody = sb.ToString();

            // Stored under the same key tested at the top, so each pair is built at most once. Add
            // cannot collide, because a cache hit would have returned earlier.
            if (this.cachedMessageBody != null)
                this.cachedMessageBody.Add((type, isComposite), messageBody);

            return messageBody;
        }

        /// <summary>
        /// 改行に続けて文章を追加する
        /// </summary>
        /// <param name="sb">文章を蓄積するビルダー</param>
        /// <param name="value">追加する文章</param>
        private void Append(StringBuilder sb, string value)
        {
            // The line break comes before the text, so the body opens with a break and never ends
            // with one.
            sb.AppendLine().Append(value);
        }

        /// <summary>
        /// Builds one item from the class label and the category and display name of the property
        /// in exp, joined with the configured full-path delimiter through JoinIgnoreEmpty.
        /// </summary>
        private string CreateAutoSettingSentenceColumn<T>(string className, Expression<System.Func<T>> exp)
        {
            var categoryName = PropertyNameHelper.GetCategoryName(exp);
            var displayName = PropertyNameHelper.GetDisplayName(exp);
            var infoArray = new string[] {
                className,
                categoryName,
                displayName
            };

            return TextEditHelper.JoinIgnoreEmpty(LmData.Properties.Constants.Default.PropertyFullPathDelimiter, infoArray);
        }
        #endregion
    }
}
