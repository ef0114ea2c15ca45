/*
 * Holds the offsets, flips, mode flags and scales used to transform marking coordinates. Each
 * offset is kept twice: once converted to display units (the Dcs fields) and once as the raw
 * integers from the settings (the Lcs fields). Update refreshes everything from a marking file and
 * a system offset setting, while each separate Update method refreshes the fields of one source.
 * Every Update method resets its fields to defaults when its source is null, so a missing file or
 * setting clears the old values rather than keeping them.
 */
using LmCore.MarkingData;
using System.Text;

namespace LmCore.Utility
{
    public class CoordinateTransformParameter
    {
        /// <summary>
        /// A single shared instance; its properties change through the Update methods, so calling
        /// Update on Default changes the values every user of Default reads.
        /// </summary>
        public static readonly CoordinateTransformParameter Default = new CoordinateTransformParameter();

        public CoordinateTransformParameter()
        {
        }

        /// <summary>
        /// Unlike the other flags, no Update method here sets this one; only callers change it.
        /// </summary>
        public bool IsApplySysOffset { get; set; }

        public bool IsFormerOffsetSpecEnabled { get; private set; }
        public bool Is3DMode { get; private set; }

        public bool IsInvertX { get; private set; }
        public bool IsInvertY { get; private set; }

        /// <summary>
        /// Starts at 1.0, the same value UpdateSysOffset restores when no system setting is given.
        /// </summary>
        public double SysScaleX { get; private set; } = 1.0;
        public double SysScaleY { get; private set; } = 1.0;

        /// <summary>
        /// Each Dcs/Lcs pair holds the same source offset in two forms: Dcs is converted to display
        /// pixels with Y negated and the angle converted, while Lcs copies the integers unchanged.
        /// </summary>
        private Offset<int, double> dcsGenOffset = Offset<int, double>.Default;
        public Offset<int, double> DcsGenOffset { get { return dcsGenOffset; } }
        private Offset<int, int> lcsGenOffset = Offset<int, int>.Default;
        public Offset<int, int> LcsGenOffset { get { return lcsGenOffset; } }

        private Offset<int, double> dcsExtOffset = Offset<int, double>.Default;
        public Offset<int, double> DcsExtOffset { get { return dcsExtOffset; } }
        private Offset<int, int> lcsExtOffset = Offset<int, int>.Default;
        public Offset<int, int> LcsExtOffset { get { return lcsExtOffset; } }

        private Offset<int, double> dcsSysOffset = Offset<int, double>.Default;
        public Offset<int, double> DcsSysOffset { get { return dcsSysOffset; } }
        private Offset<int, int> lcsSysOffset = Offset<int, int>.Default;
        public Offset<int, int> LcsSysOffset { get { return lcsSysOffset; } }

        public void Update
            (
            MarkingFile file,
            EnvironmentSysOffsetSetting sys,
            double scale
            )
        {
            // A null file, or a null part of it, reaches its helper as null, which resets that
            // group to defaults. The four calls write separate fields, so their order does not
            // change the result.
            UpdateExtOffset(file?.ExternalOffset, scale);
            UpdateGenRelatedMode(file?.General);
            UpdateGenOffset(file?.General, scale);
            UpdateSysOffset(sys, scale);
        }

        public void UpdateGenRelatedMode(GeneralSetting gen)
        {
            if (gen != null)
            {
                IsFormerOffsetSpecEnabled = GeneralSetting.GetIsFormerOffsetSpecEnabledFrom(gen);
                Is3DMode = gen.Is3DMode;
            }
            else
            {
                IsFormerOffsetSpecEnabled = false;
                Is3DMode = false;
            }
        }

        public void UpdateGenOffset
            (
            GeneralSetting gen,
            double scale
            )
        {
            if (gen != null)
            {
                // The flips depend on the general setting: a null setting clears both, so they
                // hold only while a GeneralSetting is present.
                IsInvertX = gen.FlipHorizontal;
                IsInvertY = gen.FlipVertical;
                UpdateDcsOffset(ref dcsGenOffset, gen.XOffset, gen.YOffset, gen.ZOffset, gen.RotateOffset, scale);
                UpdateLcsOffset(ref lcsGenOffset, gen.XOffset, gen.YOffset, gen.ZOffset, gen.RotateOffset);
            }
            else
            {
                IsInvertX = false;
                IsInvertY = false;
                dcsGenOffset = Offset<int, double>.Default;
                lcsGenOffset = Offset<int, int>.Default;
            }
        }

