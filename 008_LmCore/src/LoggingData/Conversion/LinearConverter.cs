/*
 * Maps a raw reading linearly as value / devideNum * multiNum + addNum; with 4095, 30.8 and 0, raw
 * 4095 gives 30.8.
 */
namespace LmCore.LoggingData.Conversion
{
    internal class LinearConverter<TInput> : IDeviceValueConverter<TInput, double>
    {
        private readonly double devideNum;
        private readonly double multiNum;
        private readonly double addNum;

        public LinearConverter(
            double devideNum
            , double multiNum
            , double addNum)
        {
            this.devideNum = devideNum;
            this.multiNum = multiNum;
            this.addNum = addNum;
        }

        public double Convert(TInput value)
        {
            // Only ushort and uint inputs are handled; any other TInput throws
            // NotImplementedException at conversion time, not at construction.
            switch (value)
            {
                case ushort u:
                    return u / devideNum * multiNum + addNum;
                case uint u:
                    return u / devideNum * multiNum + addNum;
                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
