/*
 * Holds equipment configuration read from a file: the communication data version, the optional PFN
 * and EtherNet/IP driver setups, and the oscillator unit bytes. The values are set once in the
 * constructor, because the property setters are private.
 */
using LmCore.MarkingData;
using VeltaLor;

namespace LmCore.Packaging
{
/// <summary>
/// <para>機器構成情報を扱うクラス。</para>
/// </summary>
internal class EnvSetting
{
  internal EnvSetting(uint commVersion, AnybusSetup? pfnSetup, AnybusSetup? eipSetup, byte[] oscInfo)
  {
    CommVersion = commVersion;
    PfnSetup = pfnSetup;
    EipSetup = eipSetup;
    OscInfo = oscInfo;
  }

  /// <summary>
  /// ファイルに記載されていた通信データのバージョンを取得
  /// </summary>
  internal uint CommVersion { get; private set; }

  /// <summary>
  /// ファイルに記載されていたPFNドライバソフトウェア情報を取得
  /// </summary>
  internal AnybusSetup? PfnSetup { get; private set; }

  /// <summary>
  /// ファイルに記載されていたEtherNet/IPドライバソフトウェア情報を取得
  /// </summary>
  internal AnybusSetup? EipSetup { get; private set; }

  /// <summary>
  /// ファイルに記載されていたOscillatorユニット情報を取得
  /// </summary>
  internal byte[] OscInfo { get; private set; }
}
}
