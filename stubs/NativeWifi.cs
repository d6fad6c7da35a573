// Stand-in for the wireless adapter behind the Managed Wifi API, which calls Windows' wlanapi.dll.
// Just what Tools.getConnection() reads. The network joined is the one named by the environment
// variable WLAN_SSID; with it unset there is no wireless interface.
using System;
using System.Text;

namespace NativeWifi
{
    public class WlanClient
    {
        public class WlanInterface
        {
            public Wlan.WlanConnectionAttributes CurrentConnection;
        }

        public WlanInterface[] Interfaces
        {
            get
            {
                string ssid = Environment.GetEnvironmentVariable("WLAN_SSID");
                if (ssid == null)
                    return new WlanInterface[0];
                byte[] bytes = Encoding.ASCII.GetBytes(ssid);
                WlanInterface joined = new WlanInterface();
                joined.CurrentConnection.wlanAssociationAttributes.dot11Ssid = new Wlan.Dot11Ssid { SSID = bytes, SSIDLength = (uint)bytes.Length };
                return new[] { joined };
            }
        }
    }

    public static class Wlan
    {
        public struct Dot11Ssid
        {
            public uint SSIDLength;
            public byte[] SSID;
        }

        public struct WlanAssociationAttributes
        {
            public Dot11Ssid dot11Ssid;
        }

        public struct WlanConnectionAttributes
        {
            public WlanAssociationAttributes wlanAssociationAttributes;
        }
    }
}