        /// <summary>
        /// This overload and the ExternalOffsetSetting overload write the same two fields, so
        /// whichever runs last decides the external offset; this one reads the Offset values, the
        /// other the CurrentOffset values.
        /// </summary>
        public void UpdateExtOffset
            (
            OffsetAdjustSetting adj,
            double scale
            )
        {
            if (adj != null)
            {
                UpdateDcsOffset(ref dcsExtOffset, adj.OffsetX, adj.OffsetY, adj.OffsetZ, adj.OffsetTheta, scale);
                UpdateLcsOffset(ref lcsExtOffset, adj.OffsetX, adj.OffsetY, adj.OffsetZ, adj.OffsetTheta);
            }
            else
            {
                dcsExtOffset = Offset<int, double>.Default;
                lcsExtOffset = Offset<int, int>.Default;
            }
        }

        public void UpdateExtOffset
            (
            ExternalOffsetSetting ext,
            double scale
            )
        {
            if (ext != null)
            {
                UpdateDcsOffset(ref dcsExtOffset, ext.CurrentOffsetX, ext.CurrentOffsetY, ext.CurrentOffsetZ, ext.CurrentOffsetTheta, scale);
                UpdateLcsOffset(ref lcsExtOffset, ext.CurrentOffsetX, ext.CurrentOffsetY, ext.CurrentOffsetZ, ext.CurrentOffsetTheta);
            }
            else
            {
                dcsExtOffset = Offset<int, double>.Default;
                lcsExtOffset = Offset<int, int>.Default;
            }
        }

        public void UpdateSysOffset
            (
            EnvironmentSysOffsetSetting sys,
            double scale
            )
        {
            if (sys != null)
            {
                // The integer settings are divided by 100000, so 100000 gives a scale of 1.0,
                // 99500 gives 0.995 and 0 gives 0.
                SysScaleX = sys.SysScaleOffsetX / 100000.0;
                SysScaleY = sys.SysScaleOffsetY / 100000.0;
                UpdateDcsOffset(ref dcsSysOffset, sys.SysOffsetX, sys.SysOffsetY, sys.SysOffsetZ, sys.SysAngleOffset, scale);
                UpdateLcsOffset(ref lcsSysOffset, sys.SysOffsetX, sys.SysOffsetY, sys.SysOffsetZ, sys.SysAngleOffset);
            }
            else
            {
                SysScaleX = 1.0;
                SysScaleY = 1.0;
                dcsSysOffset = Offset<int, double>.Default;
                lcsSysOffset = Offset<int, int>.Default;
            }
        }

        /// <summary>
        /// Writes one offset in display units straight into the caller's field through ref; scale
        /// affects only X, Y and Z, never the angle.
        /// </summary>
        private void UpdateDcsOffset
            (
            ref Offset<int, double> offset,
            int x,
            int y,
            int z,
            int angle,
            double scale
            )
        {
            offset.X = CoordinateConverter.ConvertUmToDispPx(x, scale); // ディスプレイユニット系の単位に変換
            offset.Y = CoordinateConverter.ConvertUmToDispPx(y, scale) * -1; // ディスプレイユニット系の単位に変換／Y方向反転
            offset.Z = CoordinateConverter.ConvertUmToDispPx(z, scale); // ディスプレイユニット系の単位に変換
            // The angle goes through MdegToGDIAngle without the scale, so the scale never changes
            // the rotation.
            offset.Angle = GeometryHelper.MdegToGDIAngle(angle);
        }

        /// <summary>
        /// Copies the raw setting integers with no unit conversion, no Y negation and no angle
        /// conversion, so Lcs values keep the settings' own units and sign.
        /// </summary>
        private void UpdateLcsOffset
            (
            ref Offset<int, int> offset,
            int x,
            int y,
            int z,
            int angle
            )
        {
            offset.X = x;
            offset.Y = y;
            offset.Z = z;
            offset.Angle = angle;
        }

        // for Debug
        public override string ToString()
        {
            // Puts each flag, offset and scale on its own line for debugging; IsApplySysOffset is
            // not included, and the offsets print through their own ToString.
            return new StringBuilder()
            .AppendFormat("IsFormerOffsetSpecEnabled = {0}", IsFormerOffsetSpecEnabled).AppendLine()
            .AppendFormat("Is3DMode = {0}", Is3DMode).AppendLine()
            .AppendFormat("IsInvertX = {0}, IsInvertY = {1}", IsInvertX, IsInvertY).AppendLine()
            .AppendFormat("DcsGenOffset = {0}", DcsGenOffset).AppendLine()
            .AppendFormat("LcsGenOffset = {0}", LcsGenOffset).AppendLine()
            .AppendFormat("DcsExtOffset = {0}", DcsExtOffset).AppendLine()
            .AppendFormat("LcsExtOffset = {0}", LcsExtOffset).AppendLine()
            .AppendFormat("ScaleX = {0}, ScaleY = {1}", SysScaleX, SysScaleY).AppendLine()
            .AppendFormat("DcsSysOffset = {0}", DcsSysOffset).AppendLine()
            .AppendFormat("LcsSysOffset = {0}", LcsSysOffset)
            .ToString();
        }
    }
}
