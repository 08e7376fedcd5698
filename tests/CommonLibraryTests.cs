/*
 * Tests the shared library on files in a new temporary base path for each test: the reorder list
 * kept by ReorderItems, and the settings file that Config_VMI reads and rewrites. The settings
 * files beside the assembly are shared by every test, so Dispose deletes them after each one.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using InventoryScan_Common;
using Xunit;

namespace Tests
{
    public class CommonLibraryTests : IDisposable
    {
        readonly string _basePath = Support.NewTempDir();
        string _err;

        public CommonLibraryTests()
        {
            // Each test starts from Config_VMI's defaults for its own base path; the result code
            // is not checked.
            Config_VMI.Initialize(_basePath, out _err);
        }

        public void Dispose()
        {
            Support.RemoveAppDirFiles();
        }

        static string ConfigFile
        {
            get { return Path.Combine(Support.AppDir, "invscanconfig.xml"); }
        }

        [Fact]
        public void Reorder_list_adds_changes_and_flags_duplicates_sorted_by_item()
        {
            ReorderItems reorder = new ReorderItems();
            bool dup;
            Assert.False(reorder.UploadFileExists());
            Assert.Null(reorder.GetAll(out _err));

            Assert.Equal(0, reorder.AddOrChngItem(new ReorderItemsDtl(300, 1), false, out _err, out dup));
            Assert.Equal(0, reorder.AddOrChngItem(new ReorderItemsDtl(100, 2), false, out _err, out dup));
            // Adding an item that already exists without the change flag sets dup and keeps the
            // first quantity: the list below still shows 100 with quantity 2.
            Assert.Equal(0, reorder.AddOrChngItem(new ReorderItemsDtl(100, 9), false, out _err, out dup));
            Assert.True(dup);
            // With the change flag, the existing 300 is overwritten with 0 and no duplicate is
            // flagged; 200 is new and is added the same way.
            Assert.Equal(0, reorder.AddOrChngItem(new ReorderItemsDtl(300, 0), true, out _err, out dup));
            Assert.False(dup);
            Assert.Equal(0, reorder.AddOrChngItem(new ReorderItemsDtl(200, 4), true, out _err, out dup));

            ArrayList all = reorder.GetAll(out _err);
            // GetAll returns the items sorted by item number, whatever order they were added in,
            // and at this point it still includes the zero quantity.
            Assert.Equal(new[] { "ItemNo:100Qty:2", "ItemNo:200Qty:4", "ItemNo:300Qty:0" }, all.ToArray().Select(o => o.ToString()));
            Assert.True(reorder.UploadFileExists());
            // Counting drops the zero quantity from the file.
            Assert.Equal(2, reorder.GetNumOfItems());
            Assert.Equal(2, reorder.GetAll(out _err).Count);

            // Both checks fail and their messages are joined, each ending in two spaces; return
            // code 1 marks the rejected item.
            Assert.Equal(1, reorder.AddOrChngItem(new ReorderItemsDtl(0, -1), false, out _err, out dup));
            Assert.Equal("Item Number required.  Quantity must be 0 or greater.  ", _err);
        }

        [Fact]
        public void Config_file_overlays_the_defaults_and_is_rewritten_by_the_setters()
        {
            Support.WriteConfigFile(_basePath, "dortalia");
            // UploadParam follows the business unit: "dortalia" gives UploadParam2 here, while
            // "quavarix" below gives UploadParam1.
            Assert.Equal(0, Config_VMI.Retrieve(out _err));
            Assert.Equal("scans", Config_VMI.DataDirName);
            Assert.Equal(2, Config_VMI.NumOfBckupFiles);
            Assert.Equal("org:test,adaptor:agi1", Config_VMI.UploadParam);
            // The reorder path joins BasePath, the EzCribDataDir value and the EzCribReorderFileNm
            // value with backslashes.
            Assert.Equal(_basePath + "\\scans\\QUALENIAReordItems.txt", Config_VMI.ReorderFullFileName);

            // The setters write the file, so the second Retrieve reads the new values back; the
            // business unit comes back upper-cased.
            Assert.Equal(0, Config_VMI.SetUploadURL(out _err, "https://upload.example/scan.aspx"));
            Assert.Equal(0, Config_VMI.SetBusinessUnit(out _err, "quavarix"));
            Assert.Equal("org:test,deviceid:quavarix", Config_VMI.UploadParam);
            Assert.Equal(0, Config_VMI.Retrieve(out _err));
            Assert.Equal("https://upload.example/scan.aspx", Config_VMI.UploadURL);
            Assert.Equal("QUAVARIX", Config_VMI.BusinessUnit);

            ReorderItems reorder = new ReorderItems();
            bool dup;
            // Persisting returns 1 while there is no reorder file. After one item is added, it
            // writes the upload format into the DataDirPersisted folder, here "kept".
            Assert.Equal(1, reorder.PersistReorderFile(out _err));
            Assert.Equal(0, reorder.AddOrChngItem(new ReorderItemsDtl(100, 2), false, out _err, out dup));
            Assert.True(0 == reorder.PersistReorderFile(out _err), _err);
            Assert.Equal(new[] { "O7100@2" }, File.ReadAllLines(Path.Combine(_basePath, "kept", "QUALENIAReordItems.txt")));
        }

        [Fact]
        public void Config_file_errors_are_reported()
        {
            Support.WriteConfigFile(_basePath, "quavarix");
            // Neither setter accepts these values; each one returns 1 and gives its own message.
            Assert.Equal(1, Config_VMI.SetUploadURL(out _err, "ftp://upload.example"));
            Assert.Equal("Upload URL must contain HTTP or HTTPS", _err);
            Assert.Equal(1, Config_VMI.SetBusinessUnit(out _err, " "));
            Assert.Equal("Missing Business Unit", _err);

            // Removing one required element makes Retrieve fail with that element's message
            // instead of keeping the previous value.
            File.WriteAllText(ConfigFile, File.ReadAllText(ConfigFile).Replace("<NumOfBckupFiles>2</NumOfBckupFiles>", ""));
            Assert.Equal(1, Config_VMI.Retrieve(out _err));
            Assert.Equal("Missing number of backup files parameter.  ", _err);

            File.Delete(ConfigFile);
            // With no file at all, Retrieve also returns 1; the test checks only that the message
            // is not empty.
            Assert.Equal(1, Config_VMI.Retrieve(out _err));
            Assert.NotEmpty(_err);
        }
    }
}
