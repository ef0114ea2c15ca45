namespace LmCore.Xml.TypeConverters
{
    /// <summary>
    /// Special values of the QR code version property.
    /// </summary>
    internal enum QRCodeVersion
    {
        /// <summary>
        /// The symbol size is chosen automatically (version 0).
        /// </summary>
        qrv_Auto = 0,
    }
}
