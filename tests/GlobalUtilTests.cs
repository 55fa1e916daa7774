using System;
using System.Linq;
using System.Net.NetworkInformation;
using Xunit;

namespace NetDiskPRJ.Common.Tests
{
    public class GlobalUtilTests
    {
        [Fact]
        public void GetLocalMACAddress_IsTheAddressOfAnUpAddressedAdapter()
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up && n.GetIPProperties().UnicastAddresses.Count > 0)
                .Select(n => BitConverter.ToString(n.GetPhysicalAddress().GetAddressBytes()).Replace('-', ':'));

            Assert.Contains(GlobalUtil.GetLocalMACAddress(), addresses);
        }
    }
}
