/*
 * Drives the install window's private handlers through reflection while the form is shown. Install
 * looks for gis_setup.exe in the current directory, so those tests switch to a new temporary
 * directory, and Dispose restores the saved one. A finished action hides Cancel and shows Close in
 * the same place.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GISInstall;
using Xunit;

namespace Tests
{
    public class GISInstallTests : IDisposable
    {
        readonly string _savedDir = Environment.CurrentDirectory;
        /// <summary>
        /// A new form is created and shown for each test, so every test starts with Install focused
        /// and Close hidden.
        /// </summary>
        readonly frmInstall _form = new frmInstall();

        public GISInstallTests()
        {
            _form.Show();
        }

        public void Dispose()
        {
            _form.Dispose();
            Environment.CurrentDirectory = _savedDir;
        }

        Button Button(string name)
        {
            return Support.Get<Button>(_form, name);
        }

        static void WaitForFile(string path)
        {
            // Polls up to 200 times at 50 ms, about ten seconds, because the started process
            // writes its file after the handler has returned. On a time-out it returns quietly and
            // the following assertion fails.
            for (int i = 0; i < 200 && !File.Exists(path); i++)
                Thread.Sleep(50);
        }

        [Fact]
        public void Window_opens_with_ten_images_and_close_hidden_in_cancel_place()
        {
            Assert.Equal(10, Support.Get<ImageList>(_form, "imlInstall").Images.Count);
            Assert.NotNull(Support.Get<PictureBox>(_form, "picLogo").Image);
            Assert.False(Button("btnClose").Visible);
            Assert.True(Button("btnCancel").Visible);
            // Close sits exactly where Cancel is, so swapping their visibility leaves one button
            // in one place.
            Assert.Equal(Button("btnCancel").Location, Button("btnClose").Location);
        }

        [Fact]
        public void Install_runs_the_setup_program_then_offers_close()
        {
            Environment.CurrentDirectory = Support.NewTempDir();
            // Without the program in the current directory, a message box is shown and closed by
            // CloseMessageBoxes, and Cancel stays visible.
            Assert.Equal("Could not find gis_setup.exe.  Contact system support.\n",
                Support.CloseMessageBoxes(() => Support.Raise(_form, "btnInstall_Click")));
            Assert.True(Button("btnCancel").Visible);

            // The gis_setup.exe built beside the test assembly is copied into the current
            // directory; the handler starts it, and it appends a line to gis_setup.log there.
            File.Copy(Path.Combine(Support.AppDir, "gis_setup.exe"), "gis_setup.exe");
            Support.Raise(_form, "btnInstall_Click");
            Assert.True(Button("btnClose").Visible);
            Assert.False(Button("btnCancel").Visible);
            WaitForFile("gis_setup.log");
            Assert.Contains("gis_setup ran", File.ReadAllText("gis_setup.log"));
        }

        [Fact]
        public void User_guide_opens_its_address_then_offers_close()
        {
            // Mono runs the address as a relative path: this script stands in for the browser.
            Environment.CurrentDirectory = Support.NewTempDir();
            // The "https:" folder and the executable file let the address resolve as a relative
            // path. The chmod call marks the file executable so it can run and write guide.log.
            Directory.CreateDirectory("https:");
            File.WriteAllText("https:/inventory.example", "#!/bin/sh\necho \"$0\" > guide.log\n");
            Process.Start("chmod", "+x https:/inventory.example").WaitForExit();

            Support.Raise(_form, "btnUserGuide_Click");
            Assert.True(Button("btnClose").Visible);
            Assert.False(Button("btnCancel").Visible);
            WaitForFile("guide.log");
        }

        [Fact]
        public void Buttons_show_their_second_image_while_hovered_or_focused()
        {
            // Install holds the focus: the others answer the mouse.
            foreach (string[] b in new[] { new[] { "btnUserGuide", "guides" }, new[] { "btnCancel", "cancel" }, new[] { "btnClose", "close" } })
            {
                Button button = Button(b[0]);
                Support.Raise(_form, b[0] + "_MouseEnter");
                // Each button shows key "<name>2" while hovered or focused and "<name>1"
                // otherwise, for example guides2 and guides1.
                Assert.Equal(b[1] + "2", button.ImageKey);
                Support.Raise(_form, b[0] + "_MouseLeave");
                Assert.Equal(b[1] + "1", button.ImageKey);
                Support.Raise(_form, b[0] + "_Enter");
                Assert.Equal(b[1] + "2", button.ImageKey);
                Support.Raise(_form, b[0] + "_Leave");
                Assert.Equal(b[1] + "1", button.ImageKey);
            }

            // While focused, leaving with the mouse keeps the highlight.
            Button install = Button("btnInstall");
            Assert.True(install.Focused);
            Support.Raise(_form, "btnInstall_Enter");
            Support.Raise(_form, "btnInstall_MouseLeave");
            // After the focus has entered, MouseLeave keeps install2 rather than going back to
            // install1.
            Assert.Equal("install2", install.ImageKey);
        }
    }
}
