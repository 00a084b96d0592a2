/*
 * Checks that GetHumanName splits a name into words, keeping capital runs like GPS and digits
 * whole.
 */
namespace LabSatApi_Reflection.Tests
{
    using Xunit;

    public class ViewModelTests
    {
        [Fact]
        public void GetHumanNameSplitsWordsCapitalRunsAndDigits()
        {
            Assert.Equal("Read GPS Time Channel 2", ViewModel.GetHumanName("ReadGPSTimeChannel2"));
        }
    }
}
