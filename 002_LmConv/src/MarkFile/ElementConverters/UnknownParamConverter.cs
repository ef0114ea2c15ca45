/*
 * Handles parameter types with no known converter by decoding nothing and ignoring trailing
 * strings, so the base reader simply steps past them.
 */
using System;
using LmConv.Common;
using LmCore.MarkingData;

namespace LmConv.MarkFile.ElementConverters
{
    class UnknownParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            // do nothing
            return null;
        }

        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer,
            ref int position, ref int count)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Overridden so that Name strings are not assigned to the null setting this reader
        /// returns.
        /// </summary>
        protected override void HandleStringElement(SettingBase setting, string str, StringType strtype)
        {
            // do nothing
        }
    }
}
