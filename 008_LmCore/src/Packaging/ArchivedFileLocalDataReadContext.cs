/*
 * Holds the settings for reading archived local data and picks which machine parameters apply.
 * When ReadAsSourceModel is set, the parameters come from the model name the caller passes.
 * Otherwise they come from DestinationModelName, so that property must be set before
 * GetOrFailMachineParameters is called in that mode.
 */
using LmCore.Exceptions;
using LmCore.Utility;
using MarkingData = LmCore.MarkingData;
namespace LmCore.Packaging
{
  internal class ArchivedFileLocalDataReadContext
  {
    internal ArchivedFileLocalDataReadContext()
    {
    }

    /// <summary>
    /// 読込対象ファイルパス (作業用モデル以外は空文字列) を取得または設定する。
    /// </summary>
    internal string SourceFilePath { get; set; } // {NonNull}

    /// <summary>
    /// 読込先の作業用ディレクトリパスを取得または設定する。
    /// </summary>
    internal string WorkingDir { get; set; } // {NonNull}

    /// <summary>
    /// 読込対象が作業用モデルかどうかを取得または設定する。
    /// </summary>
    internal bool ReadAsSourceModel { get; set; }

    /// <summary>
    /// 読込先の作業用モデル名。
    /// </summary>
    internal string DestinationModelName { get; set; }

    internal MarkingData.MachineParameters GetOrFailMachineParameters(string srcModelName)
    {
      if (ReadAsSourceModel)
      {
        var param = Utility.MachineParameterProvider.GetInstance().FindByModelName(srcModelName);
        // A source model with no registered parameters is reported as error E2502 instead of being
        // returned as null.
        if (param == null)
          throw new LaserMarkerException("E2502", LaserMarkerException.ErrorType.Error);
        return param;
      }
      return Utility.MachineParameterProvider.GetInstance().GetOrFailByModelName(DestinationModelName);
    }
  }
}
