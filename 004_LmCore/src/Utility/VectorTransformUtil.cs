/*
 * Builds one frozen WPF TransformGroup that maps an ObjectGroup's local coordinates outward. It
 * stacks the group's own flip, rotation and position, then transforms from the marking file's
 * general setting and external offset, and optionally the system-wide offset. TransformGroup
 * applies its children in the order they are added, so the Add order inside each private helper
 * and across them defines the result. Every angle passes through GeometryHelper.MdegToGDIAngle,
 * and every Y translation is negated, matching the scale of -1 on Y that the group transform
 * starts with.
 */
using System.Diagnostics;
using System.Windows.Media;

using LmCore.MarkingData;

namespace LmCore.Utility
{
  /// <summary>
  /// ベクタートランスフォーム変換のユーティリティクラス
  /// </summary>
  internal class VectorTransformUtil
  {
    private static VectorTransformUtil _instance;

    [DebuggerStepThrough]
    private VectorTransformUtil() { }

    [DebuggerStepThrough]
    public static VectorTransformUtil GetInstance()
    {
      // Created lazily; the constructor is private, so this is the only way to obtain an instance.
      return _instance ?? (_instance = new VectorTransformUtil());
    }

    /// <summary>
    /// トランスフォーム(グループ内のオブジェクトの座標系を
    /// レントゲン座標系に変換するために使われる)変数を作成する
    /// </summary>
    /// <param name="group">グループ</param>
    /// <param name="parentFile">グループを含むファイル</param>
    /// <param name="ignoreSysOffset">Xml出力するかどうか</param>
    /// <returns>トランスフォーム変換</returns>
    internal Transform BuildTransform(ObjectGroup group, MarkingFile parentFile, bool ignoreSysOffset)
    {
      // group is required, but a null parentFile simply adds no file transforms.
      ThrowIf.Null(group, "group");

      var result = new TransformGroup();
      var transforms = result.Children;

      // 3つのトラフォームの追加
      this.AddGroupTransform(transforms, group.AngleZ, group.PositionX, group.PositionY);
      this.AddFileTransform(transforms, parentFile);
      // When ignoreSysOffset is true the system offset is skipped. A missing provider or a null
      // setting also leaves it out, because AddSysTransform returns early on null.
      if (!ignoreSysOffset)
      {
        var sysSetting = ServiceLocator.Instance.GetService<IEnvironmentSettingProvider>()?.GetSystemOffsetSetting();
        this.AddSysTransform(transforms, sysSetting);
      }

      // Freezing makes the group immutable and usable from other threads, so callers cannot alter
      // the shared children through it.
      result.Freeze();

      return result;
    }

    #region Private method

    /// <summary>
    /// グループのトランスフォームをコレクションに追加する
    /// </summary>
    /// <param name="transforms">トランスフォームのコレクション</param>
    /// <param name="angle">回転角度</param>
    /// <param name="positionX">X座標</param>
    /// <param name="positionY">Y座標</param>
    /// <remarks>
    /// ※格納順はWINデータ準拠ですので、変更するとXmlが壊れる
    /// </remarks>
    private void AddGroupTransform(TransformCollection transforms, int angle, int positionX, int positionY)
    {
      // Example: a position of (100, 50) becomes a translation of (100, -50), applied after the Y
      // flip and the rotation, so the position itself is neither flipped nor rotated.
      if (transforms == null) return;

      // グループ座標系によるY軸反転スケーリング
      transforms.Add(this.CreateScaleTransform(1.0, -1.0));

      // グループの角度を値をGDI角度に変換して、圧縮フォーマット通りの回転角度変換
      var gdiAngle = GeometryHelper.MdegToGDIAngle(angle);
      transforms.Add(this.CreateRotateTransform(gdiAngle));

      // グループの位置をオフセットで変換
      transforms.Add(this.CreateTranslateTransform(positionX, -positionY));
    }

