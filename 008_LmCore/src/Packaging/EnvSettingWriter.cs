/*
 * Writes an EnvSetting as the binary counterpart of EnvSettingReader. The base writer asks for a
 * root entry and primary entries, then calls WriteElements for the single EnvSetting primary. That
 * emits the comm-version element and then, when present, the PFN, EIP and log elements in that
 * order. The element count declared in CreatePrimEntries has to agree with which of those element
 * writers actually emit.
 */
using LmConv.Common;
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.IO;

namespace LmCore.Packaging
{
    internal class EnvSettingWriter : OriginalFileWriter
    {
        /// <summary>
        /// The setting is captured at construction and may be null, in which case CanWrite reports
        /// false.
        /// </summary>
        private readonly EnvSetting _extraEnv;

        internal EnvSettingWriter(EnvSetting extraEnv)
        {
            _extraEnv = extraEnv;
        }

        /// <summary>
        /// The other overrides read _extraEnv members directly and need a non-null setting.
        /// </summary>
        protected override bool CanWrite()
        {
            return null != _extraEnv;
        }

        protected override RootEntry CreateRootEntry()
        {
            return new RootEntry()
            {
                FileType = (UInt16)EnvSettingSpec.EnvFileType.ExtraEnv ,
                FileVersion = 1 ,
                PrimaryStartAddress = 12 ,
                PrimaryCount = 1
            };
        }

        protected override IEnumerable<PrimEntry> CreatePrimEntries()
        {
            var pfnInfo = _extraEnv.PfnSetup;
            var eipInfo = _extraEnv.EipSetup;
            byte[] lasLog = _extraEnv.OscInfo;

            // The comm element is always written, so the count starts at 1 and adds one for each
            // optional part that is set. A setting with a PFN setup and a log but no EIP setup
            // gives 3.
            uint elemCount = 1 + (uint)((null != pfnInfo) ? 1 : 0) +
                (uint)((null != eipInfo) ? 1 : 0) + (uint)((null != lasLog) ? 1 : 0);

            return new List<PrimEntry>()
            {
                new PrimEntry()
                {
                    // FixedSize is 0 because the elements differ in size; each element carries its
                    // own size in its header.
                    PrimaryType = (ushort)EnvSettingSpec.ExtraPrimType.EnvSetting ,
                    FixedSize = 0 ,
                    ElementCount = elemCount
                }
            };
        }

        protected override void WriteElements(BinaryWriter bw , UInt16 primType)
        {
            // Only the EnvSetting primary has elements, and any other type writes nothing. This
            // call order fixes the element order in the file, though the reader accepts elements
            // in any order.
            if ((UInt16)EnvSettingSpec.ExtraPrimType.EnvSetting == primType)
            {
                WriteCommInfo(bw);
                WritePfnAnybusSetup(bw);
                WriteEipAnybusSetup(bw);
                WriteLasLog(bw);
                return;
            }
        }

        private void WriteCommInfo(BinaryWriter bw)
        {
            ThrowIf.Null(bw , "bw");

            UInt32 commVersion = _extraEnv.CommVersion;

            // ElementSize includes the 4-byte type/size header: 2×2 + 4 = 8.
            var elemEntry = new ElemEntry()
            {
                ElementType = (ushort)EnvSettingSpec.ExtraElemType.EnvSetting2xxx ,
                ElementSize = (ushort)(sizeof(UInt16) * 2 + sizeof(UInt32))
            };
            WriteElemEntry(bw , elemEntry);

            bw.Write(commVersion);
        }

        private void WritePfnAnybusSetup(BinaryWriter bw)
        {
            ThrowIf.Null(bw , "bw");

            var pfnInfo = _extraEnv.PfnSetup;


            // An absent setup writes no element, which must match the +1 that CreatePrimEntries
            // counts only when the setup is set.
            if (!pfnInfo.HasValue)
            {
                return;
            }


            // 2×2 + 292 = 296 bytes; the 292 covers the fields written below and matches what
            // ReadPfnAnybusSetup consumes.
            var elemEntry = new ElemEntry()
            {
                ElementType = (ushort)EnvSettingSpec.ExtraElemType.EnvSetting2105 ,
                ElementSize = (ushort)(sizeof(UInt16) * 2 + 292)
            };
            WriteElemEntry(bw , elemEntry);

            var setup = pfnInfo.Value;
            bw.Write(setup.cmdver);
            bw.Write(setup.type);
            // Byte-array fields go through OriginalFileUtil.GetBytes with the width the reader
            // reads for each field.
            bw.Write(OriginalFileUtil.GetBytes(setup.ver , 4));
            bw.Write(OriginalFileUtil.GetBytes(setup.ip , 4));
            bw.Write(OriginalFileUtil.GetBytes(setup.subnet , 4));
            bw.Write(OriginalFileUtil.GetBytes(setup.gateway , 4));
            bw.Write(setup.manufacturer);
            bw.Write(setup.dhcp);
            bw.Write(OriginalFileUtil.GetBytes(setup.mac1 , 8));
            bw.Write(OriginalFileUtil.GetBytes(setup.mac2 , 8));
            bw.Write(setup.size);
            bw.Write(OriginalFileUtil.GetBytes(setup.name , 240));
        }

        private void WriteEipAnybusSetup(BinaryWriter bw)
        {
            ThrowIf.Null(bw , "bw");

            var eipInfo = _extraEnv.EipSetup;

            if (!eipInfo.HasValue)
            {
                return;
            }


            // 2×2 + 52 = 56 bytes, covering the EIP field layout that ReadEipAnybusSetupp reads.
            var elemEntry = new ElemEntry()
            {
                ElementType = (ushort)EnvSettingSpec.ExtraElemType.EnvSetting3082 ,
                ElementSize = (ushort)(sizeof(UInt16) * 2 + 52)
            };
            WriteElemEntry(bw , elemEntry);

            var setup = eipInfo.Value;
            bw.Write(setup.cmdver);
            bw.Write(setup.type);
            bw.Write(OriginalFileUtil.GetBytes(setup.ver , 4));
            bw.Write(OriginalFileUtil.GetBytes(setup.ip , 4));
            bw.Write(OriginalFileUtil.GetBytes(setup.subnet , 4));
            bw.Write(OriginalFileUtil.GetBytes(setup.gateway , 4));
            bw.Write(setup.manufacturer);
            bw.Write(setup.dhcp);
            bw.Write(OriginalFileUtil.GetBytes(setup.mac , 8));
            bw.Write(setup.serial);
            bw.Write(setup.in_size);
            bw.Write(setup.out_size);
        }

        private void WriteLasLog(BinaryWriter bw)
        {
            ThrowIf.Null(bw , "bw");

            byte[] logData = _extraEnv.OscInfo;
            if (null == logData)
            {
                return;
            }

            // A fixed 160-byte block, the same size EnvSettingReader's ReadLasLog returns, which
            // gives an element size of 164.
            const int BUFSIZE = 160;

            var elemEntry = new ElemEntry()
            {
                ElementType = (ushort)EnvSettingSpec.ExtraElemType.EnvSetting3150 ,
                ElementSize = (ushort)(sizeof(UInt16) * 2 + BUFSIZE)
            };

            WriteElemEntry(bw , elemEntry);
            bw.Write(OriginalFileUtil.GetBytes(logData , BUFSIZE));
        }
    }
}
