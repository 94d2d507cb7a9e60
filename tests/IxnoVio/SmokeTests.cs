using Xunit;
namespace Tests.IxnoVio
{
    public class SmokeTests
    {
        [Fact]
        public void Runs() { Assert.True(true); }
    }
}
