using Xunit;
namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Builds() { Assert.True(true); }
    }
}
