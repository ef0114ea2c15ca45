using LmCore.MarkingData;
using Xunit;

namespace LmData.Tests
{
    /// <summary>
    /// Each rank condition holds one text per value its parallel input width can carry.
    /// </summary>
    public class FunctionRankSettingTests
    {
        [Theory]
        [InlineData(ParallelInputType.FOUR_BITS, 16)]
        [InlineData(ParallelInputType.EIGHT_BITS, 256)]
        public void ConditionsHoldOneTextPerInputValue(ParallelInputType mode, int texts)
        {
            var rank = new FunctionRankSetting(null) { ParallelInput = mode };

            Assert.Equal(texts, rank.RankTextCount);
            Assert.Equal(texts, rank.RankCondition1.MarkingCharacter.Count);
        }
    }
}
