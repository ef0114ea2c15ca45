/*
 * Holds the zoom, pan and rotation state of a trackball-driven 3D view and exposes it as one
 * Transform3DGroup with a scale, a rotate and a translate child. CurrentScale, CurrentOffset and
 * CurrentRotation store their value and then write it into the matching child of RootTransform in
 * place, so the group object stays the same. Zoom steps move by index along a fixed ascending
 * scale list, and IsMaximumScale and IsMinimumScale mark its two ends. The rotation-enabled choice
 * is kept in a static field, so each new instance starts with the last choice until
 * InitializeToolBarInfo clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using Livet;

namespace Navi.ViewModels
{
    public class TrackballOperationInfo : ViewModelBase
    {
        /// <summary>
        /// The 21 values run from 0.2 to 100 in ascending order; zooming in or out moves one index
        /// up or down, so the order matters.
        /// </summary>
        private static readonly IList<double> ScaleList;

        static TrackballOperationInfo()
        {
            ScaleList = new List<double>
            {
                0.2, 0.3, 0.4, 0.5, 0.75,
                1, 2, 3, 4, 5, 6, 7, 8, 9, 10,
                20, 30, 40, 50, 75, 100
            };
        }

        private Transform3D _rootTransform = Transform3D.Identity;
        private double _currentScale = 1;
        private Vector3D _currentOffset = DefaultOffset;
        private Quaternion _currentRotation = new Quaternion(DefaultAxis, DefaultAngle);

        /// <summary>
        /// Initializes a new instance of the TrackballOperationInfo class.
        /// </summary>
        public TrackballOperationInfo()
        {
            // A new instance takes the last rotation-enabled choice made by any instance, or false
            // if none has been made since InitializeToolBarInfo.
            _isRotationEnabled = LastIsRotationEnabled != null ? (bool)LastIsRotationEnabled : DefaultIsRotationEnabled;
            InitializeRootTransform();
        }

        internal static void InitializeToolBarInfo()
        {
            // After this, the next instance starts from DefaultIsRotationEnabled again.
            LastIsRotationEnabled = null;
        }

        private const bool DefaultIsRotationEnabled = false;
        private const double DefaultScale = 1;
        private static readonly Vector3D DefaultOffset = new Vector3D(0, 0, 0);
        private static readonly Vector3D DefaultAxis = new Vector3D(0, 1, 0);
        private const double DefaultAngle = 0;
        private static bool? LastIsRotationEnabled = null;

        private bool _isInProgress = false;
        private bool _isMaximumScale = false;
        private bool _isMinimumScale = false;
        /// <summary>
        /// A value of 0 means that no trackball operation is running.
        /// </summary>
        private Media3D.TrackballOperationType _currentOperation = 0;
        private bool _isRotationEnabled;
        private Predicate<object> _fitToWorkFilter;

        public bool IsInProgress
        {
            get { return this._isInProgress; }
            private set { this.SetPropertyValue<bool>(value, ref this._isInProgress); }
        }

        internal Media3D.TrackballOperationType CurrentOperation
        {
            get { return this._currentOperation; }
            set
            {
                this._currentOperation = value;
                // Any nonzero operation counts as in progress.
                this.IsInProgress = (value != 0);
            }
        }

        public Transform3D RootTransform
        {
            get
            {
                return this._rootTransform;
            }
            private set
            {
                this.SetPropertyValue<Transform3D>(value, ref this._rootTransform);
            }
        }

        public bool IsRotationEnabled
        {
            get
            {
                return this._isRotationEnabled;
            }
            internal set
            {
                // Saved statically even when the value is unchanged, so the next instance inherits
                // it.
                LastIsRotationEnabled = value;
                this.SetPropertyValue<bool>(value, ref this._isRotationEnabled);
            }
        }

        // It had occurred that the showing icon and the reverse value when IsRotationEnabled changes(2013-04-09).
        // So this method was added.
        internal void RaiseIsRotationEnabledChangedEvent()
        {
            // Raises the notification without changing the value, so bound views read
            // IsRotationEnabled again.
            this.RaisePropertyChanged("IsRotationEnabled");
        }

        public bool IsMaximumScale
        {
            get { return this._isMaximumScale; }
            private set { this.SetPropertyValue<bool>(value, ref this._isMaximumScale); }
        }

        public bool IsMinimumScale
        {
            get { return this._isMinimumScale; }
            private set { this.SetPropertyValue<bool>(value, ref this._isMinimumScale); }
        }

        public double CurrentScale
        {
            get
            {
                return this._currentScale;
            }
            private set
            {
                this.SetPropertyValue(value, ref this._currentScale);

                // The group built by InitializeRootTransform has exactly one scale child; if
                // RootTransform holds none, only the field and the flags change.
                var scaleTransform = ((this.RootTransform as Transform3DGroup)?.Children)?.OfType<ScaleTransform3D>()?.SingleOrDefault();
                if (scaleTransform != null)
                {
                    scaleTransform.ScaleX = value;
                    scaleTransform.ScaleY = value;
                    scaleTransform.ScaleZ = value;
                }

                // Synchronizes with the data change of IsMaximumScale and IsMinimumScale.

                this.IsMaximumScale = (ScaleList.Max() <= value);
                // For example, 100 sets IsMaximumScale and 0.2 sets IsMinimumScale; any value
                // between them clears both.
                this.IsMinimumScale = (ScaleList.Min() >= value);
            }
        }

        internal Vector3D CurrentOffset
        {
            get
            {
                return _currentOffset;
            }
            set
            {
                _currentOffset = value;

                // The translate child is moved in place; without one, only the field changes.
                var val = ((this.RootTransform as Transform3DGroup)?.Children)?.OfType<TranslateTransform3D>()?.SingleOrDefault();
                if (val != null)
                {
                    val.OffsetX = value.X;
                    val.OffsetY = value.Y;
                    val.OffsetZ = value.Z;
                }
            }
        }

        internal Quaternion CurrentRotation
        {
            get
            {
                return _currentRotation;
            }
            set
            {
                _currentRotation = value;

                var rot = ((this.RootTransform as Transform3DGroup)?.Children)?.OfType<RotateTransform3D>()?.SingleOrDefault();
                // Applied only when the rotation is an AxisAngleRotation3D, as built in
                // InitializeRootTransform; the quaternion's angle is in degrees.
                if (rot?.Rotation is AxisAngleRotation3D aar)
                {
                    aar.Axis = value.Axis;
                    aar.Angle = value.Angle;
                }
            }
        }

        internal Predicate<object> FitToWorkFilter
        {
            get
            {
                return this._fitToWorkFilter;
            }
            set
            {
                this._fitToWorkFilter = value;
            }
        }

        private void InitializeRootTransform()
        {
            var scaleTransform3D = new ScaleTransform3D(new Vector3D(1, 1, 1));
            var rotateTransform3D = new RotateTransform3D(new AxisAngleRotation3D(DefaultAxis, DefaultAngle));
            var translateTransform3D = new TranslateTransform3D(DefaultOffset);

            var transform3DGroup = new Transform3DGroup();

            // Children apply in order: scale about the origin, then rotate, then translate.
            transform3DGroup.Children.Add(scaleTransform3D);
            transform3DGroup.Children.Add(rotateTransform3D);
            transform3DGroup.Children.Add(translateTransform3D);

            this.RootTransform = transform3DGroup;
        }

        internal bool HasNextZoomInScale()
        {
            // IndexOf uses exact double equality; a scale not in the list gives -1, so zooming in
            // would then jump to 0.2.
            var nowIndex = ScaleList.IndexOf(this.CurrentScale);
            var nextIndex = nowIndex + 1;
            // For example, at 1 (index 5) the next index is 6, which exists, so this returns true;
            // at 100 it returns false.
            return TryGetScale(nextIndex, out _);
        }

        internal void SetNextZoomInScale()
        {
            var nowIndex = ScaleList.IndexOf(this.CurrentScale);
            var nextIndex = nowIndex + 1;
            var found = TryGetScale(nextIndex, out var nextScale);
            if (found)
                this.CurrentScale = nextScale;
        }

        internal bool HasNextZoomOutScale()
        {
            var nowIndex = ScaleList.IndexOf(this.CurrentScale);
            var nextIndex = nowIndex - 1;
            // At 0.2 (index 0) the next index is -1, so this returns false.
            return TryGetScale(nextIndex, out _);
        }

        internal void SetNextZoomOutScale()
        {
            var nowIndex = ScaleList.IndexOf(this.CurrentScale);
            var nextIndex = nowIndex - 1;
            var found = TryGetScale(nextIndex, out var nextScale);
            if (found)
                this.CurrentScale = nextScale;
        }

        internal bool SetLessOrEqualScale(double newScale)
        {
            // Both sides are compared as decimal; for example, 0.6 keeps 0.2 to 0.5 and sets 0.5,
            // while 0.1 keeps none.
            var found = (from s in ScaleList where ( (decimal)s <= (decimal)newScale ) select s);
            if (0 < found.Count())
            {
                this.CurrentScale = found.Max();
                return true;
            }
            else
            {
                // The scale is left unchanged when newScale is below 0.2.
                return false;
            }
        }

        internal void SetDefaultScale()
        {
            // The default of 1 is in the list, so stepping from it works.
            this.CurrentScale = DefaultScale;
        }

        internal int GetScaleListCount()
        {
            return ScaleList.Count;
        }

        private bool TryGetScale(int index, out double scale)
        {
            // The out value is 0 whenever the index is out of range.
            scale = 0.0;
            if (0 <= index && index < ScaleList.Count)
            {
                scale = ScaleList.ElementAt(index);
                return true;
            }
            else
            {
                return false;
            }
        }

    }

}
