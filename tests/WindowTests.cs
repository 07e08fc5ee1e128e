/*
 * Checks the main window's address choice, stored history, periodic search, ARP menu, stored
 * settings and layout, plus the parsing helpers of clsComm and clsFile. Tests seed state with
 * TestData before Window.Run and pass true to keep it. Tests that choose an address first clear
 * the selection, so that selecting it is a change. Live searches run only after
 * TestData.RequireTestNet.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using dalteNix;
using nasubycomm;
using Xunit;

namespace netSearch.Tests
{
    /// <summary>Address choice, history, timer, ARP menu, settings and resize and their rules.</summary>
    public class WindowTests
    {
        private static string Ip3(string address)
        {
            // Drops everything from the last dot, leaving the first three octets.
            return address.Substring(0, address.LastIndexOf('.'));
        }

        [Fact]
        public void RefreshListsThisMachinesAddresses()
        {
            Window.Run(w =>
            {
                ComboBox cmb = w.Get<ComboBox>("cmbIP");
                cmb.Items.Clear();
                w.Click("cmdRefresh");
                Assert.Equal(TestData.Addresses(), cmb.Items.Cast<string>());
                // A single address is selected automatically; with several, none is.
                Assert.Equal(cmb.Items.Count == 1 ? 0 : -1, cmb.SelectedIndex);
            });
        }

        [Fact]
        public void ChoosingAnAddressLoadsItsEarlierResults()
        {
            Window.NewHome();
            string address = TestData.Addresses()[0];
            // Seeded for this machine's first address, so choosing that address finds a trace
            // folder.
            TestData.PutLog(Ip3(address), 10, "OK", "alpha.netsearch.test", "02-aa-bb-00-00-10", "OK");
            Window.Run(w =>
            {
                ComboBox cmb = w.Get<ComboBox>("cmbIP");
                cmb.SelectedIndex = -1;
                cmb.SelectedItem = address;
                string ip3 = Ip3(address);
                // The label shows the prefix after a leading space.
                Assert.Equal(" " + ip3, w.Get<Label>("lblSearchAddress").Text);
                Assert.Equal(new[] { "OK", ip3 + ".010", "alpha", "02-AA-BB-00-00-10", "", TestData.Time, "OK" }, w.Row(10));
                // With no remembered search time, a loaded result is greyed like one from an
                // earlier search.
                Assert.Equal(Color.LightGray, w.Get<DataGridView>("objGrid").Rows[10].DefaultCellStyle.BackColor);
                Assert.Equal("1", w.Get<Label>("lblOKCount").Text);
                // The ARP menu item names the chosen address.
                Assert.Equal("arp -a -N " + address, w.Get<ToolStripMenuItem>("objMenuARPA").Text);
            }, true);
        }

        [Fact]
        public void ClearDeletesTheHistoryOfTheChosenAddressAfterYes()
        {
            Window.NewHome();
            string address = TestData.Addresses()[0];
            TestData.History(Ip3(address));
            string folder = Path.Combine(Window.TracePath, Ip3(address));
            Window.Run(w =>
            {
                ComboBox cmb = w.Get<ComboBox>("cmbIP");
                cmb.SelectedIndex = -1;
                cmb.SelectedItem = address;
                w.Messages.Clear();     // the empty choice on the way is refused
                w.Click("cmdClear");
                // The first click only asks, and with Answer No the folder stays.
                Assert.Equal(new[] { "Clear History\r\n" + Ip3(address) }, w.Messages);
                Assert.True(Directory.Exists(folder));
                w.Answer = DialogResult.Yes;
                w.Click("cmdClear");
                Assert.False(Directory.Exists(folder));
            }, true);
        }

        [Fact]
        public void PanelPicksAnEarlierSearchAddress()
        {
            Window.NewHome();
            // An empty trace folder gives the list only its placeholder.
            Directory.CreateDirectory(Window.TracePath);
            Window.Run(w =>
            {
                w.Click("cmdSelectSearchIP");
                Assert.Equal(new[] { "<non>" }, w.Get<ListBox>("lstSearchIP").Items.Cast<string>());
            }, true);

            TestData.History();
            // A second prefix, so the list must hold both padded prefixes in ascending order.
            TestData.PutLog("10.20.30", 7, "OK", "far", "02-00-00-00-00-07", "OK");
            Window.Run(w =>
            {
                ListBox lst = w.Get<ListBox>("lstSearchIP");
                Panel pan = w.Get<Panel>("panSelectSearchIP");
                w.Click("cmdSelectSearchIP");
                Assert.True(pan.Visible);
                Assert.Equal(new[] { "010.020.030", TestData.Net3 }, lst.Items.Cast<string>());
                lst.SelectedItem = "010.020.030";
                w.Click("cmdSelect");
                Assert.False(pan.Visible);
                // Picking a padded entry shows it unpadded.
                Assert.Equal(" 10.20.30", w.Get<Label>("lblSearchAddress").Text);
                Assert.Equal(new[] { "OK", "10.20.30.007", "far" }, w.Row(7).Take(3));

                w.Click("cmdSelectSearchIP");
                lst.SelectedItem = TestData.Net3;
                // The double-click handler is called directly by reflection, with the list as
                // sender.
                w.Call("lstSearchIP_DoubleClick", lst, EventArgs.Empty);
                Assert.Equal("alpha", w.Cell(2, 10));
                w.Click("cmdSelectSearchIP");
                w.Click("cmdClosePanel");
                Assert.False(pan.Visible);
            }, true);
        }

        [Fact]
        public void TimerSearchesAgainWhenItsTimeHasCome()
        {
            TestData.RequireTestNet();
            Window.Run(w =>
            {
                Label next = w.Get<Label>("lblNextTime");
                // An empty interval falls back to 5 minutes when the timer is ticked.
                w.Get<TextBox>("txtInterval").Text = "";
                w.Get<CheckBox>("chkTimer").Checked = true;
                Assert.Equal("5", w.Get<TextBox>("txtInterval").Text);   // the default interval
                Assert.InRange(DateTime.Parse(next.Text) - DateTime.Now, TimeSpan.FromMinutes(4.9), TimeSpan.FromMinutes(5));

                // A next time already past makes the next tick search, written in the label's own
                // format.
                next.Text = DateTime.Now.AddSeconds(-1).ToString("yyyy/MM/dd HH:mm:ss");
                // Three seconds of pumping must cover the tick and the whole search.
                Window.Pump(3000);
                Assert.Equal("alpha", w.Cell(2, 10));
                // After searching, the next run is scheduled 5 minutes ahead again.
                Assert.InRange(DateTime.Parse(next.Text) - DateTime.Now, TimeSpan.FromMinutes(4.9), TimeSpan.FromMinutes(5));

                w.Get<CheckBox>("chkTimer").Checked = false;
                Assert.False(w.Get<Timer>("objTimer").Enabled);
            });
        }

        [Fact]
        public void ArpMenuWritesTheBatchFileAndHandsItOn()
        {
            Window.NewHome();
            TestData.History();
            // netSearch.bat beside the exe is rewritten by each menu command.
            string bat = Path.Combine(Window.ExePath, "netSearch.bat");
            Window.Run(w =>
            {
                w.Get<ToolStripMenuItem>("objMenuARPA").PerformClick();
                // The line has two spaces before -N, and the address is cmbIP's text.
                Assert.Contains("ARP -a  -N " + w.Get<ComboBox>("cmbIP").Text, File.ReadAllLines(bat));
                Assert.StartsWith("There was an error in ExecuteBatFile.", w.Messages.Single());   // Linux runs no .bat

                DataGridView grid = w.Get<DataGridView>("objGrid");
                // The current cell picks host 10; the arp -d line carries the address unpadded.
                grid.CurrentCell = grid[1, 10];
                w.Get<ToolStripMenuItem>("objMenuARPD").PerformClick();
                string[] lines = File.ReadAllLines(bat);
                Assert.Contains("arp -d 198.51.100.10", lines);
                Assert.Contains("ECHO Clear cache for arp.", lines);
                Assert.Equal(2, lines.Count(l => l == "pause"));
            }, true);
        }

        [Fact]
        public void SettingsAreKeptBetweenRuns()
        {
            Window.NewHome();
            TestData.History();
            Rectangle bounds = Rectangle.Empty;
            Window.Run(w =>
            {
                w.Form.Size = new Size(900, 520);
                w.Get<CheckBox>("chkCSV").Checked = true;
                w.Get<TextBox>("txtInterval").Text = "7";
                w.Get<CheckBox>("chkTimer").Checked = true;
                // Pumping lets the resize and checkbox handlers settle before the bounds are read.
                Window.Pump(300);
                bounds = w.Form.Bounds;
                // Closing the form writes the settings, and the next Run keeps them.
                w.Form.Close();
            }, true);
            Window.Run(w =>
            {
                Assert.Equal(bounds, w.Form.Bounds);
                Assert.True(w.Get<CheckBox>("chkCSV").Checked);
                Assert.True(w.Get<CheckBox>("chkTimer").Checked);
                Assert.Equal("7", w.Get<TextBox>("txtInterval").Text);
                // cmbIP comes back with this machine's first address, and the search seeded by
                // History reloads.
                Assert.Equal(TestData.Addresses()[0], w.Get<ComboBox>("cmbIP").Text);
                Assert.Equal(" " + TestData.Net, w.Get<Label>("lblSearchAddress").Text);
                Assert.Equal(" " + TestData.Time, w.Get<Label>("lblDateTime").Text);
                Assert.Equal("alpha", w.Cell(2, 10));
            }, true);
        }

        [Fact]
        public void GridAndButtonsFollowTheWindow()
        {
            Window.Run(w =>
            {
                w.Form.ClientSize = new Size(1000, 600);
                Window.Pump(300);
                DataGridView grid = w.Get<DataGridView>("objGrid");
                // The grid is inset 4 pixels on the sides and starts 91 down, so width 1000 gives
                // 992, and it ends 4 pixels above the status strip.
                Assert.Equal(new Rectangle(4, 91, 992, 600 - 91 - w.Get<StatusStrip>("objStatus").Height - 4), grid.Bounds);
                // The buttons line up under the grid's right edge, 4 pixels apart: close, then
                // Excel, then search, going left.
                Assert.Equal(grid.Right, w.Get<Button>("cmdClose").Right);
                Assert.Equal(w.Get<Button>("cmdClose").Left - 4, w.Get<Button>("cmdExcel").Right);
                Assert.Equal(w.Get<Button>("cmdExcel").Left - 4, w.Get<Button>("cmdSerch").Right);
            });
        }

        [Fact]
        public void Settings_BadValuesFallBack()
        {
            Window.NewHome();
            // The designed width, taken before any settings file exists.
            int width = new frmNetSearch().Width;
            // A non-numeric INTERVAL reads as 0, CSV and TIMER take only True, and a line without
            // a colon is ignored.
            TestData.Settings("frmNetSearch_control.ini", "INTERVAL:ten", "CSV:yes", "TIMER:1", "no key here");
            // A bad WIDTH keeps the designed width, while HEIGHT still applies.
            TestData.Settings("frmNetSearch_form.ini", "LEFT:40", "TOP:30", "WIDTH:wide", "HEIGHT:500");
            Window.Run(w =>
            {
                Assert.Equal("0", w.Get<TextBox>("txtInterval").Text);
                Assert.False(w.Get<CheckBox>("chkCSV").Checked);
                Assert.False(w.Get<CheckBox>("chkTimer").Checked);
                Assert.Equal(new Size(width, 500), w.Form.Size);
            }, true);
        }

        [Fact]
        public void Common_ParsingAndPathRules()
        {
            clsComm cComm = new clsComm();
            clsFile cFile = new clsFile();
            // Leading zeros and surrounding spaces are read; text or empty input gives 0.
            Assert.Equal(new double[] { 10, 0, 0, 2.5 }, new[] { "010", "abc", "", " 2.5 " }.Select(cComm.pIn2Number));
            // Only True reads as true; 1 does not.
            Assert.Equal(new[] { true, false, false }, new[] { "True", "False", "1" }.Select(cComm.pIn2Bolean));
            Assert.True(clsComm.pisDate(TestData.Time));
            Assert.False(clsComm.pisDate("next"));
            // The extension keeps its dot and its case, comes from the file name rather than a
            // dotted folder, and is empty when the name has none.
            Assert.Equal(new[] { ".CSV", "" }, new[] { "/tmp/a.b/out.CSV", "/tmp/a.b/out" }.Select(cFile.pGetFile2Excetnd));
            // A bare file name gives an empty folder.
            Assert.Equal(new[] { "", "/tmp/q" }, new[] { "out.csv", "/tmp/q/out.csv" }.Select(cFile.pGetFileFull2PathName));
            Assert.Equal("out.csv", cFile.pGetFileFull2FileName("/tmp/q/out.csv"));
        }
    }
}
