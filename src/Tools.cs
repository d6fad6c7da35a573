using System;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using System.Net;
using Microsoft.Win32;
using System.Diagnostics;
using NativeWifi;

namespace LazyNet
{
    static class Tools
    {
        /// <summary>
        /// The database path is relative, so it is resolved against the current working directory,
        /// not the executable's folder. Every method opens and closes this one shared connection
        /// around its own command.
        /// </summary>
        private static OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=proxies.mdb");
        /// <summary>
        /// The per-user Run key is opened writable, so that setStartup can add or remove the
        /// "LazyNet" value.
        /// </summary>
        private static RegistryKey rkApp = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);

        /// <summary>
        /// Check wether the application starts with windows
        /// </summary>
        /// <returns>True if startup setup isfound</returns>
        public static bool isStartup()
        {
            if (rkApp.GetValue("LazyNet") != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Set the applciation to startup in registry
        /// </summary>
        /// <param name="setStart">true if the application to set; false to delete from registry</param>
        public static void setStartup(bool setStart)
        {
            // The value stores the full executable path, so Windows starts that file at logon.
            if (setStart)
                rkApp.SetValue("LazyNet", Application.ExecutablePath);
            else
                rkApp.DeleteValue("LazyNet", false);
        }

        /// <summary>
        /// Stores the static IP, subnet, gateway and dns to ensures the network will be updated
        /// </summary>
        /// <param name="SSID">the connection to be updated</param>
        /// <param name="IP">IP</param>
        /// <param name="Subnet">Subnet</param>
        /// <param name="Gateway">Gateway</param>
        public static void storeNetOptionsDisabledDHCP(string SSID, string IP, string Subnet, string Gateway, string dns)
        {
            // Jet OLE DB binds parameters by position, not by name, so they must be added in the
            // order their placeholders appear in the SQL: dIP, dSub, dGate, dns, SSID.
            OleDbCommand command = new OleDbCommand("UPDATE CONNECTIONS SET dIP = @dIP, dSub = @dSub, dGate = @dGate, dns=@dns, dhcp = 0  WHERE SSID=@SSID", con);
            command.Parameters.Add(new OleDbParameter("@dIP", IP));
            command.Parameters.Add(new OleDbParameter("@dSub", Subnet));
            command.Parameters.Add(new OleDbParameter("@dGate", Gateway));
            command.Parameters.Add(new OleDbParameter("@dns", dns));
            command.Parameters.Add(new OleDbParameter("@SSID", SSID));
            con.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Stores configurations to DHCP enabled
        /// </summary>
        /// <param name="SSID">wihch connection to be updated</param>
        public static void storeNetOptionsEnabledDHCP(string SSID)
        {
            // Only the flag is set. Any stored static addresses stay in the row and are ignored
            // while dhcp is 1.
            OleDbCommand command = new OleDbCommand("UPDATE CONNECTIONS SET dhcp = 1 WHERE SSID=@SSID", con);
            command.Parameters.Add(new OleDbParameter("@SSID", SSID));
            con.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Get the data needed for a specific connection from the data base
        /// </summary>
        /// <param name="SSID">the required connection</param>
        /// <returns>a data table containing the SSID, DHCP, static IP, Subnet, Gateway, Proxy IP and PORT, and disable/enable proxy server</returns>
        public static DataTable getConnectionData(string SSID)
        {
            OleDbCommand command = new OleDbCommand("Select * FROM Connections WHERE SSID = @SSID", con);
            command.Parameters.Add(new OleDbParameter("@SSID", SSID));
            OleDbDataAdapter adapter = new OleDbDataAdapter(command);
            DataTable ret = new DataTable();
            adapter.Fill(ret);
            return ret;
        }

        /// <summary>
        /// Updates IP and PORT of a connection and sets Required to enabled
        /// </summary>
        /// <param name="SSID">which connection to be updated</param>
        /// <param name="IP">new IP</param>
        /// <param name="PORT">new PORT</param>
        public static void updateProfileEnabled(string SSID, string IP, string PORT)
        {
            OleDbCommand command = new OleDbCommand("UPDATE CONNECTIONS SET IP = @IP , PORT = @PORT, Required = 1 WHERE SSID = @SSID ", con);
            command.Parameters.Add(new OleDbParameter("@IP", IP));
            command.Parameters.Add(new OleDbParameter("@PORT", PORT));
            command.Parameters.Add(new OleDbParameter("@SSID", SSID));
            con.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Change the configuration ofa  connection to Required = false
        /// </summary>
        /// <param name="SSID">which connection to change</param>
        public static void updateProfileDisabled(string SSID)
        {
            // The proxy address is cleared as well as the flag, so a later enable must supply both
            // IP and PORT again.
            OleDbCommand command = new OleDbCommand("UPDATE CONNECTIONS SET IP = NULL, PORT = NULL, Required = 0 WHERE SSID = @SSID ", con);
            command.Parameters.Add(new OleDbParameter("@SSID", SSID));
            con.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// Loads all configured profiles from data base
        /// </summary>
        /// <returns></returns>
        public static DataTable getStoredProfiles()
        {
            OleDbCommand command = new OleDbCommand("Select * FROM Connections", con);
            OleDbDataAdapter adapter = new OleDbDataAdapter(command);
            DataTable ret = new DataTable();
            adapter.Fill(ret);
            return ret;
        }

        /// <summary>
        /// Get the current connection
        /// </summary>
        /// <returns>current connection's SSID</returns>
        public static string getConnection()
        {
            WlanClient client = new WlanClient();
            // Only the first wireless interface is read.
            Wlan.Dot11Ssid ssid = client.Interfaces[0].CurrentConnection.wlanAssociationAttributes.dot11Ssid;
            // Only SSIDLength bytes of the SSID buffer are meaningful, so the rest is not decoded.
            return new string(Encoding.ASCII.GetChars(ssid.SSID, 0, (int)ssid.SSIDLength));
        }

        public static void removeSSID()
        { 
            
        }

        /// <summary>
        /// Assigns a static IP and port for the proxy sever
        /// </summary>
        /// <param name="IP">proxy IP</param>
        /// <param name="PORT">proxy Port</param>
        public static void enableProxy(string IP, string PORT)
        {
            RegistryKey settings = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings", true);
            settings.SetValue("ProxyEnable", 1, RegistryValueKind.DWord);
            settings.SetValue("ProxyServer", IP + ":" + PORT);
            settings.Close();
        }

        /// <summary>
        /// Removes proxy settings
        /// </summary>
        public static void disableProxy()
        {
            // Only the flag is turned off. ProxyServer keeps its last value.
            RegistryKey settings = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings", true);
            settings.SetValue("ProxyEnable", 0, RegistryValueKind.DWord);
            settings.Close();
        }

        /// <summary>
        /// stores the connection data to server, IP and port with required enabled
        /// </summary>
        /// <param name="IP">proxy ip</param>
        /// <param name="PORT">proxy port</param>
        public static void storeConnectionData(string IP, string PORT)
        {
            // The SSID is the network currently joined, not a parameter. Calling this twice for
            // the same network inserts a second row unless the table prevents it.
            OleDbCommand command = new OleDbCommand("INSERT INTO CONNECTIONS (SSID, IP, PORT, Required) VALUES(@SSID, @IP, @PORT, 1)", con);
            command.Parameters.Add(new OleDbParameter("@SSID", getConnection()));
            command.Parameters.Add(new OleDbParameter("@IP", IP));
            command.Parameters.Add(new OleDbParameter("@PORT", PORT));
            con.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// stores the connection data to server with required disabled
        /// </summary>
        public static void storeConnectionDataNotEnabled()
        {
            // The row records that this network needs no proxy, so later connects disable it
            // instead of asking again.
            OleDbCommand command = new OleDbCommand("INSERT INTO CONNECTIONS (SSID, IP, PORT, Required) VALUES(@SSID, NULL, NULL, 0)", con);
            command.Parameters.Add(new OleDbParameter("@SSID", getConnection()));

            con.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// sets the IP address to new one and disable or enable the proxy settings
        /// </summary>
        public static void connect()
        {
            // The lease is released before any change and renewed only at the end, so the new
            // proxy and addressing take effect on the renew.
            ExecuteCommandSync("ipconfig/release");
            try
            {
                // Lookup uses the live SSID, so whichever network is joined at call time is the
                // one configured.
                DataTable current = getConnectionData(getConnection());
                if (current.Rows.Count != 0)
                {
                    // Columns are read by position here. Index 4 is compared as a Jet Yes/No
                    // value, whose ToString gives "True", and indexes 2 and 3 are used as the
                    // proxy IP and port. Reordering the table's columns would change what is read.
                    if (current.Rows[0][4].ToString() == "True")
                    {
                        string IP = current.Rows[0][2].ToString();
                        string PORT = current.Rows[0][3].ToString();
                        enableProxy(IP, PORT);
                    }
                    else
                    {
                        disableProxy();
                    }
                    // Columns are read by name from here on, unlike the proxy fields above.
                    if (current.Rows[0]["dhcp"].ToString() == "True")
                    {
                        setNetworkDHCP();
                    }
                    else
                    {
                        setNetworkNoDHCP(current.Rows[0]["dIP"].ToString(), current.Rows[0]["dSub"].ToString(), current.Rows[0]["dGate"].ToString(), current.Rows[0]["DNS"].ToString());
                    }
                }
                else
                {
                    // When this SSID has no stored row, the user is asked for its settings in a
                    // modal dialog, which blocks until it closes and before the renew.
                    enterData adder = new enterData();
                    adder.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("The network settings were not applied: " + ex.Message);
            }
            ExecuteCommandSync("ipconfig/renew");
        }

        /// <summary>
        /// deletes a configuration from data base
        /// </summary>
        /// <param name="SSID">which SSID to be removed</param>
        public static void deleteProfile(string SSID)
        {
            OleDbCommand command = new OleDbCommand("DELETE FROM Connections WHERE SSID = @SSID ", con);
            command.Parameters.Add(new OleDbParameter("@SSID", SSID));
            con.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
        }

        /// <summary>
        /// execute a cmd command synchronously
        /// </summary>
        /// <param name="command">allows to configure a command to be executed by the compuer</param>
        public static void ExecuteCommandSync(object command)
        {
            try
            {
                // "/c" makes cmd exit after running the command, so the output stream ends.
                ProcessStartInfo procStartInfo = new ProcessStartInfo("cmd", "/c " + command);
                procStartInfo.RedirectStandardOutput = true;
                procStartInfo.UseShellExecute = false;
                procStartInfo.CreateNoWindow = true;
                procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                Process proc = new Process();
                proc.StartInfo = procStartInfo;
                proc.Start();

                // Reading to the end blocks until the command closes its output, which is what
                // makes this call synchronous.
                string result = proc.StandardOutput.ReadToEnd();
                Console.WriteLine(result);
                proc.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// checks that a value is a plain IP address before it is placed in a command
        /// </summary>
        private static bool isAddress(string value)
        {
            IPAddress parsed;
            return !string.IsNullOrEmpty(value) && IPAddress.TryParse(value.Trim(), out parsed) && parsed.ToString() == value.Trim();
        }

        /// <summary>
        /// set the network configurations to static one in order to be updated; a specific inferace name is used; no DHCP is applied.
        /// </summary>
        /// <param name="IP">IP</param>
        /// <param name="Subnet">Subnet</param>
        /// <param name="Gateway">Gateway</param>
        public static void setNetworkNoDHCP(string IP, string Subnet, string Gateway, string DNS)
        {
            // Only an interface with exactly this name is changed. The trailing 1 is the gateway
            // metric.
            string address = "netsh interface ip set address name=\"Wireless Network Connection\" static @ip @sub @gate 1";
            string dns = "netsh interface ip set dns \"Wireless Network Connection\" static @dns";
            address = address.Replace("@ip", IP);
            address = address.Replace("@sub", Subnet);
            address = address.Replace("@gate", Gateway);
            dns = dns.Replace("@dns", DNS);
            // Values are placed straight into a cmd line, so the command runs only when all three
            // are plain addresses. The DNS command is checked on its own.
            if (isAddress(IP) && isAddress(Subnet) && isAddress(Gateway))
                ExecuteCommandSync(address);
            if (isAddress(DNS))
                ExecuteCommandSync(dns);
        }

        /// <summary>
        /// set the network configuration to DHCP enabled
        /// </summary>
        public static void setNetworkDHCP()
        {
            // Both the address and DNS return to automatic, so static DNS from an earlier network
            // does not linger.
            string address = "netsh interface ip set address name=\"Wireless Network Connection\" dhcp";
            string dns = "netsh interface ip set dns \"Wireless Network Connection\" dhcp";
            ExecuteCommandSync(address);
            ExecuteCommandSync(dns);
        }
    }


}
