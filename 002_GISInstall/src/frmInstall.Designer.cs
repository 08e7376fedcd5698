namespace GISInstall
{
    partial class frmInstall
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInstall));
            this.picEZCrib = new System.Windows.Forms.PictureBox();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.btnInstall = new System.Windows.Forms.Button();
            this.imlInstall = new System.Windows.Forms.ImageList(this.components);
            this.btnUserGuide = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.picGISText = new System.Windows.Forms.PictureBox();
            this.picDivider = new System.Windows.Forms.PictureBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.picDivider2 = new System.Windows.Forms.PictureBox();
            this.lblContactUs = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblInstall = new System.Windows.Forms.Label();
            this.lblUserGuide = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picEZCrib)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGISText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDivider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDivider2)).BeginInit();
            this.SuspendLayout();
            // 
            // picEZCrib
            // 
            this.picEZCrib.Image = ((System.Drawing.Image)(resources.GetObject("picEZCrib.Image")));
            this.picEZCrib.InitialImage = ((System.Drawing.Image)(resources.GetObject("picEZCrib.InitialImage")));
            this.picEZCrib.Location = new System.Drawing.Point(355, 84);
            this.picEZCrib.Name = "picEZCrib";
            this.picEZCrib.Size = new System.Drawing.Size(182, 193);
            this.picEZCrib.TabIndex = 0;
            this.picEZCrib.TabStop = false;
            // 
            // picLogo
            // 
            this.picLogo.Image = ((System.Drawing.Image)(resources.GetObject("picLogo.Image")));
            this.picLogo.Location = new System.Drawing.Point(17, 12);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(169, 44);
            this.picLogo.TabIndex = 1;
            this.picLogo.TabStop = false;
            // 
            // btnInstall
            // 
            this.btnInstall.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnInstall.FlatAppearance.BorderColor = System.Drawing.SystemColors.Window;
            this.btnInstall.FlatAppearance.BorderSize = 0;
            this.btnInstall.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Window;
            this.btnInstall.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Window;
            this.btnInstall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInstall.ForeColor = System.Drawing.SystemColors.Window;
            this.btnInstall.ImageKey = "install1";
            this.btnInstall.ImageList = this.imlInstall;
            this.btnInstall.Location = new System.Drawing.Point(17, 84);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(142, 52);
            this.btnInstall.TabIndex = 0;
            this.btnInstall.UseMnemonic = false;
            this.btnInstall.UseVisualStyleBackColor = false;
            this.btnInstall.MouseLeave += new System.EventHandler(this.btnInstall_MouseLeave);
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            this.btnInstall.Leave += new System.EventHandler(this.btnInstall_Leave);
            this.btnInstall.Enter += new System.EventHandler(this.btnInstall_Enter);
            this.btnInstall.MouseEnter += new System.EventHandler(this.btnInstall_MouseEnter);
            // 
            // imlInstall
            // 
            this.imlInstall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlInstall.ImageStream")));
            this.imlInstall.TransparentColor = System.Drawing.Color.Transparent;
            this.imlInstall.Images.SetKeyName(0, "install1");
            this.imlInstall.Images.SetKeyName(1, "install2");
            this.imlInstall.Images.SetKeyName(2, "guide1");
            this.imlInstall.Images.SetKeyName(3, "guide2");
            this.imlInstall.Images.SetKeyName(4, "guides1");
            this.imlInstall.Images.SetKeyName(5, "guides2");
            this.imlInstall.Images.SetKeyName(6, "cancel1");
            this.imlInstall.Images.SetKeyName(7, "cancel2");
            this.imlInstall.Images.SetKeyName(8, "close1");
            this.imlInstall.Images.SetKeyName(9, "close2");
            // 
            // btnUserGuide
            // 
            this.btnUserGuide.FlatAppearance.BorderColor = System.Drawing.SystemColors.Window;
            this.btnUserGuide.FlatAppearance.BorderSize = 0;
            this.btnUserGuide.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Window;
            this.btnUserGuide.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Window;
            this.btnUserGuide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUserGuide.ForeColor = System.Drawing.SystemColors.Window;
            this.btnUserGuide.ImageKey = "guides1";
            this.btnUserGuide.ImageList = this.imlInstall;
            this.btnUserGuide.Location = new System.Drawing.Point(17, 142);
            this.btnUserGuide.Name = "btnUserGuide";
            this.btnUserGuide.Size = new System.Drawing.Size(142, 52);
            this.btnUserGuide.TabIndex = 1;
            this.btnUserGuide.UseVisualStyleBackColor = true;
            this.btnUserGuide.MouseLeave += new System.EventHandler(this.btnUserGuide_MouseLeave);
            this.btnUserGuide.Click += new System.EventHandler(this.btnUserGuide_Click);
            this.btnUserGuide.Leave += new System.EventHandler(this.btnUserGuide_Leave);
            this.btnUserGuide.Enter += new System.EventHandler(this.btnUserGuide_Enter);
            this.btnUserGuide.MouseEnter += new System.EventHandler(this.btnUserGuide_MouseEnter);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.SystemColors.Window;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Window;
            this.btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Window;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.SystemColors.Window;
            this.btnCancel.ImageKey = "cancel1";
            this.btnCancel.ImageList = this.imlInstall;
            this.btnCancel.Location = new System.Drawing.Point(17, 225);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(142, 52);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.MouseLeave += new System.EventHandler(this.btnCancel_MouseLeave);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.btnCancel.Leave += new System.EventHandler(this.btnCancel_Leave);
            this.btnCancel.Enter += new System.EventHandler(this.btnCancel_Enter);
            this.btnCancel.MouseEnter += new System.EventHandler(this.btnCancel_MouseEnter);
            // 
            // picGISText
            // 
            this.picGISText.Image = ((System.Drawing.Image)(resources.GetObject("picGISText.Image")));
            this.picGISText.Location = new System.Drawing.Point(293, 26);
            this.picGISText.Name = "picGISText";
            this.picGISText.Size = new System.Drawing.Size(224, 23);
            this.picGISText.TabIndex = 11;
            this.picGISText.TabStop = false;
            // 
            // picDivider
            // 
            this.picDivider.Image = ((System.Drawing.Image)(resources.GetObject("picDivider.Image")));
            this.picDivider.Location = new System.Drawing.Point(17, 55);
            this.picDivider.Name = "picDivider";
            this.picDivider.Padding = new System.Windows.Forms.Padding(2);
            this.picDivider.Size = new System.Drawing.Size(505, 23);
            this.picDivider.TabIndex = 12;
            this.picDivider.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.FlatAppearance.BorderColor = System.Drawing.SystemColors.Window;
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Window;
            this.btnClose.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Window;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.ForeColor = System.Drawing.SystemColors.Window;
            this.btnClose.ImageKey = "close1";
            this.btnClose.ImageList = this.imlInstall;
            this.btnClose.Location = new System.Drawing.Point(17, 200);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(142, 52);
            this.btnClose.TabIndex = 6;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Visible = false;
            this.btnClose.MouseLeave += new System.EventHandler(this.btnClose_MouseLeave);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.btnClose.Leave += new System.EventHandler(this.btnClose_Leave);
            this.btnClose.Enter += new System.EventHandler(this.btnClose_Enter);
            this.btnClose.MouseEnter += new System.EventHandler(this.btnClose_MouseEnter);
            // 
            // picDivider2
            // 
            this.picDivider2.Image = ((System.Drawing.Image)(resources.GetObject("picDivider2.Image")));
            this.picDivider2.Location = new System.Drawing.Point(17, 283);
            this.picDivider2.Name = "picDivider2";
            this.picDivider2.Padding = new System.Windows.Forms.Padding(2);
            this.picDivider2.Size = new System.Drawing.Size(505, 23);
            this.picDivider2.TabIndex = 13;
            this.picDivider2.TabStop = false;
            // 
            // lblContactUs
            // 
            this.lblContactUs.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblContactUs.Location = new System.Drawing.Point(116, 309);
            this.lblContactUs.Name = "lblContactUs";
            this.lblContactUs.Size = new System.Drawing.Size(321, 33);
            this.lblContactUs.TabIndex = 14;
            this.lblContactUs.Text = "For order or technical support, contact customer care at 1-800-555-0100 or email  support@inventory.example";
            this.lblContactUs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblCopyright
            // 
            this.lblCopyright.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCopyright.Location = new System.Drawing.Point(116, 349);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(321, 17);
            this.lblCopyright.TabIndex = 15;
            this.lblCopyright.Text = "© 2006 - 2011 W.W. Quavarix, Inc.  All Rights Reserved";
            this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblInstall
            // 
            this.lblInstall.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInstall.Location = new System.Drawing.Point(174, 95);
            this.lblInstall.Name = "lblInstall";
            this.lblInstall.Size = new System.Drawing.Size(175, 33);
            this.lblInstall.TabIndex = 16;
            this.lblInstall.Text = "Install the Quavarix Inventory Scan - Software";
            this.lblInstall.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUserGuide
            // 
            this.lblUserGuide.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUserGuide.Location = new System.Drawing.Point(174, 142);
            this.lblUserGuide.Name = "lblUserGuide";
            this.lblUserGuide.Size = new System.Drawing.Size(175, 71);
            this.lblUserGuide.TabIndex = 17;
            this.lblUserGuide.Text = "View the User Manuals, Product Specifications, Troubleshooting and Installation Guides.";
            this.lblUserGuide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmInstall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(538, 370);
            this.Controls.Add(this.lblUserGuide);
            this.Controls.Add(this.lblInstall);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblContactUs);
            this.Controls.Add(this.picDivider2);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.picDivider);
            this.Controls.Add(this.picGISText);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnUserGuide);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.picEZCrib);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmInstall";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quavarix Inventory Scan - Installation";
            this.Load += new System.EventHandler(this.frmInstall_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picEZCrib)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGISText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDivider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDivider2)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox picEZCrib;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.Button btnUserGuide;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PictureBox picGISText;
        private System.Windows.Forms.PictureBox picDivider;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.PictureBox picDivider2;
        private System.Windows.Forms.Label lblContactUs;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Label lblInstall;
        private System.Windows.Forms.Label lblUserGuide;
        private System.Windows.Forms.ImageList imlInstall;
    }
}
