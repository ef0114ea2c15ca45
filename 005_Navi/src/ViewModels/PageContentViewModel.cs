using LmCore;
using Navi.Commands;
using Navi.Utilities;

namespace Navi.ViewModels
{
    /// <summary>
    /// ページコンテンツの ViewModel の共通部分。
    /// </summary>
    public abstract class PageContentViewModel : ViewModelBase, IPageContentViewModel
    {
        protected PageContentViewModel()
        {
        }

        #region IPageContentViewModel member

        void IPageContentViewModel.Initialize(bool isDefaultPage)
        {
            // The page session must exist before contexts are initialized.
            this.BeginPageSession();
            this.InitializeContexts(isDefaultPage);
        }

        bool IPageContentViewModel.OnBeforeLeaving(bool canCancel)
        {
            // While online and cancellable, leaving returns true without SaveOnBeforeLeaving if a
            // marker operation is running or awaiting host status, or if marking status is
            // anything but Standby or Ready. Offline or non-cancellable leaves always go to the
            // save step.
            if (canCancel && SelectedHostHolder.IsOnline)
            {
                var sharedGate = MarkerOperationSharedGate.GetInstance();
                if (sharedGate.IsExecuting || sharedGate.IsHostStatusWaitng)
                {
                    //操作中はダイアログを開かない
                    return true;
                }

                var hostStatus = HostStatusMonitor.GetInstance().HostStatus.MarkingStatus;
                switch (hostStatus)
                {
                    case LmCore.Session.MarkingStatus.Standby:
                    case LmCore.Session.MarkingStatus.Ready:
                        break;
                    default:
                        return true;
                }
            }
            return this.SaveOnBeforeLeaving(canCancel);
        }

        void IPageContentViewModel.Abandon()
        {
            this.AbandonContexts();
        }

        #endregion // IPageContentViewModel member

        #region Methods

        /// <summary>
        /// By default nothing is saved and false is returned.
        /// </summary>
        protected virtual bool SaveOnBeforeLeaving(bool canCancel) => false;

        protected virtual void AbandonContexts()
        {
            this.RemoveAllTaggedDisposables();
        }

        #endregion // Methods

        protected abstract void BeginPageSession();

        protected abstract void InitializeContexts(bool isDefaultPage);
    }
}
