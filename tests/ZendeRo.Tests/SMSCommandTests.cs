/*
 * Checks an SMS command's bytes. It has a fixed header, then a length of 0x001D = 29 covering
 * three tag-length-value items of 4+11, 4+1 and 4+5 bytes, with format value 02 (StandardASCII). A
 * CRC follows, low byte first.
 */
using System.Text;
using Xunit;
using ZendeRo.Common;
using ZendeRo.ObbeZaCommand;

namespace ZendeRo.Tests
{
    public class SMSCommandTests
    {
        [Fact]
        public void PacketSMSCommandGivesHeaderTlvsAndCrcLowByteFirst()
        {
            byte[] cmd = ObbeZaCommand.ObbeZaCommand.PacketSMSCommand(Encoding.ASCII.GetBytes("13800138000"), SMSFormat.StandardASCII, Encoding.ASCII.GetBytes("Hello"));
            Assert.Equal("55AA55AA13001D" + "8180000B3133383030313338303030" + "8181000102" + "8182000548656C6C6F" + "F607",
                         CharacterProcess.BytesToHexString(cmd));
        }
    }
}
