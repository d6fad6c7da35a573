/*
 * Dialog for a newly joined network: it shows the connection name from Tools.getConnection and, on
 * OK, stores a row for that network and turns the proxy on or off to match. Closing it any other
 * way stores nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LazyNet
{
    /// <summary>
    /// Asks for the proxy settings of a network that has none stored yet
    /// </summary>
    public partial class enterData : Form
    {
        public enterData()
        {
            InitializeComponent();
            lblSSID.Text = Tools.getConnection();
        }

        /// <summary>
        /// stores the settings for the network now joined and applies the proxy
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // With the box unchecked the IP and port text is ignored. Storing comes first, so a
            // store that throws leaves the proxy as it was.
            if (chkRequired.Checked)
            {
                Tools.storeConnectionData(txtIP.Text, txtPORT.Text);
                Tools.enableProxy(txtIP.Text, txtPORT.Text);
            }
            else
            {
                Tools.storeConnectionDataNotEnabled();
                Tools.disableProxy();
            }
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblSSID = new Label();
            this.chkRequired = new CheckBox();
            this.lblIP = new Label();
            this.txtIP = new TextBox();
            this.lblPORT = new Label();
            this.txtPORT = new TextBox();
            this.btnOK = new Button();
            this.SuspendLayout();
            // lblSSID
            this.lblSSID.Location = new Point(12, 9);
            this.lblSSID.Size = new Size(260, 20);
            // chkRequired
            this.chkRequired.Location = new Point(12, 32);
            this.chkRequired.Size = new Size(260, 24);
            this.chkRequired.Text = "This network needs a proxy";
            // lblIP
            this.lblIP.Location = new Point(12, 65);
            this.lblIP.Size = new Size(60, 20);
            this.lblIP.Text = "Proxy IP";
            // txtIP
            this.txtIP.Location = new Point(80, 62);
            this.txtIP.Size = new Size(192, 20);
            // lblPORT
            this.lblPORT.Location = new Point(12, 91);
            this.lblPORT.Size = new Size(60, 20);
            this.lblPORT.Text = "Port";
            // txtPORT
            this.txtPORT.Location = new Point(80, 88);
            this.txtPORT.Size = new Size(80, 20);
            // btnOK
            this.btnOK.Location = new Point(197, 120);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += this.btnOK_Click;
            // enterData
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(284, 155);
            this.Controls.AddRange(new Control[] { this.lblSSID, this.chkRequired, this.lblIP, this.txtIP, this.lblPORT, this.txtPORT, this.btnOK });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Text = "New network";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal Label lblSSID;
        internal CheckBox chkRequired;
        private Label lblIP;
        internal TextBox txtIP;
        private Label lblPORT;
        internal TextBox txtPORT;
        internal Button btnOK;
    }
}
