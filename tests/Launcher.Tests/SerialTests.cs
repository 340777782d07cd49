using Xunit;

namespace Launcher.Tests
{
    public class SerialTests
    {
        [Fact]
        public void RegistrationIsRefusedByTheStandIn()
        {
            // The dialog sends the four groups joined into 16 characters, with the player name.
            Assert.Equal(swig.SerialErrorCode.NotFound, swig.Serial.AuthWithSerialFromTool("ABCDEFGHIJKLMNOP", "player"));
        }
    }
}
