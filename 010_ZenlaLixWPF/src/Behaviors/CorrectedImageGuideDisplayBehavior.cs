/*
 * Shows a CorrectedImageGuideAdorner over an Image whenever one of the Image's bindings pushes a
 * new value into it. Setup subscribes a weak listener to the Image's TargetUpdated event. Each
 * update first removes the adorner placed before and then adds a fresh one, so _imageAdorner holds
 * at most one guide.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using Livet.EventListeners.WeakEvents;
using ZenlaLix.WPF.UserControls;

namespace ZenlaLix.WPF.Behaviors
{
    /// <summary>
    /// 補正後画像のガイド表示ビヘイビア
    /// </summary>
    public class CorrectedImageGuideDisplayBehavior : BehaviorBase<Image>
    {
        private CorrectedImageGuideAdorner _imageAdorner;

        protected override void OnSetup()
        {
            Image image = AssociatedObject;

            if (image != null)
            {
                SubscribeOnTargetUpdatedEvent(image);
            }
        }

        protected override void OnCleanup()
        {
            RemoveAllTaggedDisposables();
        }

        private void SubscribeOnTargetUpdatedEvent(Image image)
        {
            LmCore.Utility.ThrowIf.Null(image, nameof(image));

            const string here = "AssociatedObject_TargetUpdated";
            RemoveTaggedDisposable(here);

            var listener = new LivetWeakEventListener<EventHandler<DataTransferEventArgs>, DataTransferEventArgs>(
                h => h.Invoke,
                h => image.TargetUpdated += h,
                h => image.TargetUpdated -= h,
                OnTargetUpdated);

            AddTaggedDisposable(here, listener);
        }

        /// <summary>
        /// WPF raises TargetUpdated only for bindings that set NotifyOnTargetUpdated, so the guide
        /// refreshes only on those updates.
        /// </summary>
        private void OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            RemoveAdorner();

            var image = (Image)sender;
            var adornerLayer = AdornerLayer.GetAdornerLayer(image);
            // GetAdornerLayer returns null when no adorner layer lies above the Image, for example
            // before it is in a visual tree. The new guide is then skipped, although the old one
            // may already be gone.
            if (adornerLayer == null) { return; }

            _imageAdorner = new CorrectedImageGuideAdorner(image);

            adornerLayer.Add(_imageAdorner);
            _imageAdorner.InvalidateVisual();
        }

        private void RemoveAdorner()
        {
            var image = AssociatedObject;
            var adornerLayer = AdornerLayer.GetAdornerLayer(image);

            // With no layer the old adorner can't be reached, so the field keeps its reference
            // instead of being cleared.
            if (_imageAdorner != null && adornerLayer != null)
            {
                adornerLayer.Remove(_imageAdorner);
                _imageAdorner = null;
            }
        }
    }
}
