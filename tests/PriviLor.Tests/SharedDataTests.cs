/*
 * Checks SharedData's choice helpers, which return the one-based position of the first argument
 * equal to 1 (for example, (0, 1, 1) gives 2) and 0 when none is, so 2 and null count as unset.
 */
using PriviLor.Helpers;
using Xunit;

namespace PriviLor.Tests
{
    public class SharedDataTests
    {
        [Fact]
        public void TheFirstFlagSetToOneDecidesTheOutcomeAndTheFeedingProfile()
        {
            Assert.Equal(2, SharedData.FindSelectedAssesmentOutcome(0, 1, 1));
            Assert.Equal(0, SharedData.FindSelectedAssesmentOutcome(2, null, 0));
            Assert.Equal(2, SharedData.FindSelectedFeedingProfile(null, 1, 0, 1));
            Assert.Equal(0, SharedData.FindSelectedFeedingProfile(null, null, null, null));
        }
    }
}
