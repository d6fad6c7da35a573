/*
 * Helpers shared with FormTests, and tests of Tools.connect and the store. join picks a fresh
 * network name and clears the proxy values, proxy reads one value back from the Internet Settings
 * key, and connect captures what Tools.connect writes to the console. The tests then check the
 * registry values and the printed command text.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// Tools keeps one database connection and the registry for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LazyNet.Tests
{
    public class ToolsTests
    {
        // Opened anew at each use: under Mono a key that is kept open does not see what another
        // handle wrote and closed.
        private static RegistryKey settings()
        {
            return Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings", true);
        }

        // Joins a network that has no row yet, with no proxy set.
        internal static string join()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call names a network
            // with no stored row.
            string SSID = "net-" + Guid.NewGuid().ToString("N");
            Environment.SetEnvironmentVariable("WLAN_SSID", SSID);
            using (RegistryKey key = settings())
            {
                // Passing false makes a missing value no error, so join also works when no proxy
                // was ever set.
                key.DeleteValue("ProxyEnable", false);
                key.DeleteValue("ProxyServer", false);
            }
            return SSID;
        }

        internal static object proxy(string name)
        {
            using (RegistryKey key = settings())
                return key.GetValue(name);
        }

        // What connect() runs through cmd, as the stand-in prints it.
        internal static string connect()
        {
            // Console is restored in finally so a throwing connect does not leave later output
            // captured.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Tools.connect();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void connectAppliesStoredProxyAndStaticAddress()
        {
            string SSID = join();
            // No SSID is passed; the row goes to the network that join set.
            Tools.storeConnectionData("10.0.0.9", "3128");
            Tools.storeNetOptionsDisabledDHCP(SSID, "192.168.1.50", "255.255.255.0", "192.168.1.1", "8.8.8.8");

            string commands = connect();

            Assert.Equal(1, proxy("ProxyEnable"));
            Assert.Equal("10.0.0.9:3128", proxy("ProxyServer"));
            Assert.Contains("set address name=Wireless Network Connection static 192.168.1.50 255.255.255.0 192.168.1.1 1", commands);
            Assert.Contains("set dns Wireless Network Connection static 8.8.8.8", commands);
            // The release must come before the netsh commands and the renew after them.
            Assert.True(commands.IndexOf("ipconfig/release") < commands.IndexOf("netsh") && commands.IndexOf("netsh") < commands.IndexOf("ipconfig/renew"));
        }

        [Fact]
        public void connectWithoutProxyUsesDhcpByDefault()
        {
            join();
            // The proxy is turned on first so the test shows that connect turns it off.
            Tools.enableProxy("10.0.0.9", "3128");
            // No addressing options are stored, so DHCP is used for both address and DNS.
            Tools.storeConnectionDataNotEnabled();

            string commands = connect();

            Assert.Equal(0, proxy("ProxyEnable"));
            Assert.Contains("set address name=Wireless Network Connection dhcp", commands);
            Assert.Contains("set dns Wireless Network Connection dhcp", commands);
        }

        [Fact]
        public void connectRunsNoAddressCommandForValueThatIsNotAnAddress()
        {
            string SSID = join();
            Tools.storeConnectionDataNotEnabled();
            // The IP holds a space and "&", so it is not an address. No set address command runs,
            // while the valid DNS value is still set.
            Tools.storeNetOptionsDisabledDHCP(SSID, "192.168.1.50 & shutdown", "255.255.255.0", "192.168.1.1", "8.8.8.8");

            string commands = connect();

            Assert.DoesNotContain("set address", commands);
            Assert.Contains("set dns Wireless Network Connection static 8.8.8.8", commands);
        }

        [Fact]
        public void commandThatFailsLeavesDatabaseUsable()
        {
            string SSID = join();
            // An empty file under the database name cannot be opened, so storing throws.
            File.WriteAllText("proxies.mdb", "");
            Assert.ThrowsAny<Exception>(() => Tools.storeConnectionDataNotEnabled());

            // A new file is made on the next open.
            File.Delete("proxies.mdb");
            Tools.storeConnectionDataNotEnabled();
            // The row stored after the file is removed can be read back.
            Assert.Equal(1, Tools.getConnectionData(SSID).Rows.Count);
        }
    }
}
