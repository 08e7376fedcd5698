/*
 * Launcher form for an installer: Install starts gis_setup.exe and the guide button opens a web
 * address, both through Process.Start. After either start succeeds, Cancel is hidden and Close is
 * shown in its place, which the Load handler prepares by moving Close onto Cancel's position. A
 * Win32Exception from the start becomes a message box chosen by its native error code. Each button
 * swaps between a "1" image and a "2" highlight image from the shared image list; focus sets the
 * highlight outright, while hover changes it only when the button is unfocused.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;


namespace GISInstall
{
    public partial class frmInstall : Form
    {
        public frmInstall()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
            try
            {
                // Only Win32Exception is caught here; any other exception type leaves this
                // handler.
                Process.Start("gis_setup.exe");
                // The swap runs only after Process.Start returns, so a failed start leaves Cancel
                // visible.
                btnCancel.Visible = false;
                btnClose.Visible = true;
            }
            catch (Win32Exception runErr)
            {
                // File-not-found and access-denied have their own messages; any other code
                // shows the general one.
                if (runErr.NativeErrorCode == ERROR_FILE_NOT_FOUND)
                {
                    MessageBox.Show("Could not find gis_setup.exe.  Contact system support.");
                }
                else
                {
                    if (runErr.NativeErrorCode == ERROR_ACCESS_DENIED)
                    {
                        MessageBox.Show("Could not access gis_setup.exe.  Contact system support.");
                    }
                    else
                    {
                        MessageBox.Show("Could not run gis_setup.exe.  Contact system support.");
                    }
                }
            }
        }

        /// <summary>
        /// Compared against Win32Exception.NativeErrorCode; 2 and 5 are the Windows codes for file
        /// not found and access denied.
        /// </summary>
        private const int ERROR_FILE_NOT_FOUND = 2;
        private const int ERROR_ACCESS_DENIED = 5;

        private void frmInstall_Load(object sender, EventArgs e)
        {
            // The designer places Close at (17, 200) and Cancel at (17, 225); copying Top and Left
            // shows Close in Cancel's exact spot instead of 25 pixels higher.
            btnClose.Top = btnCancel.Top;
            btnClose.Left = btnCancel.Left;
            btnClose.Visible = false;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Same exit as Cancel; Close is only visible once a launch has succeeded.
            Application.Exit();
        }

        private void btnUserGuide_Click(object sender, EventArgs e)
        {
            try
            {
                // Follows the same swap and error-code mapping as the install button, with
                // messages naming the guide instead.
                Process.Start("https://inventory.example");
                btnCancel.Visible = false;
                btnClose.Visible = true;
            }
            catch (Win32Exception runErr)
            {
                if (runErr.NativeErrorCode == ERROR_FILE_NOT_FOUND)
                {
                    MessageBox.Show("Could not find User Guide.  Contact system support.");
                }
                else
                {
                    if (runErr.NativeErrorCode == ERROR_ACCESS_DENIED)
                    {
                        MessageBox.Show("Could not access User Guide.  Contact system support.");
                    }
                    else
                    {
                        MessageBox.Show("Could not open User Guide.  Contact system support.");
                    }
                }
            }
        }

        private void btnInstall_MouseEnter(object sender, EventArgs e)
        {
            // Skipped while focused so hover does not undo the focus highlight; a tabbed-to
            // Install button keeps "install2" when the mouse leaves.
            if (!btnInstall.Focused)
                btnInstall.ImageKey = "install2";
        }

        private void btnInstall_MouseLeave(object sender, EventArgs e)
        {
            if (!btnInstall.Focused)
                btnInstall.ImageKey = "install1";
        }

        private void btnInstall_Enter(object sender, EventArgs e)
        {
            // The check only avoids reassigning the same key; the result is "install2" either way.
            if (!btnInstall.ImageKey.Equals("install2"))
                btnInstall.ImageKey = "install2";
        }

        private void btnInstall_Leave(object sender, EventArgs e)
        {
            // Unconditional: once focus leaves, the normal image returns even if the pointer is
            // still over the button, until the next MouseEnter.
            btnInstall.ImageKey = "install1";
        }

        private void btnUserGuide_Enter(object sender, EventArgs e)
        {
            if (!btnUserGuide.ImageKey.Equals("guides2"))
                btnUserGuide.ImageKey = "guides2";
        }

        private void btnUserGuide_Leave(object sender, EventArgs e)
        {
            btnUserGuide.ImageKey = "guides1";
        }

        private void btnUserGuide_MouseEnter(object sender, EventArgs e)
        {
            if (!btnUserGuide.Focused)
                btnUserGuide.ImageKey = "guides2";
        }

        private void btnUserGuide_MouseLeave(object sender, EventArgs e)
        {
            if (!btnUserGuide.Focused)
                btnUserGuide.ImageKey = "guides1";
        }

        /// <summary>
        /// Close, Cancel and User Guide repeat the Install pattern of Enter, Leave, MouseEnter and
        /// MouseLeave with their own key pairs.
        /// </summary>
        private void btnClose_Enter(object sender, EventArgs e)
        {
            if (!btnClose.ImageKey.Equals("close2"))
                btnClose.ImageKey = "close2";
        }

        private void btnClose_Leave(object sender, EventArgs e)
        {
            btnClose.ImageKey = "close1";
        }

        private void btnClose_MouseEnter(object sender, EventArgs e)
        {
            if (!btnClose.Focused)
                btnClose.ImageKey = "close2";
        }

        private void btnClose_MouseLeave(object sender, EventArgs e)
        {
            if (!btnClose.Focused)
                btnClose.ImageKey = "close1";
        }

        private void btnCancel_Enter(object sender, EventArgs e)
        {
            if (!btnCancel.ImageKey.Equals("cancel2"))
                btnCancel.ImageKey = "cancel2";
        }

        private void btnCancel_Leave(object sender, EventArgs e)
        {
            btnCancel.ImageKey = "cancel1";
        }

        private void btnCancel_MouseEnter(object sender, EventArgs e)
        {
            if (!btnCancel.Focused)
                btnCancel.ImageKey = "cancel2";
        }

        private void btnCancel_MouseLeave(object sender, EventArgs e)
        {
            if (!btnCancel.Focused)
                btnCancel.ImageKey = "cancel1";
        }
   }
}
