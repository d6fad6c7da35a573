/*
 * Shows every stored network profile from Tools in a read-only grid and copies the selected row's
 * proxy and addressing columns into the edit fields below it. Save, Delete and Connect hand the
 * fields or the selected SSID to Tools and then reload the grid from the store, so the grid shows
 * what was written. The startup box reads Tools.isStartup when the form opens and writes each
 * change back through Tools.setStartup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LazyNet
{
    /// <summary>
    /// Lists the stored networks and edits, deletes or applies them
    /// </summary>
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // Checked is set after InitializeComponent has wired CheckedChanged, so when startup
            // is on the handler runs once here and writes the same value back.
            chkStartup.Checked = Tools.isStartup();
            loadProfiles();
        }

        private void loadProfiles()
        {
            dataGridView1.DataSource = Tools.getStoredProfiles();
        }

        /// <summary>
        /// Needs a current row. A database null in the cell comes back as an empty string through
        /// DBNull's ToString, so a cleared IP shows as an empty box.
        /// </summary>
        private string cell(string column)
        {
            return dataGridView1.CurrentRow.Cells[column].Value.ToString();
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // The grid has no current row while it is being reloaded.
            if (dataGridView1.CurrentRow == null)
                return;
            // Boolean columns are compared with their ToString form "True"; a null Required or
            // dhcp cell gives "" and leaves the box unchecked.
            chkRequired.Checked = cell("Required") == "True";
            txtIP.Text = cell("IP");
            txtPORT.Text = cell("PORT");
            chkDHCP.Checked = cell("dhcp") == "True";
            txtStaticIP.Text = cell("dIP");
            txtSubnet.Text = cell("dSub");
            txtGateway.Text = cell("dGate");
            txtDNS.Text = cell("dns");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // With no network listed there is no current row to act on.
            if (dataGridView1.CurrentRow == null)
                return;
            string SSID = cell("SSID");
            // The proxy and addressing choices go through separate calls, both keyed by the SSID
            // read before the grid reloads and drops the selection.
            if (chkRequired.Checked)
                Tools.updateProfileEnabled(SSID, txtIP.Text, txtPORT.Text);
            else
                Tools.updateProfileDisabled(SSID);
            if (chkDHCP.Checked)
                Tools.storeNetOptionsEnabledDHCP(SSID);
            else
                Tools.storeNetOptionsDisabledDHCP(SSID, txtStaticIP.Text, txtSubnet.Text, txtGateway.Text, txtDNS.Text);
            loadProfiles();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // With no network listed there is no current row to act on.
            if (dataGridView1.CurrentRow == null)
                return;
            Tools.deleteProfile(cell("SSID"));
            loadProfiles();
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            // Reloading afterwards lists any row that connect added for a newly joined network.
            Tools.connect();
            loadProfiles();
        }

        private void chkStartup_CheckedChanged(object sender, EventArgs e)
        {
            Tools.setStartup(chkStartup.Checked);
        }

        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            this.chkRequired = new CheckBox();
            this.lblIP = new Label();
            this.txtIP = new TextBox();
            this.lblPORT = new Label();
            this.txtPORT = new TextBox();
            this.chkDHCP = new CheckBox();
            this.lblStaticIP = new Label();
            this.txtStaticIP = new TextBox();
            this.lblSubnet = new Label();
            this.txtSubnet = new TextBox();
            this.lblGateway = new Label();
            this.txtGateway = new TextBox();
            this.lblDNS = new Label();
            this.txtDNS = new TextBox();
            this.chkStartup = new CheckBox();
            this.btnConnect = new Button();
            this.btnDelete = new Button();
            this.btnSave = new Button();
            this.SuspendLayout();
            // dataGridView1
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Location = new Point(12, 12);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(536, 150);
            this.dataGridView1.SelectionChanged += this.dataGridView1_SelectionChanged;
            // chkRequired
            this.chkRequired.Location = new Point(12, 172);
            this.chkRequired.Size = new Size(110, 20);
            this.chkRequired.Text = "Proxy required";
            // lblIP
            this.lblIP.Location = new Point(130, 175);
            this.lblIP.Size = new Size(60, 20);
            this.lblIP.Text = "Proxy IP";
            // txtIP
            this.txtIP.Location = new Point(190, 172);
            this.txtIP.Size = new Size(110, 20);
            // lblPORT
            this.lblPORT.Location = new Point(310, 175);
            this.lblPORT.Size = new Size(60, 20);
            this.lblPORT.Text = "Port";
            // txtPORT
            this.txtPORT.Location = new Point(370, 172);
            this.txtPORT.Size = new Size(60, 20);
            // chkDHCP
            this.chkDHCP.Location = new Point(12, 202);
            this.chkDHCP.Size = new Size(110, 20);
            this.chkDHCP.Text = "DHCP";
            // lblStaticIP
            this.lblStaticIP.Location = new Point(130, 205);
            this.lblStaticIP.Size = new Size(60, 20);
            this.lblStaticIP.Text = "IP";
            // txtStaticIP
            this.txtStaticIP.Location = new Point(190, 202);
            this.txtStaticIP.Size = new Size(110, 20);
            // lblSubnet
            this.lblSubnet.Location = new Point(310, 205);
            this.lblSubnet.Size = new Size(60, 20);
            this.lblSubnet.Text = "Subnet";
            // txtSubnet
            this.txtSubnet.Location = new Point(370, 202);
            this.txtSubnet.Size = new Size(110, 20);
            // lblGateway
            this.lblGateway.Location = new Point(130, 231);
            this.lblGateway.Size = new Size(60, 20);
            this.lblGateway.Text = "Gateway";
            // txtGateway
            this.txtGateway.Location = new Point(190, 228);
            this.txtGateway.Size = new Size(110, 20);
            // lblDNS
            this.lblDNS.Location = new Point(310, 231);
            this.lblDNS.Size = new Size(60, 20);
            this.lblDNS.Text = "DNS";
            // txtDNS
            this.txtDNS.Location = new Point(370, 228);
            this.txtDNS.Size = new Size(110, 20);
            // chkStartup
            this.chkStartup.Location = new Point(12, 266);
            this.chkStartup.Size = new Size(150, 20);
            this.chkStartup.Text = "Start with Windows";
            this.chkStartup.CheckedChanged += this.chkStartup_CheckedChanged;
            // btnConnect
            this.btnConnect.Location = new Point(311, 264);
            this.btnConnect.Size = new Size(75, 23);
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += this.btnConnect_Click;
            // btnDelete
            this.btnDelete.Location = new Point(392, 264);
            this.btnDelete.Size = new Size(75, 23);
            this.btnDelete.Text = "Delete";
            this.btnDelete.Click += this.btnDelete_Click;
            // btnSave
            this.btnSave.Location = new Point(473, 264);
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.Text = "Save";
            this.btnSave.Click += this.btnSave_Click;
            // Form1
            this.ClientSize = new Size(560, 299);
            this.Controls.AddRange(new Control[] { this.dataGridView1, this.chkRequired, this.lblIP, this.txtIP, this.lblPORT, this.txtPORT, this.chkDHCP, this.lblStaticIP, this.txtStaticIP, this.lblSubnet, this.txtSubnet, this.lblGateway, this.txtGateway, this.lblDNS, this.txtDNS, this.chkStartup, this.btnConnect, this.btnDelete, this.btnSave });
            this.Text = "LazyNet";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The controls are internal so the tests can set and click them directly.
        /// </summary>
        internal DataGridView dataGridView1;
        internal CheckBox chkRequired;
        private Label lblIP;
        internal TextBox txtIP;
        private Label lblPORT;
        internal TextBox txtPORT;
        internal CheckBox chkDHCP;
        private Label lblStaticIP;
        internal TextBox txtStaticIP;
        private Label lblSubnet;
        internal TextBox txtSubnet;
        private Label lblGateway;
        internal TextBox txtGateway;
        private Label lblDNS;
        internal TextBox txtDNS;
        internal CheckBox chkStartup;
        internal Button btnConnect;
        internal Button btnDelete;
        internal Button btnSave;
    }
}
