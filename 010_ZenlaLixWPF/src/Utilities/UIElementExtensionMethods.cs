/*
 * Adds and removes adorners of a given type on a UI element through the element's adorner layer.
 * AttachAdorner checks whether an adorner of that type is already present. It either keeps that
 * adorner and skips the new one, or first removes every adorner of the type via DetatchAdorner,
 * then adds the new adorner and copies the element's ZIndex onto the layer. Both methods do
 * nothing when the element is null or has no adorner layer above it.
 */
using LmCore.Utility;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ZenlaLix.WPF.Utilities
{
    /// <summary>
    /// UI要素に関する拡張メソッドを提供します。
    /// </summary>
    public static class UIElementExtensionMethods
    {
        /// <summary>
        /// UI要素にアドーナを添付します。
        /// </summary>
        /// <typeparam name="TAdorner">アドーナの型</typeparam>
        /// <param name="adornedElement">アドーナの添付先要素</param>
        /// <param name="adorner">アドーナ</param>
        /// <param name="removeOldAdorner">古いアドーナを取り除く場合はtrue</param>
        public static void AttachAdorner<TAdorner>(this UIElement adornedElement, TAdorner adorner, bool removeOldAdorner) where TAdorner : Adorner
        {
            if (null != adornedElement)
            {
                // アドーナを添付し、Z値に添付先Z値を設定する
                var layer = AdornerLayer.GetAdornerLayer(adornedElement);
                if (null != layer)
                {
                    var hasAttached = false;
                    var adorners = layer.GetAdorners(adornedElement);
                    // GetAdorners returns null when the element has no adorners, so both null and
                    // empty mean nothing is attached yet.
                    if (!adorners.IsNullOrEmpty())
                    {
                        // OfType also matches subclasses of TAdorner.
                        hasAttached = adorners.OfType<TAdorner>().Any();
                        if (hasAttached && removeOldAdorner)
                        {
                            //古いアドーナを除去する
                            DetatchAdorner<TAdorner>(adornedElement);
                            hasAttached = false;
                        }
                    }

                    // When removeOldAdorner is false and a TAdorner already exists, the passed
                    // adorner is not added.
                    if (!hasAttached)
                    {
                        //アドーナがなければ添付してあげる
                        layer.Add(adorner);
                        Panel.SetZIndex(layer, Panel.GetZIndex(adornedElement));
                    }
                }
            }
        }

        /// <summary>
        /// アドーナの添付先のアドーナを取り除きます。
        /// </summary>
        /// <typeparam name="TAdorner">アドーナの型</typeparam>
        /// <param name="adornedElement">アドーナの添付先要素</param>
        public static void DetatchAdorner<TAdorner>(this UIElement adornedElement) where TAdorner : Adorner
        {
            if (null != adornedElement)
            {
                var layer = AdornerLayer.GetAdornerLayer(adornedElement);
                if (null != layer)
                {
                    var adorners = layer.GetAdorners(adornedElement);
                    if (!adorners.IsNullOrEmpty())
                    {
                        // 後方から前方へ突入していく
                        // プログラム的に追加すれば最後方から追加されるため、後方から前方へ消すのが一番不具合がない。
                        var another = adorners.OfType<TAdorner>().ToList();
                        another.Reverse();
                        foreach (var adorner in another)
                        {
                            layer.Remove(adorner);
                        }
                    }
                }
            }
        }
    }
}
