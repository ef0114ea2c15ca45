namespace LmCore.Session
{
    /// <summary>
    /// The Anybus board types of an AnybusSetup (AnyBusSetupInterpreter reads 1 as PROFINET and 2
    /// as EtherNet/IP).
    /// </summary>
    internal enum AnybusConfigType : uint
    {
        Profinet = 1,
        EtherNetIp = 2,
    }

    /// <summary>
    /// The command versions written to an AnybusSetup.
    /// </summary>
    internal enum AnybusConfigVersion : uint
    {
        EtherNetIpConfigV2 = 2,
    }
}