    /// <summary>
    /// メモリファイルのトランスフォームをコレクションに追加する
    /// </summary>
    /// <param name="transforms">トランスフォームのコレクション</param>
    /// <param name="parentFile">親ファイル</param>
    /// <remarks>
    /// ※格納順はWINデータ準拠ですので、変更するとXmlが壊れる
    /// </remarks>
    private void AddFileTransform(TransformCollection transforms, MarkingFile parentFile)
    {
      // Reads two optional sources: the external offset (angle and X/Y) and the general setting
      // (flips, rotation offset and X/Y offset). A missing external offset contributes zero angle
      // and zero offset.
      if (transforms == null || parentFile == null) return;

      var setting = parentFile.FindGeneralSetting();
      var other = parentFile.FindExternalOffset();
      var angle = 0.0;
      var offsetX = 0.0;
      var offsetY = 0.0;
      if (other != null)
      {
        angle = GeometryHelper.MdegToGDIAngle(other.CurrentOffsetTheta);
        offsetX = other.CurrentOffsetX;
        offsetY = -other.CurrentOffsetY;
      }

      var flipH = 0.0;
      var flipV = 0.0;
      var angleOffset = 0.0;
      var XOffset = 0.0;
      var YOffset = 0.0;
      if (setting != null)
      {
        // 圧縮フォーマットの値からシステム内の座標系に変換する。
        flipH = this.ToScaleFactorForScaleTransform(setting.FlipHorizontal);
        flipV = this.ToScaleFactorForScaleTransform(setting.FlipVertical);
        angleOffset = GeometryHelper.MdegToGDIAngle(setting.RotateOffset);
        XOffset = setting.XOffset;
        YOffset = -(setting.YOffset);
      }

      // 各種4DやFastMark-M 3の場合、PreviewImageの表示はReadFileCommandで改修するので、下はスルー。
      // Moving 3DやMoving 4Dの場合、基準線設定と補正値設定に応じて異なる。また以下が示す通り、他製品との変換順は逆。
      // この差を合わせるため、Moving3D/4D以外ではrotateを2回使用してトランスフォームの変換順を逆転している。

      bool is3DMode = setting?.Is3DMode ?? false;

      // The former-direction flag is decided per file by GeneralSetting and is separate from the
      // 3D flag; a null setting counts as not 3D.
      bool isFormerDirection = GeneralSetting.GetIsFormerOffsetSpecEnabledFrom(parentFile);

      // The four branches differ in which parts are added and in what order. Outside 3D mode, the
      // newer order folds both angles and both offsets into one scale-rotate-translate sequence.
      // The former order applies the external rotation and offset first, then the setting's flip,
      // rotation and offset. In 3D mode only the flip is added, plus the rotation offset in the
      // former order.
      if (!is3DMode)
      {
        if (!isFormerDirection)
        {
          // Example: an angleOffset of 10 and an external angle of 5 (after conversion) give a
          // single rotation of 15; the X and Y offsets are summed the same way.
          transforms.Add(this.CreateScaleTransform(flipH, flipV));
          transforms.Add(this.CreateRotateTransform(angleOffset + angle));
          transforms.Add(this.CreateTranslateTransform(XOffset + offsetX, YOffset + offsetY));
        }
        else
        {
          // The external offset comes first here, so the flip and the setting's rotation act on
          // coordinates that are already shifted.
          transforms.Add(this.CreateRotateTransform(angle));
          transforms.Add(this.CreateTranslateTransform(offsetX, offsetY));
          transforms.Add(this.CreateScaleTransform(flipH, flipV));
          transforms.Add(this.CreateRotateTransform(angleOffset));
          transforms.Add(this.CreateTranslateTransform(XOffset, YOffset));
        }
      }
      else
      {
        if (!isFormerDirection)
        {
          // In 3D mode the rotations and offsets from both sources are not added at all.
          transforms.Add(this.CreateScaleTransform(flipH, flipV));
        }
        else
        {
          transforms.Add(this.CreateScaleTransform(flipH, flipV));
          transforms.Add(this.CreateRotateTransform(angleOffset));
        }
      }
    }

    /// <summary>
    /// システムオフセットのトランスフォームをコレクションに追加する
    /// </summary>
    /// <param name="transforms">トランスフォームのコレクション</param>
    /// <param name="setting">設定</param>
    /// <remarks>
    /// ※格納順はWINデータ準拠ですので、変更するとXmlが壊れる
    /// </remarks>
    private void AddSysTransform(TransformCollection transforms, EnvironmentSysOffsetSetting setting)
    {
      if (transforms == null || setting == null) return;

      // The integer scale offsets are divided by 100000.0 to get factors: 100000 gives 1.0 and
      // 99500 gives 0.995.
      var scaleX = setting.SysScaleOffsetX / 100000.0;
      var scaleY = setting.SysScaleOffsetY / 100000.0;
      var angle = GeometryHelper.MdegToGDIAngle(setting.SysAngleOffset);
      var translateX = setting.SysOffsetX;
      var translateY = -setting.SysOffsetY;

      // The order is scale, rotate, translate, so the system translation itself is neither scaled
      // nor rotated.
      transforms.Add(this.CreateScaleTransform(scaleX, scaleY));
      transforms.Add(this.CreateRotateTransform(angle));
      transforms.Add(this.CreateTranslateTransform(translateX, translateY));
    }

    /// <summary>
    /// スケーリング変換のスケール値をスケーリング変換用の値に変換する
    /// </summary>
    /// <param name="isInvert">(圧縮フォーマットの)反転しているかどうか</param>
    /// <returns>スケール値</returns>
    private double ToScaleFactorForScaleTransform(bool isInvert)
    {
      // マイナス値で反転させる(ミラー反転とは異なる。点行列の），x = xf + T, y = yf +Tで表現できない)
      return (isInvert == false) ? 1.0 : -1.0;
    }

    /// <summary>
    /// Each helper freezes its transform before it is added, so the children of the returned group
    /// are immutable too.
    /// </summary>
    private Transform CreateScaleTransform(double scaleX, double scaleY)
    {
      var transform = new ScaleTransform(scaleX, scaleY);
      transform.Freeze();
      return transform;
    }

    private Transform CreateRotateTransform(double angle)
    {
      var transform = new RotateTransform(angle);
      transform.Freeze();
      return transform;
    }

    private Transform CreateTranslateTransform(double offsetX, double offsetY)
    {
      var transform = new TranslateTransform(offsetX, offsetY);
      transform.Freeze();
      return transform;
    }

    #endregion
  }
}
