/*
 * Checks StatisticData's + and - operators: the counts add or subtract field by field, and both
 * results take the lower status.
 */
using TordaNex.ProofRunner.QualityLink.Types;
using Xunit;

namespace TordaNex.Tests.QualityLink
{
    public class StatisticDataTests
    {
        [Fact]
        public void SumAndDifferenceWorkFieldByFieldAndKeepTheLowerStatus()
        {
            var a = new StatisticData(10, 8, 1, 1, 2, StatusID.FINISHED);
            var b = new StatisticData(4, 3, 1, 0, 1, StatusID.PRINTED);

            Assert.Equal(new StatisticData(14, 11, 2, 1, 3, StatusID.PRINTED), a + b);
            // The counts are 10 - 4, 8 - 3, 1 - 1, 1 - 0 and 2 - 1.
            Assert.Equal(new StatisticData(6, 5, 0, 1, 1, StatusID.PRINTED), a - b);
        }
    }
}
