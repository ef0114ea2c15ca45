/*
 * Parses an environment-settings binary file. The base reader hands over the primary entries, and
 * ReadElements walks the element table of the EnvSetting primary. Each element is dispatched by
 * its type code to a reader for the comm version, a PFN setup, an EIP setup or a 160-byte log
 * block. One EnvSetting is then built from whatever was found, using element layouts that mirror
 * EnvSettingWriter byte for byte.
 */
using VeltaLor;
using LmConv.Common;
using LmCore.Utility;
using System;
using System.IO;

namespace LmCore.Packaging
{
    internal class EnvSettingReader : OriginalFileReader<EnvSetting>
    {
        /// <summary>
        /// The file-type code given to the base constructor is the same one EnvSettingWriter puts
        /// in its root entry.
        /// </summary>
        internal EnvSettingReader() : base((UInt16)EnvSettingSpec.EnvFileType.ExtraEnv) { }

        protected override EnvSetting ReadElements(BinaryReader br , UInt16 fileVersion , PrimEntries primEntries)
        {
            ThrowIf.Null(br , "br");
            ThrowIf.Null(primEntries , "primEntries");

            var primEntry = primEntries.Find((UInt16)EnvSettingSpec.ExtraPrimType.EnvSetting);
            // No EnvSetting primary means no result: null is returned rather than an empty
            // setting.
            if (null == primEntry)
            {
                return null;
            }

            uint startAddress = primEntry.ElementStartAddress;
            uint elementCount = primEntry.ElementCount;

            // These defaults are kept when an element is absent: version 0, both setups null, log
            // null.
            uint commVersion = 0;

            AnybusSetup? pfnInfo = null;
            AnybusSetup? eipInfo = null;
            byte[] oscInfo = null;

            uint address = startAddress;
            for (int i = 0; i < elementCount; i++)
            {
                // Because each element is reached by seeking to its own address, a reader that
                // consumes fewer bytes than the element holds does not throw off the walk.
                br.Seek(address , SeekOrigin.Begin);

                UInt16 elemType = br.ReadUInt16();
                // The size counts the 4-byte type/size header as well as the payload, matching
                // what the writer records.
                UInt16 elemSize = br.ReadUInt16();


                // Unknown type codes fall through and are skipped by their size; if a type occurs
                // twice, the later element wins.
                if ((UInt16)EnvSettingSpec.ExtraElemType.EnvSetting2xxx == elemType)
                {
                    commVersion = ReadCommInfo(br);
                }
                else if ((UInt16)EnvSettingSpec.ExtraElemType.EnvSetting2105 == elemType)
                {
                    pfnInfo = ReadPfnAnybusSetup(br);
                }
                else if ((UInt16)EnvSettingSpec.ExtraElemType.EnvSetting3082 == elemType)
                {
                    eipInfo = ReadEipAnybusSetupp(br);
                }
                else if ((UInt16)EnvSettingSpec.ExtraElemType.EnvSetting3150 == elemType)
                {
                    oscInfo = ReadLasLog(br , elemSize);
                }

                // The next element starts right after this one, header included.
                address += elemSize;
            }

            return new EnvSetting(commVersion , pfnInfo , eipInfo , oscInfo);
        }

        private UInt32 ReadCommInfo(BinaryReader br)
        {
            ThrowIf.Null(br , "br");

            return br.ReadUInt32();
        }

        /// <summary>
        /// Reads the PFN layout: 4+4+4×4+4+4+8+8+4+240 = 292 payload bytes, the same count
        /// EnvSettingWriter adds to the header size for this element.
        /// </summary>
        private AnybusSetup ReadPfnAnybusSetup(BinaryReader br)
        {
            ThrowIf.Null(br , "br");

            UInt32 cmdver = br.ReadUInt32();
            UInt32 type = br.ReadUInt32();
            byte[] ver = br.ReadBytes(4);
            byte[] ip = br.ReadBytes(4);
            byte[] subnet = br.ReadBytes(4);
            byte[] gateway = br.ReadBytes(4);
            UInt32 manufacturer = br.ReadUInt32();
            Int32 dhcp = br.ReadInt32();
            byte[] mac1 = br.ReadBytes(8);
            byte[] mac2 = br.ReadBytes(8);
            UInt32 size = br.ReadUInt32();
            byte[] name = br.ReadBytes(240);

            return new AnybusSetup()
            {
                cmdver = cmdver ,
                type = type ,
                ver = ver ,
                ip = ip ,
                subnet = subnet ,
                gateway = gateway ,
                manufacturer = manufacturer ,
                dhcp = dhcp ,
                mac1 = mac1 ,
                mac2 = mac2 ,
                size = size ,
                name = name ,

                // Pfn未使用フィールド
                mac = new byte[] { } ,
                serial = 0 ,
                in_size = 0 ,
                out_size = 0
            };
        }

        /// <summary>
        /// Reads the EIP layout: 4+4+4×4+4+4+8+4+4+4 = 52 payload bytes, matching the writer's
        /// element size. The PFN-only fields are filled with empty arrays and zero.
        /// </summary>
        private AnybusSetup ReadEipAnybusSetupp(BinaryReader br)
        {
            ThrowIf.Null(br , "br");

            UInt32 cmdver = br.ReadUInt32();
            UInt32 type = br.ReadUInt32();
            byte[] ver = br.ReadBytes(4);
            byte[] ip = br.ReadBytes(4);
            byte[] subnet = br.ReadBytes(4);
            byte[] gateway = br.ReadBytes(4);
            UInt32 manufacturer = br.ReadUInt32();
            Int32 dhcp = br.ReadInt32();
            byte[] mac = br.ReadBytes(8);
            UInt32 serial = br.ReadUInt32();
            Int32 in_size = br.ReadInt32();
            Int32 out_size = br.ReadInt32();

            return new AnybusSetup()
            {
                cmdver = cmdver ,
                type = type ,
                ver = ver ,
                ip = ip ,
                subnet = subnet ,
                gateway = gateway ,
                manufacturer = manufacturer ,
                dhcp = dhcp ,
                mac = mac ,
                serial = serial ,
                in_size = in_size ,
                out_size = out_size ,

                // 未使用フィールド
                mac1 = new byte[] { } ,
                mac2 = new byte[] { } ,
                size = 0 ,
                name = new byte[] { }
            };
        }

        /// <summary>
        /// Always returns a 160-byte buffer. The payload (element size minus the 4-byte header,
        /// floored at 0) is copied in up to 160 bytes and the rest stays zero. For example, an
        /// element size of 164 copies 160 bytes, while one of 100 copies 96 and leaves 64 zero
        /// bytes.
        /// </summary>
        private byte[] ReadLasLog(BinaryReader br , ushort elemSize)
        {
            ThrowIf.Null(br , "br");

            const int BUFSIZE = 160;

            int elemDataSize = elemSize - 4;
            int readSize = Math.Max(0 , elemDataSize);
            byte[] elemData = br.ReadBytes(readSize);

            byte[] buf = new byte[BUFSIZE];

            int srcSize = Buffer.ByteLength(elemData);
            int dstSize = Buffer.ByteLength(buf);
            Buffer.BlockCopy(elemData , 0 , buf , 0 , Math.Min(srcSize , dstSize));
            return buf;
        }
    }
}
