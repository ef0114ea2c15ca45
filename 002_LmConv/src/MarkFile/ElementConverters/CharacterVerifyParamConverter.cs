/*
 * Moves the character inspection parameters between one file element and the marking file's
 * general settings, rather than a setting of its own. Write serialises a GeneralSetting into one
 * element at the running position. Reading copies the element back into MarkingFile.General and
 * returns null, since nothing new is added. The generic WriteEntry path is not supported.
 */
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
  // ----------------------------------------------------------------
  // 文字検査チェックパラメータ変換クラス
  // ----------------------------------------------------------------
  internal class CharacterVerifyParamConverter : ParamElementConverter
  {
    #region メソッド

    internal unsafe void Write(
      ExtendableBuffer buffer,
      ref int position,
      ref int count,
      GeneralSetting setting)
    {
      var elementSize = sizeof(TCharacterVerifyParamElement);
      buffer.Alloc(elementSize);

      TCharacterVerifyParamElement* element;
      fixed (byte* buf = &buffer.Buffer[position])
      {
        element = (TCharacterVerifyParamElement*)buf;

        element->super.element.type = 8195;
        element->super.element.size = (ushort)elementSize;
        element->super.param_type = 25;

        element->enabled = (byte)setting.IsEnabledImageInspection;
        // The element stores the input timing as a flag: 1 for EachAction and 0 for any other
        // value.
        element->timing_in_enabled =
          (byte)(setting.CodeReadBundleControl == SignalInputTiming.EachAction
            ? 1
            : 0);
        element->capture_times = (byte)setting.CodeReadImagingTime;
        element->target_device = (byte)setting.CodeReadImageProcessorType;

        ////コードリード（システム）で変更分
        element->product_type = setting.CodeReadImageProsessor;
        element->connect_timeout = setting.ImageInspectionResponseTimeOut;

        ////フリーコマンドで変更分
        element->target_obj_num = setting.TargetObjectNo;
        element->check_num_string =
          (ushort)setting.CodeOrCharacterObjectCheckerNo;
      }

      position += elementSize;
      count++;
    }

    protected override unsafe SettingBase ReadTypeSpecified(
      TParamElement* paramEntry,
      MarkingDataBase scope)
    {
      var element = (TCharacterVerifyParamElement*)paramEntry;

      // Reading does nothing when the scope is not a MarkingFile or has no General setting.
      if (scope is MarkingFile markingFile && markingFile.General != null)
      {
        // Any nonzero enabled byte counts as Do, and only 0 as Not. The timing flag below is read
        // the same way, with nonzero meaning EachAction and zero meaning Once.
        markingFile.General.IsEnabledImageInspection = element->enabled == 0
          ? DisplayedDoNot.Not
          : DisplayedDoNot.Do;

        ////前方コードリード（システム外）で設定した分
        markingFile.General.CodeReadBundleControl =
          element->timing_in_enabled != 0
            ? SignalInputTiming.EachAction
            : SignalInputTiming.Once;

        markingFile.General.CodeReadImageProsessor =
          element->product_type;
        markingFile.General.CodeReadImagingTime =
          element->capture_times;
        markingFile.General.CodeReadImageProcessorType =
          (ImageProcessorType)element->target_device;

        markingFile.General.ImageInspectionResponseTimeOut =
          element->connect_timeout;

        ////フリーコマンドで設定した分
        markingFile.General.TargetObjectNo =
          element->target_obj_num;
        markingFile.General.CodeOrCharacterObjectCheckerNo =
          element->check_num_string;

        ////CD-RX用なので、FZが決め打ちになる。
        markingFile.General.ImageInspectionType =
          ImageInspectionType.CharacterRead;
      }

      // ImageInspectionType is not stored in the element, so reading always sets CharacterRead.
      // Null tells the caller that the values went straight into General and no setting was
      // created.
      return null;
    }

    protected override void WriteEntry(
      SettingBase setting,
      ExtendableBuffer buffer,
      ref int position,
      ref int count)
    {
      // 文字検査チェックの情報はファイル内(汎用設定)の情報から取得するので、
      // エントリから情報を取得して書き込む必要はない。
      // file ver.2.3.1 以前の制御コマンドを出力する際に使用しているが
      // (GeneralSettingParamConverter)、下記はそのままにしておく。
      throw new System.NotImplementedException();
    }

    #endregion
  }
}
