/*
 * Builds frozen WPF transform chains that place marking-file geometry on the display. The
 * constructor captures the display scale, the axis display position and a snapshot of the
 * coordinate-transform parameters, and each Create method fills a TransformGroup through the
 * private Add helpers. A TransformGroup applies its children in list order, so when a group step
 * is present it is added before the file step: the group is rotated and moved first, then
 * mirrored, rotated and moved by the device offsets. Scale and rotate steps pivot about the axis
 * display position, while translate steps do not. The system offset chain is built separately, and
 * only when the parameters enable it.
 */
using System.Windows;
using System.Windows.Media;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Utility;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// <see cref="GeometryDrawing"/> 用の Transform を生成します。
    /// </summary>
    internal class GeometryDrawingTransformUtil
    {
        /// <summary>
        /// Used only in AddGroupTransform, to convert group positions from μm to whole display
        /// pixels.
        /// </summary>
        private readonly double _scale;
        /// <summary>
        /// Pivot point for every scale and rotate step built here; translate steps ignore it.
        /// </summary>
        private readonly Point _offset;
        private readonly bool _isApplySysOffset;
        private readonly bool _isFormerOffsetSpecEnabled;
        private readonly bool _is3DMode;
        /// <summary>
        /// Each factor is -1 when that axis is inverted and 1 otherwise, so the ScaleTransform
        /// flips the axis without resizing it.
        /// </summary>
        private readonly (double scaleX, double scaleY) _mirror;
        private readonly Offset<int, double> _dcsGenOffset;
        private readonly Offset<int, double> _dcsExtOffset;
        private readonly Offset<int, double> _dcsSysOffset;
        private readonly (double x, double y) _sysScale;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="scale">倍率。</param>
        /// <param name="offset">軸の表示位置。</param>
        internal GeometryDrawingTransformUtil(
                double scale,
                Point offset,
                CoordinateTransformParameter parameter)
        {
            this._scale = scale;
            this._offset = offset;

            // A null parameter falls back to the default set, so every field below is assigned
            // from a non-null source.
            CoordinateTransformParameter param = parameter ?? CoordinateTransformParameter.Default;
            double fx = ToScaleFactorForScaleTransform(param.IsInvertX);
            double fy = ToScaleFactorForScaleTransform(param.IsInvertY);

            _isApplySysOffset = param.IsApplySysOffset;
            _isFormerOffsetSpecEnabled = param.IsFormerOffsetSpecEnabled;
            _is3DMode = param.Is3DMode;
            _mirror = (fx, fy);
            _dcsGenOffset = param.DcsGenOffset;
            _dcsExtOffset = param.DcsExtOffset;
            _dcsSysOffset = param.DcsSysOffset;
            _sysScale = (param.SysScaleX, param.SysScaleY);
        }

        /// <summary>
        /// <see cref="MarkingFile"/> 用の Transform を生成します。
        /// </summary>
        /// <param name="markingFile">Transform を作成する <see cref="MarkingFile"/>。</param>
        /// <returns>変換用の Transform。</returns>
        internal Transform CreateTransform(MarkingFile markingFile)
        {
            // A null file gives the identity transform rather than an exception, so callers can
            // apply the result without checking it.
            if (null == markingFile)
            {
                return Transform.Identity;
            }

            TransformGroup transformGroup = new TransformGroup();
            TransformCollection transforms = transformGroup.Children;
            this.AddFileTransform(transforms);
            // Freezing makes the group read-only and shareable across threads; its children are
            // already frozen by the Create helpers.
            transformGroup.Freeze();

            return transformGroup;
        }

        /// <summary>
        /// <see cref="ObjectGroup"/> 用の Transform を生成します。
        /// </summary>
        /// <remarks>指定したグループのオフセットから原点座標へ移動した後、グループの回転を行います。</remarks>
        /// <param name="markingFile">Transform を作成する <see cref="MarkingFile"/>。</param>
        /// <param name="group">Transform を作成する <see cref="ObjectGroup"/>。</param>
        /// <returns>変換用の Transform。</returns>
        internal Transform CreateTransform(MarkingFile markingFile, ObjectGroup group)
        {
            // If either argument is null the result is the identity, so the ThrowIf checks in
            // AddGroupTransform are not reached from here with a null group.
            if (null == markingFile || null == group)
            {
                return Transform.Identity;
            }

            TransformGroup transformGroup = new TransformGroup();
            TransformCollection transforms = transformGroup.Children;
            // Added before the file step so the group is placed in file coordinates first, and the
            // file-wide mirror and device offsets then act on the placed group.
            this.AddGroupTransform(transforms, group);
            this.AddFileTransform(transforms);
            transformGroup.Freeze();

            return transformGroup;
        }

        /// <summary>
        /// システムオフセット用の Transform を生成します。
        /// </summary>
        /// <returns>変換用の Transform。システムオフセットを適用しない場合は恒等変換。</returns>
        internal Transform CreateSysOffsetTransform()
        {
            // This check must stay ahead of AddSysTransform, which throws when the system offset
            // is disabled.
            if (!_isApplySysOffset)
            {
                return Transform.Identity;
            }

            TransformGroup transformGroup = new TransformGroup();
            TransformCollection transforms = transformGroup.Children;
            this.AddSysTransform(transforms);
            transformGroup.Freeze();

            return transformGroup;
        }


        /// <summary>
        /// オブジェクトグループを表示する Transform を生成します。
        /// </summary>
        /// <param name="transforms">追加先の Transform 。</param>
        /// <param name="group">Transform の生成元になるグループ。</param>
        private void AddGroupTransform(TransformCollection transforms, ObjectGroup group)
        {
            ThrowIf.Null(transforms, nameof(transforms));
            ThrowIf.Null(group, nameof(group));

            // Y is negated so the group's Y direction is turned into display Y, which grows
            // downward.
            int x = group.PositionX.ConvertUmToDispPx(this._scale);
            int y = group.PositionY.ConvertUmToDispPx(this._scale) * (-1);
            // The rotation is added before the translation, so the group turns about the axis
            // display position and is then moved to its place; in the other order its position
            // would also be swung around the axis position.
            double angle = group.AngleZ.MdegToGDIAngle();

            // グループの回転角度
            transforms.Add(this.CreateRotateTransform(angle));
            // グループの座標
            transforms.Add(this.CreateTranslateTransform(x, y));
        }

        /// <summary>
        /// 座標変換を表示する Transform を生成します。
        /// </summary>
        /// <param name="transforms">追加先の Transform 。</param>
        private void AddFileTransform(TransformCollection transforms)
        {
            ThrowIf.Null(transforms, nameof(transforms));

            // HACK: 3Dオフセットの仕組みが関係
            if (!_is3DMode)
            {
                // When the former spec is off, the mirror comes first and both offset translations
                // are applied after it, so they are not flipped. When it is on, the extended
                // rotation and translation come before the mirror, so the mirror about the axis
                // position also flips the extended offset; for example with X inverted, an
                // extended X offset of 10 then moves the geometry 10 toward -X.
                if (!_isFormerOffsetSpecEnabled)
                {
                    // ミラー
                    transforms.Add(this.CreateScaleTransform(_mirror.scaleX, _mirror.scaleY));
                    // 中心軸ぶん（ConfocalRef）回転
                    transforms.Add(this.CreateRotateTransform(_dcsExtOffset.Angle));
                    // 機種別の回転
                    transforms.Add(this.CreateRotateTransform(_dcsGenOffset.Angle));
                    // 中心軸ぶん（ConfocalRef）を
                    transforms.Add(this.CreateTranslateTransform(_dcsExtOffset.X, _dcsExtOffset.Y));
                    // 機種別の位置補正とオーバーレイマークの差分をWCSにて 移動
                    transforms.Add(this.CreateTranslateTransform(_dcsGenOffset.X, _dcsGenOffset.Y));
                }
                else
                {
                    // 中心軸ぶん（ConfocalRef）回転
                    transforms.Add(this.CreateRotateTransform(_dcsExtOffset.Angle));
                    // 中心軸ぶん（ConfocalRef）を
                    transforms.Add(this.CreateTranslateTransform(_dcsExtOffset.X, _dcsExtOffset.Y));

                    // ミラー
                    transforms.Add(this.CreateScaleTransform(_mirror.scaleX, _mirror.scaleY));
                    // 機種別の回転
                    transforms.Add(this.CreateRotateTransform(_dcsGenOffset.Angle));
                    // 機種別の位置補正とオーバーレイマークの差分をWCSにて 移動
                    transforms.Add(this.CreateTranslateTransform(_dcsGenOffset.X, _dcsGenOffset.Y));
                }
            }
            else
            {
                // In 3D mode no translations are added; only the mirror, plus the machine rotation
                // under the former spec, act on the geometry.
                if (!_isFormerOffsetSpecEnabled)
                {
                    // Only the mirror is added for 3D mode without the former spec.
                    transforms.Add(this.CreateScaleTransform(_mirror.scaleX, _mirror.scaleY));
                }
                else
                {
                    transforms.Add(this.CreateScaleTransform(_mirror.scaleX, _mirror.scaleY));
                    // Machine rotation is applied after the mirror, so with one axis inverted its
                    // visual direction is reversed.
                    transforms.Add(this.CreateRotateTransform(_dcsGenOffset.Angle));
                }

            }

        }

        /// <summary>
        /// 座標変換を表示する Transform を生成します。
        /// </summary>
        /// <param name="transforms">追加先の Transform 。</param>
        private void AddSysTransform(TransformCollection transforms)
        {
            // Adds scale, then rotation, then translation; the scale and rotation pivot about the
            // axis display position, and the translation follows them.
            ThrowIf.Null(transforms, nameof(transforms));
            if (!_isApplySysOffset)
            {
                throw new UnreachableException("システムオフセットを適用しない状態の場合、呼び出せません。");
            }

            // システムオフセット用倍率
            transforms.Add(this.CreateScaleTransform(_sysScale.x, _sysScale.y));
            // システムオフセット用回転
            transforms.Add(this.CreateRotateTransform(_dcsSysOffset.Angle));
            // システムオフセット用位置補正
            transforms.Add(this.CreateTranslateTransform(_dcsSysOffset.X, _dcsSysOffset.Y));
        }

        /// <summary>
        /// 反転フラグから反転時の倍率を取得する。
        /// </summary>
        /// <param name="isInvert">反転時は true。</param>
        /// <returns>反転時は-1、そうでなければ1。</returns>
        private static double ToScaleFactorForScaleTransform(bool isInvert)
        {
            // Example: IsInvertX true and IsInvertY false give the pair (-1, 1), a horizontal
            // mirror.
            return isInvert ? -1 : 1;
        }

        /// <summary>
        /// 指定した倍率とオフセットを使用した、<see cref="ScaleTransform"/>を生成します。
        /// </summary>
        /// <param name="scaleX">X軸方向の倍率</param>
        /// <param name="scaleY">Y軸方向の倍率</param>
        /// <returns>倍率変換。</returns>
        private Transform CreateScaleTransform(double scaleX, double scaleY)
        {
            // The center arguments make the scale pivot on the axis display position, so a factor
            // of -1 reflects across that position rather than across the canvas origin.
            ScaleTransform transform = new ScaleTransform(scaleX, scaleY, this._offset.X, this._offset.Y);
            transform.Freeze();
            return transform;
        }

        /// <summary>
        /// 指定した角度とオフセットを使用した、<see cref="RotateTransform"/>を生成します。
        /// </summary>
        /// <param name="angle">角度。</param>
        /// <returns>回転変換。</returns>
        private Transform CreateRotateTransform(double angle)
        {
            // The angle is in degrees; in WPF's downward-Y screen space a positive angle turns
            // clockwise about the axis display position.
            RotateTransform transform = new RotateTransform(angle, this._offset.X, this._offset.Y);
            transform.Freeze();
            return transform;
        }

        /// <summary>
        /// 指定したオフセットを使用した、<see cref="TranslateTransform"/>を生成します。
        /// </summary>
        /// <param name="offsetX">軸の表示位置 X 。</param>
        /// <param name="offsetY">軸の表示位置 Y 。</param>
        /// <returns>平行移動変換。</returns>
        private Transform CreateTranslateTransform(double offsetX, double offsetY)
        {
            // No center is involved, so the offset is added as given to the coordinates produced
            // by the earlier steps in the chain.
            TranslateTransform transform = new TranslateTransform(offsetX, offsetY);
            transform.Freeze();
            return transform;
        }
    }
}
