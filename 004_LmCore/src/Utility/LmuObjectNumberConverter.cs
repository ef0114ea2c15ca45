/*
 * Supplies the Lmu former number ranges to the shared conversion logic as a lazily created single
 * instance: text 1–99, logo 0–99, barcode, custom shape and point radiation 0–15.
 */
namespace LmCore.Utility
{
    internal class LmuObjectNumberConverter : FormerObjectNumberConverter
    {
        #region Constructors

        /// <summary>
        /// Private, so GetInstance is the only way to obtain an instance.
        /// </summary>
        private LmuObjectNumberConverter() : base()
        {
        }

        #endregion Constructors

        #region Properties

        protected override FormerObjectNumberRange<int> RangeOfTextObjectNumber { get; } = new FormerObjectNumberRange<int>(1, 99);

        protected override FormerObjectNumberRange<int> RangeOfBarcodeObjectNumber { get; } = new FormerObjectNumberRange<int>(0, 15);

        protected override FormerObjectNumberRange<int> RangeOfLogoObjectNumber { get; } = new FormerObjectNumberRange<int>(0, 99);

        protected override FormerObjectNumberRange<int> RangeOfCustomShapeObjectNumber { get; } = new FormerObjectNumberRange<int>(0, 15);

        protected override FormerObjectNumberRange<int> RangeOfPointRadObjectNumber { get; } = new FormerObjectNumberRange<int>(0, 15);

        #endregion Properties

        #region Methods

        internal static LmuObjectNumberConverter GetInstance()
        {
            // Creates the instance on the first call and returns that stored object on later
            // calls.
            return instance ?? (instance = new LmuObjectNumberConverter());
        }

        #endregion Methods

        #region Fields

        private static LmuObjectNumberConverter instance;

        #endregion Fields
    }
}
