/*
 * Lets the user pick one of four axis transformations (0, 90, 180 and minus 90 degrees) and passes
 * the choice to an EditAction callback that the owner sets. The constructor builds the option list
 * and preselects the entry matching the given type. Apply runs only when EditAction is set, a
 * target is selected and the CheckPrecondition callback returns true. Apply does not close the
 * window itself; closing is left to CloseView, which takes the cancel flag from its caller, while
 * Cancel closes with Cancel set to true.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Navi.ViewModels
{
    public class AxisTransformationEditorViewModel : ViewModelBase, IWindowCloseRequester
    {
        #region Fields

        private DispatcherCollectionEx<AxisTransformViewModel> _selectTargets;
        private object _selectedTarget;
        private ICommand _applyCommand;
        private ICommand _cancelCommand;
        #endregion

        #region Constructors

        public AxisTransformationEditorViewModel(AxisTransformType selectedType)
        {
            var targetList = new DispatcherCollectionEx<AxisTransformViewModel>
            {
                new AxisTransformViewModel(AxisTransformType.Degree_0),
                new AxisTransformViewModel(AxisTransformType.Degree_90),
                new AxisTransformViewModel(AxisTransformType.Degree_180),
                new AxisTransformViewModel(AxisTransformType.Degree_m90),
            };

            SelectTargets = targetList;
            // Single throws if selectedType matches none of the four entries, so only these four
            // values are accepted.
            SelectedTarget = targetList.Single(t => t.AxisTransformType == selectedType);
        }
        #endregion

        #region Events

        public event CancelEventHandler WindowCloseRequest;
        #endregion

        #region IWindowCloseRequester members

        public bool IsClosedByPageNavigated
        {
            get { return true; }
        }
        #endregion

        #region Properties

        public DispatcherCollectionEx<AxisTransformViewModel> SelectTargets
        {
            get { return _selectTargets; }
            // The extra callback calls Abandon on the held collection and clears the field;
            // SetPropertyValue in the base class decides when it runs.
            private set
            {
                SetPropertyValue(value, ref _selectTargets,
                    () => _selectTargets.Abandon(() => _selectTargets = null),
                    true);
            }
        }

        /// <summary>
        /// Typed as object, so Apply acts only when the selection is an AxisTransformViewModel; any
        /// other non-null value passes CanApply but invokes nothing.
        /// </summary>
        public object SelectedTarget
        {
            get { return _selectedTarget; }
            set { SetPropertyValue(value, ref _selectedTarget); }
        }
        #endregion

        #region Internal properties

        internal Func<bool> CheckPrecondition
        {
            private get;
            set;
        }

        internal Action<AxisTransformType> EditAction
        {
            private get;
            set;
        }
        #endregion

        #region Commands

        public ICommand ApplyCommand
        {
            get
            {
                return CreateRelayCommand(ref _applyCommand,
                    p => Apply(),
                    p => CanApply());
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return CreateRelayCommand(ref _cancelCommand,
                    p => Cancel(),
                    p => CanCancel());
            }
        }
        #endregion

        #region Command delegates

        private bool CanApply()
        {
            if (EditAction == null || SelectedTarget == null)
                return false;

            // A missing CheckPrecondition counts as not satisfied, so the owner must assign it
            // before Apply can ever run.
            return CheckPrecondition?.Invoke() ?? false;
        }

        private void Apply()
        {
            // Checked again so that a direct call cannot bypass the precondition.
            if (!CanApply())
                return;

            if (SelectedTarget is AxisTransformViewModel vm)
                EditAction?.Invoke(vm.AxisTransformType);
        }

        internal void CloseView(bool isCancel)
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(isCancel));
        }

        private bool CanCancel()
        {
            return true;
        }

        private void Cancel()
        {
            RaiseWindowCloseRequest(this, new CancelEventArgs(true));
        }

        private void RaiseWindowCloseRequest(object sender, CancelEventArgs e)
        {
            WindowCloseRequest?.Invoke(sender, e);
        }
        #endregion
    }

    /// <summary>
    /// One selectable entry in SelectTargets, wrapping a single transform type.
    /// </summary>
    public class AxisTransformViewModel : ViewModelBase
    {
        AxisTransformType axisTransformType;

        public AxisTransformViewModel(AxisTransformType type)
        {
            this.AxisTransformType = type;
        }

        public AxisTransformType AxisTransformType
        {
            get { return axisTransformType; }
            set { SetPropertyValue(value, ref axisTransformType); }
        }
    }
}
