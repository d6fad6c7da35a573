/*
 * Drives both forms through their internal controls against the real Tools store and registry,
 * then checks what was stored or applied. answerDialog answers the enterData dialog that connect
 * opens, and open and select show Form1 on a given network. Each test starts from ToolsTests.join,
 * so it works on a network that no other test has stored.
 */
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace LazyNet.Tests
{
    public class FormTests
    {
        // connect() opens the dialog for a network with no row; the timer answers it as a user would.
        private static void answerDialog(bool required, bool ok)
        {
            // A Windows Forms timer ticks through the UI thread's message loop, so it can reach
            // the dialog while connect is still showing it.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    enterData dialog = form as enterData;
                    if (dialog == null)
                        continue;
                    // Stopped before answering so a later tick cannot answer a second dialog.
                    timer.Stop();
                    dialog.chkRequired.Checked = required;
                    // The IP and port are filled even when the proxy is off, so the tests show
                    // that the dialog ignores them then.
                    dialog.txtIP.Text = "10.0.0.7";
                    dialog.txtPORT.Text = "8080";
                    if (ok)
                        dialog.btnOK.PerformClick();
                    else
                        dialog.Close();
                    // Close removes the form from Application.OpenForms, so the loop must not go
                    // on enumerating that collection.
                    return;
                }
            };
            timer.Start();
            ToolsTests.connect();
        }

        [Fact]
        public void newNetworkIsStoredAndAppliedFromDialog()
        {
            string SSID = ToolsTests.join();
            answerDialog(true, true);

            DataRow row = Tools.getConnectionData(SSID).Rows[0];
            Assert.Equal("10.0.0.7", row["IP"]);
            Assert.Equal("8080", row["PORT"]);
            // Required is stored as a boolean, not as text.
            Assert.Equal(true, row["Required"]);
            Assert.Equal(1, ToolsTests.proxy("ProxyEnable"));
            Assert.Equal("10.0.0.7:8080", ToolsTests.proxy("ProxyServer"));
        }

        [Fact]
        public void dialogWithoutProxyOrOkStoresAccordingly()
        {
            string SSID = ToolsTests.join();
            // Closing without OK leaves no row. The second connect opens the dialog again, and OK
            // with the box off stores Required false and writes ProxyEnable 0, a value that join
            // had removed.
            answerDialog(false, false);
            Assert.Equal(0, Tools.getConnectionData(SSID).Rows.Count);

            answerDialog(false, true);
            Assert.Equal(false, Tools.getConnectionData(SSID).Rows[0]["Required"]);
            Assert.Equal(0, ToolsTests.proxy("ProxyEnable"));
        }

        private static Form1 open(string SSID)
        {
            Form1 form = new Form1();
            // Shown so the grid is created and bound before select looks through its rows.
            form.Show();
            select(form, SSID);
            return form;
        }

        private static void select(Form1 form, string SSID)
        {
            // When no row has the SSID, the current cell stays as it was. Setting CurrentCell
            // raises SelectionChanged, which fills the fields.
            foreach (DataGridViewRow row in form.dataGridView1.Rows)
                if (row.Cells["SSID"].Value.ToString() == SSID)
                    form.dataGridView1.CurrentCell = row.Cells["SSID"];
        }

        [Fact]
        public void saveStoresProxyAndAddressingOfSelectedNetwork()
        {
            string SSID = ToolsTests.join();
            // A row without a proxy is stored first so the network is listed in the grid.
            Tools.storeConnectionDataNotEnabled();
            using (Form1 form = open(SSID))
            {
                form.chkRequired.Checked = true;
                form.txtIP.Text = "10.0.0.9";
                form.txtPORT.Text = "3128";
                form.chkDHCP.Checked = false;
                form.txtStaticIP.Text = "192.168.1.50";
                form.txtSubnet.Text = "255.255.255.0";
                form.txtGateway.Text = "192.168.1.1";
                form.txtDNS.Text = "8.8.8.8";
                form.btnSave.PerformClick();
                DataRow row = Tools.getConnectionData(SSID).Rows[0];
                // Expected values in the order IP, PORT, Required, dhcp, dIP, dSub, dGate, dns.
                Assert.Equal(new object[] { "10.0.0.9", "3128", true, false, "192.168.1.50", "255.255.255.0", "192.168.1.1", "8.8.8.8" }, new[] { row["IP"], row["PORT"], row["Required"], row["dhcp"], row["dIP"], row["dSub"], row["dGate"], row["dns"] });

                // The grid reloads; selecting the row again fills the fields from what was stored.
                form.dataGridView1.CurrentCell = null;
                // Cleared so the next assertion shows the field was refilled from the stored row.
                form.txtSubnet.Text = "";
                select(form, SSID);
                Assert.Equal(SSID, form.dataGridView1.CurrentRow.Cells["SSID"].Value);
                Assert.Equal("255.255.255.0", form.txtSubnet.Text);
                form.chkRequired.Checked = false;
                form.chkDHCP.Checked = true;
                form.btnSave.PerformClick();
                row = Tools.getConnectionData(SSID).Rows[0];
                // Turning the proxy off stores nulls for IP and PORT; the static addressing
                // columns are not checked here.
                Assert.Equal(new object[] { System.DBNull.Value, System.DBNull.Value, false, true }, new[] { row["IP"], row["PORT"], row["Required"], row["dhcp"] });
            }
        }

        [Fact]
        public void deleteRemovesSelectedNetwork()
        {
            string SSID = ToolsTests.join();
            Tools.storeConnectionDataNotEnabled();
            using (Form1 form = open(SSID))
            {
                // With no row selected, as when none is listed, Save and Delete do nothing.
                form.dataGridView1.CurrentCell = null;
                form.btnSave.PerformClick();
                form.btnDelete.PerformClick();
                // The row stored above is still there after both clicks.
                Assert.Equal(1, Tools.getConnectionData(SSID).Rows.Count);

                select(form, SSID);
                form.btnDelete.PerformClick();
                Assert.Equal(0, Tools.getConnectionData(SSID).Rows.Count);
            }
        }

        [Fact]
        public void connectButtonAppliesJoinedNetwork()
        {
            string SSID = ToolsTests.join();
            Tools.storeConnectionData("10.0.0.8", "3128");
            using (Form1 form = open(SSID))
            {
                // Connect writes the proxy stored for the joined network into the registry.
                form.btnConnect.PerformClick();
                Assert.Equal(1, ToolsTests.proxy("ProxyEnable"));
                Assert.Equal("10.0.0.8:3128", ToolsTests.proxy("ProxyServer"));
            }
        }

        [Fact]
        public void startupCheckBoxSetsRunValue()
        {
            // An empty SSID matches no row; only the startup box is used.
            using (Form1 form = open(""))
            {
                // Each change raises CheckedChanged, which writes through Tools.setStartup.
                form.chkStartup.Checked = true;
                Assert.True(Tools.isStartup());
                form.chkStartup.Checked = false;
                Assert.False(Tools.isStartup());
            }
        }
    }
}
