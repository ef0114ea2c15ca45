/*
 * Fills the text of entries in the scope's existing LookupListSetting from lookup-list parameter
 * elements, and writes that setting back as one element per non-empty entry. Reading never creates
 * a setting. Each element only updates the item its id selects, so the LookupListSetting must
 * already be in scope when these elements are read.
 */
using System;
using System.Linq;
using LmConv.Common;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmConv.MarkFile.ElementConverters
{
    class LookupListParamConverter : ParamElementConverter
    {
        protected override unsafe SettingBase ReadTypeSpecified(TParamElement* paramEntry, MarkingDataBase scope)
        {
            // The element's declared size bounds the text. An element smaller than the fixed
            // header cannot hold any text, so it is ignored.
            var elementSize = (int)paramEntry->element.size;
            if (elementSize < sizeof(TLookupListParamElement)) return null;

            var tll = (TLookupListParamElement*)paramEntry;
            var pstr = (byte*)paramEntry + sizeof(TLookupListParamElement);
            // The stored count is clamped to the characters that fit after the header. With 8
            // bytes of text space maxChars is 4, so a stored count of 10 reads only 4 characters.
            var maxChars = (elementSize - sizeof(TLookupListParamElement)) / sizeof(Char);
            var length = Math.Min((int)tll->count, maxChars);
            var s = new string((Char*)pstr, 0, length);

            var setting = scope
                .Settings.FirstOrDefault(s2 => s2 is LookupListSetting) as LookupListSetting;
            // Without a LookupListSetting in scope, the text is dropped.
            if (setting != null)
            {
                var index = LookupListSetting.ConvertIdToIndex(tll->id);
                setting.ListItems[index].Data = s;
            }

            return null;
        }

        unsafe void Write(ExtendableBuffer buffer, ref int position, ref int count,
            LookupListItem sourceItem)
        {
            var s = sourceItem.Data ?? string.Empty;
            // Space is counted in 2-byte words: one per character plus one, rounded up to an even
            // number. For "ab" that is 3 words rounded to 4, and "abc" needs 4 words, so both take
            // header + 8 bytes.
            var lengthWords = s.Length + 1;
            lengthWords = (lengthWords + 1) & ~1;

            var size = sizeof(TLookupListParamElement) + lengthWords * 2;

            buffer.Alloc(size);
            fixed (byte* ptr = &buffer.Buffer[position])
            {
                var target = (TLookupListParamElement*)ptr;
                target->super.element.type = (int)ElementType.ParamEntry;
                target->super.element.size = (ushort)size;
                target->super.param_type = (ushort)ParamType.LookupList;
                target->id = (ushort)sourceItem.ID;
                // count holds only the character count, not the padding words, which matches how
                // the reader clamps it.
                target->count = (ushort)s.Length;

                var data = EncodingBox.Unicode.GetBytes(s);
                Array.Copy(data, 0,
                    buffer.Buffer, position + sizeof(TLookupListParamElement), data.Length);
            }
            position += size;
            count++;
        }

        protected override void WriteEntry(SettingBase setting, ExtendableBuffer buffer,
            ref int position, ref int count)
        {
            var setting2 = setting as LookupListSetting;
            if (setting2 == null) throw new InvalidOperationException("setting isn't LookupListSetting.");

            foreach (var item in setting2.ListItems)
            {
                // Items with null or empty Data produce no element, so when read back those items
                // keep whatever Data they already had.
                if (!string.IsNullOrEmpty(item.Data))
                {
                    Write(buffer, ref position, ref count, item);
                }
            }
        }
    }
}
