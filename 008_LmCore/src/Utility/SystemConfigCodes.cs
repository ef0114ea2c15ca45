namespace LmCore.Utility
{
    /// <summary>
    /// The image processor type codes stored in the system config (image_proc_type and
    /// image_proc_type2), as EnvironmentSettingInterpreter writes them.
    /// </summary>
    internal enum ImageProcessorTypeForSystemConfig
    {
        DataMan = 1,
        ABR = 2,
        ABX = 3,
    }

    /// <summary>
    /// The axis transform codes of the optional network stored in the system config
    /// (axis_transform_type); 0 is no transform.
    /// </summary>
    internal enum OpNwAxisTransform : uint
    {
        None = 0,
        XYDirectionCoordinateTransform = 1,
        ZDirectionCoordinateTransform = 2,
        RotationTransform = 3,
    }
}
