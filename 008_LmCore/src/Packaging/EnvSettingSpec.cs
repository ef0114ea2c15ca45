namespace LmCore.Packaging
{
    /// <summary>
    /// The codes of the extra environment setting file (communication version, the two Anybus
    /// setups and the oscillator information), as BackupFileSpec and BackupContentFileType give
    /// them.
    /// </summary>
    internal static class EnvSettingSpec
    {
        internal enum EnvFileType : ushort
        {
            ExtraEnv = BackupContentFileType.EnvSetting,
        }

        internal enum ExtraPrimType : ushort
        {
            EnvSetting = BackupFileSpec.PrimType_EnvSetting,
        }

        internal enum ExtraElemType : ushort
        {
            EnvSetting2xxx = BackupFileSpec.ElemType_CommInfo,
            EnvSetting2105 = BackupFileSpec.ElemType_PfnAnybusSetup,
            EnvSetting3082 = BackupFileSpec.ElemType_EipAnybusSetup,
            EnvSetting3150 = BackupFileSpec.ElemType_LasLog,
        }
    }
}
