/*
 * Supplies the Lmdau former number ranges to the shared conversion logic as a lazily created
 * single instance: text 1–60, barcode and custom shape 0–7, logo and point radiation 0–15.
 */
namespace LmCore.Utility
{
    internal class LmdauObjectNumberConverter : FormerObjectNumberConverter
    {
        #region Constructors

        /// <summary>
        /// Private, so GetInstance is the only way to obtain an instance.
        /// </summary>
        private LmdauObjectNumberConverter() : base()
        {
        }

        #endregion Constructors

        #region Properties

        protected override FormerObjectNumberRange<int> RangeOfTextObjectNumber { get; } = new FormerObjectNumberRange<int>(1, 60);

        protected override FormerObjectNumberRange<int> RangeOfBarcodeObjectNumber { get; } = new FormerObjectNumberRange<int>(0, 7);

        protected override FormerObjectNumberRange<int> RangeOfLogoObjectNumber { get; } = new FormerObjectNumberRange<int>(0, 15);

        protected override FormerObjectNumberRange<int> RangeOfCustomShapeObjectNumber { get; } = new FormerObjectNumberRange<int>(0, 7);

        protected override FormerObjectNumberRange<int> RangeOfPointRadObjectNumber { get; } = new FormerObjectNumberRange<int>(0, 15);

        #endregion Properties

        #region Methods

        internal static LmdauObjectNumberConverter GetInstance()
        {
            // Creates the instance on the first call and returns that stored object on later
            // calls.
            return instance ?? (instance = new LmdauObjectNumberConverter());
        }

        #endregion Methods

        #region Fields

        private static LmdauObjectNumberConverter instance;

        #endregion Fields
    }
}
