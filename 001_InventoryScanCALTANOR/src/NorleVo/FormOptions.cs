/*
 * Lets the user view, edit, test and save proxy settings kept as static values on Config_VMI, with
 * every yes/no setting stored as the string "Y" or "N". Load and Reset copy those values into the
 * controls, and the controls alone hold edits until OK is pressed. OK validates the fields, writes
 * them back through SaveProxyInfo, which also asks Config_VMI.SaveProxyValues to persist them,
 * then logs and closes. Test runs the same validation and then sends an HTTP request to
 * Config_VMI.DnsCheck through the proxy the controls describe, saving nothing. All methods share
 * strPrefix for log lines, and each one overwrites it when called.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using InventoryScan_Common;

#endregion

namespace NorleVo
{
	public class FormOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.CheckBox chkProxy;
		private System.Windows.Forms.GroupBox grpProxy;
		private System.Windows.Forms.TextBox txtProxyServerName;
		private System.Windows.Forms.Label lblProxyServerName;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.GroupBox grpAuthentication;
		private System.Windows.Forms.TextBox txtProxyPassword;
		private System.Windows.Forms.Label lblProxyPassword;
		private System.Windows.Forms.TextBox txtProxyUserName;
		private System.Windows.Forms.Label lblProxyUserName;
		private System.Windows.Forms.CheckBox chkAuthentication;
		private System.Windows.Forms.TextBox txtProxyServerPort;
		private System.Windows.Forms.Label lblProxyServerPort;
		private System.Windows.Forms.CheckBox chkRedirect;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FormOptions()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptions));
			this.btnOk = new System.Windows.Forms.Button();
			this.chkProxy = new System.Windows.Forms.CheckBox();
			this.grpProxy = new System.Windows.Forms.GroupBox();
			this.chkRedirect = new System.Windows.Forms.CheckBox();
			this.txtProxyServerPort = new System.Windows.Forms.TextBox();
			this.lblProxyServerPort = new System.Windows.Forms.Label();
			this.chkAuthentication = new System.Windows.Forms.CheckBox();
			this.grpAuthentication = new System.Windows.Forms.GroupBox();
			this.txtProxyPassword = new System.Windows.Forms.TextBox();
			this.lblProxyPassword = new System.Windows.Forms.Label();
			this.txtProxyUserName = new System.Windows.Forms.TextBox();
			this.lblProxyUserName = new System.Windows.Forms.Label();
			this.txtProxyServerName = new System.Windows.Forms.TextBox();
			this.lblProxyServerName = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnTest = new System.Windows.Forms.Button();
			this.btnReset = new System.Windows.Forms.Button();
			this.grpProxy.SuspendLayout();
			this.grpAuthentication.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOk.Location = new System.Drawing.Point(362, 8);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 13;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = false;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// chkProxy
			// 
			this.chkProxy.AutoSize = true;
			this.chkProxy.Location = new System.Drawing.Point(12, 12);
			this.chkProxy.Name = "chkProxy";
			this.chkProxy.Size = new System.Drawing.Size(255, 17);
			this.chkProxy.TabIndex = 0;
            this.chkProxy.Text = "Internet Connection established via Proxy Server";
			this.chkProxy.UseVisualStyleBackColor = true;
			this.chkProxy.CheckedChanged += new System.EventHandler(this.chkProxy_CheckedChanged);
			// 
			// grpProxy
			// 
			this.grpProxy.Controls.Add(this.chkRedirect);
			this.grpProxy.Controls.Add(this.txtProxyServerPort);
			this.grpProxy.Controls.Add(this.lblProxyServerPort);
			this.grpProxy.Controls.Add(this.chkAuthentication);
			this.grpProxy.Controls.Add(this.grpAuthentication);
			this.grpProxy.Controls.Add(this.txtProxyServerName);
			this.grpProxy.Controls.Add(this.lblProxyServerName);
			this.grpProxy.Location = new System.Drawing.Point(12, 44);
			this.grpProxy.Name = "grpProxy";
			this.grpProxy.Size = new System.Drawing.Size(335, 225);
			this.grpProxy.TabIndex = 1;
			this.grpProxy.TabStop = false;
			this.grpProxy.Text = "Proxy Server Settings";
			// 
			// chkRedirect
			// 
			this.chkRedirect.AutoSize = true;
			this.chkRedirect.Location = new System.Drawing.Point(123, 72);
			this.chkRedirect.Name = "chkRedirect";
			this.chkRedirect.Size = new System.Drawing.Size(94, 17);
			this.chkRedirect.TabIndex = 6;
			this.chkRedirect.Text = "Allow Redirect";
			this.chkRedirect.UseVisualStyleBackColor = true;
			// 
			// txtProxyServerPort
			// 
			this.txtProxyServerPort.Location = new System.Drawing.Point(123, 46);
			this.txtProxyServerPort.MaxLength = 5;
			this.txtProxyServerPort.Name = "txtProxyServerPort";
			this.txtProxyServerPort.Size = new System.Drawing.Size(98, 20);
			this.txtProxyServerPort.TabIndex = 5;
			this.txtProxyServerPort.Text = "txtProxyServerPort";
			this.txtProxyServerPort.Enter += new System.EventHandler(this.txtProxyServerPort_Enter);
			// 
			// lblProxyServerPort
			// 
			this.lblProxyServerPort.AutoSize = true;
			this.lblProxyServerPort.Location = new System.Drawing.Point(23, 49);
			this.lblProxyServerPort.Name = "lblProxyServerPort";
			this.lblProxyServerPort.Size = new System.Drawing.Size(29, 13);
			this.lblProxyServerPort.TabIndex = 4;
			this.lblProxyServerPort.Text = "Port:";
			// 
			// chkAuthentication
			// 
			this.chkAuthentication.AutoSize = true;
			this.chkAuthentication.Location = new System.Drawing.Point(26, 119);
			this.chkAuthentication.Name = "chkAuthentication";
			this.chkAuthentication.Size = new System.Drawing.Size(169, 17);
			this.chkAuthentication.TabIndex = 7;
			this.chkAuthentication.Text = "Proxy Authentication Required";
			this.chkAuthentication.UseVisualStyleBackColor = true;
			this.chkAuthentication.CheckedChanged += new System.EventHandler(this.chkAuthentication_CheckedChanged);
			// 
			// grpAuthentication
			// 
			this.grpAuthentication.Controls.Add(this.txtProxyPassword);
			this.grpAuthentication.Controls.Add(this.lblProxyPassword);
			this.grpAuthentication.Controls.Add(this.txtProxyUserName);
			this.grpAuthentication.Controls.Add(this.lblProxyUserName);
			this.grpAuthentication.Location = new System.Drawing.Point(26, 142);
			this.grpAuthentication.Name = "grpAuthentication";
			this.grpAuthentication.Size = new System.Drawing.Size(255, 75);
			this.grpAuthentication.TabIndex = 8;
			this.grpAuthentication.TabStop = false;
			this.grpAuthentication.Text = "Proxy Authentication";
			// 
			// txtProxyPassword
			// 
			this.txtProxyPassword.Location = new System.Drawing.Point(87, 46);
			this.txtProxyPassword.Name = "txtProxyPassword";
			this.txtProxyPassword.PasswordChar = '*';
			this.txtProxyPassword.Size = new System.Drawing.Size(149, 20);
			this.txtProxyPassword.TabIndex = 12;
			this.txtProxyPassword.Text = "txtProxyPassword";
			this.txtProxyPassword.Enter += new System.EventHandler(this.txtProxyPassword_Enter);
			// 
			// lblProxyPassword
			// 
			this.lblProxyPassword.AutoSize = true;
			this.lblProxyPassword.Location = new System.Drawing.Point(21, 48);
			this.lblProxyPassword.Name = "lblProxyPassword";
			this.lblProxyPassword.Size = new System.Drawing.Size(56, 13);
			this.lblProxyPassword.TabIndex = 11;
			this.lblProxyPassword.Text = "Password:";
			// 
			// txtProxyUserName
			// 
			this.txtProxyUserName.Location = new System.Drawing.Point(87, 17);
			this.txtProxyUserName.Name = "txtProxyUserName";
			this.txtProxyUserName.Size = new System.Drawing.Size(149, 20);
			this.txtProxyUserName.TabIndex = 10;
			this.txtProxyUserName.Text = "txtProxyUserName";
			this.txtProxyUserName.Enter += new System.EventHandler(this.txtProxyUserName_Enter);
			// 
			// lblProxyUserName
			// 
			this.lblProxyUserName.AutoSize = true;
			this.lblProxyUserName.Location = new System.Drawing.Point(21, 19);
			this.lblProxyUserName.Name = "lblProxyUserName";
			this.lblProxyUserName.Size = new System.Drawing.Size(63, 13);
			this.lblProxyUserName.TabIndex = 9;
			this.lblProxyUserName.Text = "User Name:";
			// 
			// txtProxyServerName
			// 
			this.txtProxyServerName.Location = new System.Drawing.Point(123, 20);
			this.txtProxyServerName.Name = "txtProxyServerName";
			this.txtProxyServerName.Size = new System.Drawing.Size(198, 20);
			this.txtProxyServerName.TabIndex = 3;
			this.txtProxyServerName.Text = "txtProxyServerName";
			this.txtProxyServerName.Enter += new System.EventHandler(this.txtProxyServerName_Enter);
			// 
			// lblProxyServerName
			// 
			this.lblProxyServerName.AutoSize = true;
			this.lblProxyServerName.Location = new System.Drawing.Point(23, 22);
			this.lblProxyServerName.Name = "lblProxyServerName";
			this.lblProxyServerName.Size = new System.Drawing.Size(98, 13);
			this.lblProxyServerName.TabIndex = 2;
			this.lblProxyServerName.Text = "Server DNS Name:";
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(362, 44);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 14;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnTest
			// 
			this.btnTest.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnTest.Location = new System.Drawing.Point(362, 99);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(75, 23);
			this.btnTest.TabIndex = 15;
			this.btnTest.Text = "&Test";
			this.btnTest.UseVisualStyleBackColor = false;
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// btnReset
			// 
			this.btnReset.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnReset.Location = new System.Drawing.Point(362, 128);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(75, 23);
			this.btnReset.TabIndex = 16;
			this.btnReset.Text = "&Reset";
			this.btnReset.UseVisualStyleBackColor = false;
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// FormOptions
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.ClientSize = new System.Drawing.Size(449, 281);
			this.Controls.Add(this.btnReset);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpProxy);
			this.Controls.Add(this.chkProxy);
			this.Controls.Add(this.btnOk);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOptions";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Options";
			this.Load += new System.EventHandler(this.FormOptions_Load);
			this.grpProxy.ResumeLayout(false);
			this.grpProxy.PerformLayout();
			this.grpAuthentication.ResumeLayout(false);
			this.grpAuthentication.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region Private Declarations

		/// <summary>
		/// Scratch text for the log line being built, reused by every handler.
		/// </summary>
		private string strLogMsg = string.Empty;
		/// <summary>
		/// Method label put in front of log lines. Each method overwrites it, so after btnOk_Click
		/// calls SaveProxyInfo, the lines OK logs next carry the SaveProxyInfo prefix.
		/// </summary>
		private string strPrefix = string.Empty;

		#endregion

		#region Event Handlers

		/// <summary>
		/// Validates only while the proxy box is checked. With it unchecked, whatever text sits in
		/// the proxy fields is saved unchecked.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			strPrefix = "FormOptions.btnOK_Click --> ";

				string strErrMsg = string.Empty;
				bool blnError = false;
                
				// Every failing check adds a message and moves focus, so the last failing field
				// keeps focus. For example, an empty server name and an empty password give two
				// messages and leave the caret in the password box.
				if (chkProxy.Checked)
				{
					if (txtProxyServerName.Text.Trim().Equals(""))
					{
						strErrMsg += "Server Name is empty.  Must provide Server Name.\n";
						txtProxyServerName.Focus();
						blnError = true;
					}
					if (txtProxyServerPort.Text.Trim().Equals(""))
					{
						strErrMsg += "Port Number is empty.  Must provide Port Number.\n";
						txtProxyServerPort.Focus();
						blnError = true;
					}
					// IsNumeric returns true for an empty string, so an empty port yields only the
					// "empty" message, not also "not numeric".
					if (!IsNumeric(txtProxyServerPort.Text.Trim()))
					{
						strErrMsg += "Port Number is not numeric.  Must provide numeric Port Number.\n";
						txtProxyServerPort.Focus();
						blnError = true;
					}
					if (chkAuthentication.Checked)
					{
						if (txtProxyUserName.Text.Trim().Equals(""))
						{
							strErrMsg += "User Name is empty.  Must provide User Name.\n";
							txtProxyUserName.Focus();
							blnError = true;
						}
						if (txtProxyPassword.Text.Trim().Equals(""))
						{
							strErrMsg += "Password is empty.  Must provide Password.\n";
							txtProxyPassword.Focus();
							blnError = true;
						}
					}
				}
				if (blnError)
				{
                  MessageBox.Show(strErrMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}   
                // The form closes only when saving succeeded. On failure SaveProxyInfo has already
                // shown the error, and the dialog stays open for correction.
                if (SaveProxyInfo())
                {
                    // These lines leave out the user name and password.
                    strLogMsg = "Saving the following Proxy information: ";
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
                    strLogMsg = ("Proxy Server Needed: " + (chkProxy.Checked ? "Y" : "N"));
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
                    strLogMsg = ("Proxy Server Name: " + txtProxyServerName.Text.Trim());
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
                    strLogMsg = ("Proxy Port Number: " + txtProxyServerPort.Text.Trim());
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
                    strLogMsg = ("Proxy Authentication Required: " + (chkAuthentication.Checked ? "Y" : "N") + "\n");
                    if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);                    
                    Close();
                }
		}

		/// <summary>
		/// The designer puts placeholder text in the text boxes, and it is replaced here by the
		/// stored values.
		/// </summary>
		private void FormOptions_Load(object sender, System.EventArgs e)
		{
			strPrefix = "FormOptions.FormOptions_Load --> ";
			this.Text = Config_VMI.AppName + " - Options";

			chkProxy.Checked = Config_VMI.ProxyNeeded.Equals("Y");
			chkAuthentication.Checked = Config_VMI.ProxyAuthenticationRequired.Equals("Y");
			chkRedirect.Checked = Config_VMI.ProxyAllowRedirect.Equals("Y");
			txtProxyServerName.Text = Config_VMI.ProxyServerName;
			txtProxyServerPort.Text = Config_VMI.ProxyServerPort;
			txtProxyUserName.Text = Config_VMI.ProxyUserName;
			txtProxyPassword.Text = Config_VMI.ProxyPassword;
			// Set explicitly because setting Checked raises CheckedChanged only when the value
			// changes. A stored "N" matches the designer default, so no event would fire to update
			// the groups.
			grpProxy.Enabled = chkProxy.Checked;
			grpAuthentication.Enabled = chkAuthentication.Checked;

			strLogMsg = "FormOptions_Load values:";
			// Load values are logged at level 'D', while OK and Test log at 'I' and errors at 'E'.
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + strLogMsg);
			strLogMsg = ("Proxy Server Needed: " + Config_VMI.ProxyNeeded);
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + strLogMsg);
			strLogMsg = ("Proxy Server Name: " + Config_VMI.ProxyServerName);
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + strLogMsg);
			strLogMsg = ("Proxy Allow Redirect: " + Config_VMI.ProxyAllowRedirect + "\n");
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + strLogMsg); 
			strLogMsg = ("Proxy Authentication Required: " + Config_VMI.ProxyAuthenticationRequired + "\n");
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('D', strPrefix + strLogMsg);
		}


		/// <summary>
		/// Disabling grpProxy also disables the nested authentication group, whatever
		/// chkAuthentication says.
		/// </summary>
		private void chkProxy_CheckedChanged(object sender, System.EventArgs e)
		{
			grpProxy.Enabled = chkProxy.Checked;
		}

		/// <summary>
		/// Nothing is written to Config_VMI, so closing here discards all edits.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Copies every control into Config_VMI before asking it to persist. If SaveProxyValues
		/// returns nonzero, the in-memory values stay changed even though the save failed, and a
		/// later Reset shows them. Returns false after showing and logging the error text it got
		/// back.
		/// </summary>
		private bool SaveProxyInfo()
		{
			strPrefix = "FormOptions.SaveProxyInfo --> ";
			string err = string.Empty;
			bool blnRet = true;
			Config_VMI.ProxyNeeded = (chkProxy.Checked ? "Y" : "N");
			Config_VMI.ProxyServerName = txtProxyServerName.Text.Trim();
			Config_VMI.ProxyServerPort = txtProxyServerPort.Text.Trim();
			Config_VMI.ProxyAllowRedirect = (chkRedirect.Checked ? "Y" : "N");
			Config_VMI.ProxyAuthenticationRequired = (chkAuthentication.Checked ? "Y" : "N");
			Config_VMI.ProxyUserName = txtProxyUserName.Text.Trim();
			// The password is trimmed too, so leading or trailing spaces are not stored.
			Config_VMI.ProxyPassword = txtProxyPassword.Text.Trim();
			if (Config_VMI.SaveProxyValues(out err) != 0)
			{
                MessageBox.Show(err, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				blnRet = false;
				if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + err);
			}
			return blnRet;
		}

		private void chkAuthentication_CheckedChanged(object sender, System.EventArgs e){grpAuthentication.Enabled = chkAuthentication.Checked;}

		/// <summary>
		/// Logs the settings under test before validating, so even a rejected attempt is recorded.
		/// </summary>
		private void btnTest_Click(object sender, System.EventArgs e)
		{
			string strErrMsg = string.Empty;
			bool blnError = false;
			strPrefix = "FormOptions.btnTest_Click --> ";

			strLogMsg = "Testing internet connectivity with the following Proxy information: ";
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
			strLogMsg = ("Proxy Server Needed: " + (chkProxy.Checked ? "Y" : "N"));
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
			strLogMsg = ("Proxy Server Name: " + txtProxyServerName.Text.Trim());
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
			strLogMsg = ("Proxy Server Port: " + txtProxyServerPort.Text.Trim());
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
			strLogMsg = ("Proxy Allow Redirect: " + (chkRedirect.Checked ? "Y" : "N") + "\n");
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
			strLogMsg = ("Proxy Authentication Required: " + (chkAuthentication.Checked ? "Y" : "N") + "\n");
			if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
			if (chkProxy.Checked)
			{
				if (txtProxyServerName.Text.Trim().Equals(""))
				{
					strErrMsg += "Server Name is empty.  Must provide Server Name.\n";
					txtProxyServerName.Focus();
					// SelectAll after Focus highlights the bad entry so typing replaces it. Focus
					// ends on the last failing field, as in OK.
					txtProxyServerName.SelectAll();
					blnError = true;
				}
				if (txtProxyServerPort.Text.Trim().Equals(""))
				{
					strErrMsg += "Port Number is empty.  Must provide Port Number.\n";
					txtProxyServerPort.Focus();
					txtProxyServerPort.SelectAll();
					blnError = true;
				}
				if (!IsNumeric(txtProxyServerPort.Text.Trim()))
				{
					strErrMsg += "Port Number is not numeric.  Must provide numeric Port Number.\n";
					txtProxyServerPort.Focus();
					txtProxyServerPort.SelectAll();
					blnError = true;
				}
				if (chkAuthentication.Checked)
				{
					if (txtProxyUserName.Text.Trim().Equals(""))
					{
						strErrMsg += "User Name is empty.  Must provide User Name.\n";
						txtProxyUserName.Focus();
						txtProxyUserName.SelectAll();
						blnError = true;
					}
					if (txtProxyPassword.Text.Trim().Equals(""))
					{
						strErrMsg += "Password is empty.  Must provide Password.\n";
						txtProxyPassword.Focus();
						txtProxyPassword.SelectAll();
						blnError = true;
					}
				}
			}
			if (blnError)
			{
				MessageBox.Show(strErrMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Tests the values in the controls, not the saved Config_VMI ones, and calling this
			// overwrites strPrefix with its own prefix.
			if (InternetConnAvailable()) 
			{
				MessageBox.Show("Internet connectivity established.", "Proxy Connection Test", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				strLogMsg = ("Internet Connectivity Established\n");
				if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
			} 
			else 
			{
				MessageBox.Show("Internet connectivity not available.", "Proxy Connection Test", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				strLogMsg = ("Internet Connectivity Not Available\n");
				if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('I', strPrefix + strLogMsg);
			}
		}

		/// <summary>
		/// Restores the last values held in Config_VMI, which after a failed save are the unsaved
		/// edits. It repeats the Load assignments, and the Enabled lines are needed for the same
		/// reason.
		/// </summary>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			chkProxy.Checked = Config_VMI.ProxyNeeded.Equals("Y");
			chkAuthentication.Checked = Config_VMI.ProxyAuthenticationRequired.Equals("Y");
			chkRedirect.Checked = Config_VMI.ProxyAllowRedirect.Equals("Y");
			txtProxyServerName.Text = Config_VMI.ProxyServerName;
			txtProxyServerPort.Text = Config_VMI.ProxyServerPort;
			txtProxyUserName.Text = Config_VMI.ProxyUserName;
			txtProxyPassword.Text = Config_VMI.ProxyPassword;
			grpProxy.Enabled = chkProxy.Checked;
			grpAuthentication.Enabled = chkAuthentication.Checked;
		}

		/// <summary>
		/// Returns true only for a 200 OK response, so other statuses, such as 204 or an unfollowed
		/// redirect, count as failure and are logged. Exceptions, including 4xx and 5xx responses
		/// raised as WebException, are logged and yield false.
		/// </summary>
		private bool InternetConnAvailable()
		{
			strPrefix = "FormOptions.InternetConnAvailable --> ";

			string strProxyServerName = string.Empty;
			string strProxyServerPort = string.Empty;
			int intProxyServerPort = 0;
			string strProxyUserName = string.Empty;
			string strProxyPassword = string.Empty;
                    
			    try
                {
                    bool blnRetVal = false;
                    // The request is built before the proxy branch, so a malformed DnsCheck
                    // address also lands in the catch blocks.
                    HttpWebRequest checkURL = (HttpWebRequest)WebRequest.Create(Config_VMI.DnsCheck);

                    if (chkProxy.Checked)
                    {
                        strProxyServerName = txtProxyServerName.Text.Trim();
                        strProxyServerPort = txtProxyServerPort.Text.Trim();
                        // Only digits were checked, so a value such as "99999" reaches here. Any
                        // exception from parsing or building the proxy is handled below and gives
                        // false.
                        intProxyServerPort = Int32.Parse(strProxyServerPort);
                        
                        checkURL.Proxy = new WebProxy(strProxyServerName, intProxyServerPort);
                        if (chkAuthentication.Checked)
                        {
                            strProxyUserName = txtProxyUserName.Text.Trim();
                            strProxyPassword = txtProxyPassword.Text.Trim();
                            // The same credential goes to both the proxy and the target request.
                            checkURL.Proxy.Credentials = new NetworkCredential(strProxyUserName, strProxyPassword);
                            checkURL.Credentials = new NetworkCredential(strProxyUserName, strProxyPassword);
                     
                        }
                        else
                        {
                            // Without explicit authentication, the logged-on user's default
                            // credentials are offered to both.
                            checkURL.Proxy.Credentials = CredentialCache.DefaultCredentials;
                            checkURL.Credentials = CredentialCache.DefaultCredentials;
                        }
                        // Redirect control applies only on the proxy path. The no-proxy path keeps
                        // the request's default redirect behaviour.
                        if (!chkRedirect.Checked)
                        {
                            checkURL.AllowAutoRedirect = false;
                        }
                     
                    }
                    else
                    {
                        // No Proxy is assigned here, so the request uses the default system proxy.
                        checkURL.Credentials = CredentialCache.DefaultCredentials;
                    }
                    HttpWebResponse myResponse = (HttpWebResponse)checkURL.GetResponse();
                    if (HttpStatusCode.OK == myResponse.StatusCode)
                    {
                        myResponse.Close();
                        blnRetVal = true;

                    }
                    else
                    {
                        if (InventoryScan_Common.Config_VMI.LogFile != null)
                            InventoryScan_Common.Config_VMI.LogFile.Write('E', strPrefix + "Response Code: " + myResponse.StatusCode + " : " + myResponse.StatusDescription);
                        myResponse.Close();
                    }
                    return blnRetVal;
                }
             
                catch (WebException e)
                {
                    if (InventoryScan_Common.Config_VMI.LogFile != null)
                        InventoryScan_Common.Config_VMI.LogFile.Write('E', strPrefix + e.Message);
                    return false;
                }
                catch (Exception e)
                {
                    if (InventoryScan_Common.Config_VMI.LogFile != null)
                        InventoryScan_Common.Config_VMI.LogFile.Write('E', strPrefix + e.Message);
                    return false;
                }
		}

		/// <summary>
		/// Returns true for an empty string because the loop never runs. Char.IsNumber also accepts
		/// Unicode numeric characters beyond 0–9, which later Int32.Parse calls may reject.
		/// </summary>
		private bool IsNumeric(string strInString)
		{
			strPrefix = "FormOptions.IsNumeric --> ";

			bool blnRetVal = true;
			try
			{
				for (int intIdx = 0; intIdx < strInString.Length; intIdx++)
				{
					if (Char.IsNumber(strInString, intIdx))
					{
						blnRetVal = true;
					}
					else
					{
						blnRetVal = false;
						break;
					}
				}
				return blnRetVal;
			}
			catch (Exception e)
			{
				if (Config_VMI.LogFile != null) Config_VMI.LogFile.Write('E', strPrefix + e.Message);
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Selecting all text on entry makes typing replace the current value.
		/// </summary>
		private void txtProxyServerName_Enter(object sender, System.EventArgs e){txtProxyServerName.SelectAll();}
		private void txtProxyServerPort_Enter(object sender, System.EventArgs e){txtProxyServerPort.SelectAll();}
		private void txtProxyUserName_Enter(object sender, System.EventArgs e){txtProxyUserName.SelectAll();}
		private void txtProxyPassword_Enter(object sender, System.EventArgs e){txtProxyPassword.SelectAll();}

    }
}
