using System;
using System.Windows.Forms;

namespace VeltaLor
{
    /// <summary>
    /// Byte array fields start as null in a new or default struct, so each must be allocated before
    /// use; copying the struct shares those arrays rather than duplicating them.
    /// </summary>
    public struct AnybusSetup
    {
        public UInt32 cmdver ;	    // set always to ANYBUS_COMMAND_VER
        public UInt32 type ;		// set always to ANYBUS_TYPE
        public Byte[] ver;      // software version in ascii[20]
        public Byte[] ip;       // ip adress
        public Byte[] subnet;   // subnet
        public UInt32 manufacturer; // manufacturer code
        public Byte[] mac1;     //not used
        public Byte[] mac2;     // not used
        public UInt32 size;     // size of the structure
        public Byte[] name;     // product name
        public Byte[] gateway;  // gateway address
        public Byte[] mac;      // mac address
        public Int32 dhcp;       // 0 == static IP, 1 == dhcp
        public UInt32 serial;   // serial number
        public Int32 in_size;    // max input size allowed in bytes
        public Int32 out_size;   // max output allowed in bytes
 }
    //for status read
    public struct AnybusStatus
    {
        public UInt32 cmdver ;	    // set always to ANYBUS_COMMAND_VER
        public UInt32 type ;		// set always to ANYBUS_TYPE
        public UInt32 handle_status;// handle status 0 for OK
        public UInt32 anybus_status;// anybus status (0 = ok)
        public UInt32 network_status;//network status(0 = ok)
        /// <summary>
        /// These arrays are null until assigned, and copies of this struct share them.
        /// </summary>
        public Byte[] ip;       // ip adress
        public Byte[] subnet;   // subnet
        public Byte[] gateway;  // gateway address

    }
}
