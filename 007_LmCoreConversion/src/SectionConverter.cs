/*
 * Base class for converters that each handle part of a conversion in three stages. Initialize,
 * ConvertSection and FinalizeConv each forward to a protected hook that derived classes implement,
 * passing through the shared FileConversionContext and SectionConverterTargets. Derived classes
 * also give a priority for each stage; finalization has a null priority and does nothing unless
 * overridden. Helpers map section names to integer ids, convert function-character strings while
 * logging failures, multiply with overflow checks and parse strings through type converters.
 */
using System;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;
using LmVect;
namespace LmCore.Conversion
{
    internal abstract class SectionConverter
    {
        #region constants
        private const string INDEXED_SECTION_FORMAT = "{0}{1}";
        internal const int BOOLEAN_TRUE = 1;
        internal const int BOOLEAN_FALSE = 0;
        #endregion

        #region properties
        internal abstract int? InitializationPriority { get; }

        internal abstract int? ConversionPriority { get; }

        internal virtual int? FinalizationPriority { get { return null; } }
        #endregion

        #region methods
        protected abstract void OnInitialize(FileConversionContext context, SectionConverterTargets targets);

        protected abstract void OnConvert(FileConversionContext context, SectionConverterTargets targets);

        protected abstract LmCore.Utility.FormerObjectNumberConverter GetObjectNumberConverter();

        internal void Initialize(FileConversionContext context, SectionConverterTargets targets)
        {
            this.OnInitialize(context, targets);
        }

        internal void ConvertSection(FileConversionContext context, SectionConverterTargets targets)
        {
            this.OnConvert(context, targets);
        }

        internal void FinalizeConv(FileConversionContext context, SectionConverterTargets targets)
        {
            this.OnFinalizeConv(context, targets);
        }

        protected virtual void OnFinalizeConv(FileConversionContext context, SectionConverterTargets targets) { }


        /// <summary>
        /// Joins prefix and id, so ("Text", 3) gives "Text3"; ConvertToId reverses this.
        /// </summary>
        protected string ConvertToKey(string prefix, int id)
        {
            return string.Format(INDEXED_SECTION_FORMAT, prefix, id);
        }

        /// <summary>
        /// Removes every occurrence of the prefix before parsing, so "Text3" with prefix "Text"
        /// gives 3; a remainder that is not an integer makes int.Parse throw.
        /// </summary>
        protected int ConvertToId(string prefix, string sectionName)
        {
            var temp = sectionName;
            if (!string.IsNullOrEmpty(prefix)) {
                temp = sectionName.Replace(prefix, string.Empty);
            }
            return int.Parse(temp);
        }

        /// <summary>
        /// Overflow and invalid-character results are logged with the old and new names, but the
        /// output is still returned; any other result code throws.
        /// </summary>
        protected string ConvertFunctionCharacter(string inputData, int maxLength, FileConversionLogger logger, string[] oldNames, string[] newNames)
        {
            var converter = new VectorEngineUtility();
            string outputData;
            var result = converter.TryConvertFunctionCharacter(inputData, out outputData, maxLength);
            switch (result) {
                case VecReturnCode.SUCCESS:
                    break;
                case VecReturnCode.ERROR_READ_STRING_OVER_FLOW:
                    logger.Add(FileConversionLog.Create(FileConversionResults.OverAllocation, oldNames, newNames, inputData, outputData));
                    break;
                case VecReturnCode.ERROR_INVALID_CHARDATA:
                    logger.Add(FileConversionLog.Create(FileConversionResults.InvalidValue, oldNames, newNames, inputData, outputData));
                    break;
                default: throw new NotImplementedException("An unknown error was detected. (see VecLib_ConvertFunctionCharacterForward)");
            }
            return outputData;
        }

        /// <summary>
        /// c_Calc_CalMultiple()相当の機能
        /// </summary>
        public bool TryMultiply(int num, int numOfMultiply, out int result)
        {
            try {
                // Overflow yields false with result 0; 50000 * 50000, for example, exceeds
                // int.MaxValue.
                result = checked(num * numOfMultiply);
            } catch (OverflowException) {
                result = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// c_Calc_CalMultipleShort()相当の機能
        /// </summary>
        public bool TryMultiply(ushort num, int numOfMultiply, out ushort result)
        {
            try {
                // The product is computed as int and then narrowed under checked, so 300 * 300 =
                // 90000 fails for being above 65535, and so does any negative product.
                result = checked((ushort)(num * numOfMultiply));
            } catch (OverflowException) {
                result = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any exception from the converter, such as a bad format, is swallowed and reported as
        /// false, with result left at its default.
        /// </summary>
        internal bool TryParse<T>(string s, out T result)
        {
            var succeeded = false;
            result = default(T);
            var converter = TypeDescriptor.GetConverter(typeof(T));
            if (converter != null) {
                try {
                    result = (T)converter.ConvertFromString(s);
                    succeeded = true;
                } catch {
                    // NOP
                }
            }
            return succeeded;
        }
        #endregion

        #region nested classes
        /// <summary>
        /// SectionID starts null until a section is assigned to the row.
        /// </summary>
        protected class RowAssignInfo
        {
            public RowAssignInfo(bool isEmptyRow)
            {
                this.IsEmptyRow = isEmptyRow;
                this.SectionID = null;
            }
            internal bool IsEmptyRow { get; set; }
            internal int? SectionID { get; set; }
        }
        #endregion
    }
}
