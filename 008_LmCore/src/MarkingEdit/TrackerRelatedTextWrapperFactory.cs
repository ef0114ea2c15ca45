/*
 * Lazily created single factory that picks the text wrapper class for TextTracker. It returns a
 * StandardTextWrapper for a TextObject, a LookupTextWrapper for a LookupTextObject, and null for
 * any other item.
 */
using LmCore.MarkingData;

namespace LmCore.MarkingEdit
{
    /// <summary>
    /// トラッカー用文字オブジェクトラップクラスのファクトリ
    /// TextTracker生成時に使用する
    /// </summary>
    internal class TrackerRelatedTextWrapperFactory
    {
        internal static TrackerRelatedTextWrapperFactory GetInstance()
        {
            return _instance ?? (_instance = new TrackerRelatedTextWrapperFactory());
        }

        private static TrackerRelatedTextWrapperFactory _instance;

        private TrackerRelatedTextWrapperFactory()
        {
        }

        /// <summary>
        /// マーキングデータを判定して、継承元が同じな文字オブジェクトに対応したクラスを生成する
        /// </summary>
        internal ITrackerRelatedTextWrapper CreateWrapper(ItemBase obj)
        {
            TextObject text;
            // TextObject is tested first, so it wins if an item matches both casts.
            if (null != (text = obj as TextObject))
            {
                return new StandardTextWrapper(text);
            }

            LookupTextObject lookUpText;
            if (null != (lookUpText = obj as LookupTextObject))
            {
                return new LookupTextWrapper(lookUpText);
            }

            // Null tells TextTracker to leave its inner trackers unset.
            return null;
        }
    }
}
