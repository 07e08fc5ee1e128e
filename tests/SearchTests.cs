/*
 * Drives the real netSearch window and the clsNetSearch scanner end to end, and checks what they
 * show, write and export. Most tests start from a fresh settings folder through Window.NewHome and
 * seed earlier results with TestData. They then open the form through Window.Run, passing true so
 * the seeded settings survive. Only tests that call TestData.RequireTestNet send real ARP and ping
 * traffic. Results are read back from grid cells, trace files, workbooks read with MiniExcel, and
 * message boxes that Window records. Grid row n is host n, so an export puts host n on row n + 1
 * after its header.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using dalteNix;
using MiniExcelLibs;
using Xunit;

namespace netSearch.Tests
{
    /// <summary>Search, vendors, exports, opening a file and /S:AUTO and their rules.</summary>
    public class SearchTests
    {
        /// <summary>
        /// Finds the export on the desktop folder named by NewHome; Single throws when there is
        /// none or more than one, so each home may hold only one export matching the pattern.
        /// </summary>
        private static string Desktop(string pattern)
        {
            return Directory.GetFiles(Path.Combine(Window.Home, "Desktop"), pattern).Single();
        }

        /// <summary>
        /// Without a header option MiniExcel returns the header as row 0, so row n + 1 holds host
        /// n; Convert.ToString turns empty cells into empty strings.
        /// </summary>
        private static string[] XlsxRow(string file, int row)
        {
            IDictionary<string, object> cells = MiniExcel.Query(file).Cast<IDictionary<string, object>>().ElementAt(row);
            return cells.Values.Select(v => Convert.ToString(v)).ToArray();
        }

        /// <summary>
        /// The ping column of alpha and beta. pSerch waits 10 ms for a reply, so on a busy machine one reply
        /// may come too late (NG); a ping that does not work fails both.
        /// </summary>
        private static void AssertPinged(string[] alpha, string[] beta)
        {
            // Column 6 is the ping cell, so one late reply is tolerated but two failures fail the
            // test.
            Assert.Contains("OK", new[] { alpha[6], beta[6] });
        }

        /// <summary>
        /// Waits for the ip tool so the neighbour or route change is in place before the next step;
        /// its exit code is not checked.
        /// </summary>
        private static void Ip(string args)
        {
            Process.Start(new ProcessStartInfo("ip", args) { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void SearchFindsEveryHostWritesTraceAndCounts()
        {
            // Fails outright outside the scanner's network namespace, so the search below reaches
            // only the test network.
            TestData.RequireTestNet();
            Window.Run(w =>
            {
                Assert.True(w.Get<Label>("lblVender").Visible);    // no oui.csv: the red label, and the search still works
                w.Click("cmdSerch");
                // The search stamps every row with the time shown in lblDateTime; the label
                // carries a leading space, hence Trim.
                string time = w.Get<Label>("lblDateTime").Text.Trim();
                string[] alpha = w.Row(10), beta = w.Row(20);
                // Each octet of the address is padded to three digits, and the vendor column stays
                // empty because no oui.csv lies beside the exe.
                Assert.Equal(new[] { "OK", "198.51.100.010", "alpha", "02-AA-BB-00-00-10", "", time }, alpha.Take(6));
                Assert.Equal(new[] { "OK", "198.51.100.020", "beta", "02-CC-DD-00-00-20", "", time }, beta.Take(6));
                AssertPinged(alpha, beta);
                // Row 1 is the scanning machine itself, its only address being host 1, and it too
                // gets OK and a MAC.
                Assert.Equal(new[] { "OK", "02-00-00-00-00-01" }, new[] { w.Cell(0, 1), w.Cell(3, 1) });
                // Hosts that never answer keep "-" in the status column, checked at row 2 and at
                // the last row, 254.
                Assert.Equal(new[] { "-", "-" }, new[] { w.Cell(0, 2), w.Cell(0, 254) });
                // Only answering hosts get a trace file, named by the padded address, in a folder
                // named by the unpadded first three octets.
                Assert.Equal(new[] { "198.051.100.001.txt", "198.051.100.010.txt", "198.051.100.020.txt" },
                    Directory.GetFiles(Path.Combine(Window.TracePath, TestData.Net)).Select(Path.GetFileName).OrderBy(f => f));
                // The machine itself plus the two hosts gives 3 OK rows.
                Assert.Equal("3", w.Get<Label>("lblOKCount").Text);
            });
        }

        [Fact]
        public void Search_AHostWhosePingFailsIsStillWritten()
        {
            TestData.RequireTestNet();
            // A fresh home gives pstrPath an empty folder to write into.
            Window.NewHome();
            // a host in the ARP table whose route refuses the ping ("No route to host")
            Ip("neigh replace 198.51.100.77 lladdr 02:00:00:00:00:77 nud permanent dev eth0");
            // The unreachable route makes the ping fail at once, while the permanent neighbour
            // entry still gives the host a MAC.
            Ip("route replace unreachable 198.51.100.77/32");
            // The finally block removes the route and the entry, so later tests find the namespace
            // unchanged.
            try
            {
                // pstrIP3 takes the padded prefix used in the file name, pstrIP3Num the plain
                // prefix, and pintNum and pintNo are both set to 77, the one host under test.
                clsNetSearch objNet = new clsNetSearch { pstrIP3 = TestData.Net3, pstrIP3Num = TestData.Net, pintNum = 77, pintNo = 77, pstrPath = Window.Home };
                objNet.pSerch();
                // pintThread is expected back at 0 once pSerch returns.
                Assert.Equal(0, objNet.pintThread);
                // The file lands directly in pstrPath, named by the padded prefix and the host
                // number padded to three digits.
                string[] lines = File.ReadAllLines(Path.Combine(Window.Home, TestData.Net3 + ".077.txt"));
                // The second, fifth and sixth lines hold status, MAC and ping, each label padded
                // to one width before the colon; the host keeps status OK even though its ping is
                // NG.
                Assert.Equal(new[] { "STATUS      :OK", "MAC ADDRESS :02-00-00-00-00-77", "PING        :NG" }, new[] { lines[1], lines[4], lines[5] });
            }
            finally
            {
                Ip("route del unreachable 198.51.100.77/32");
                Ip("neigh del 198.51.100.77 dev eth0");
            }
        }

        [Fact]
        public void VendorNamesFromOuiCsv()
        {
            Window.NewHome();
            // oui.csv is written after NewHome deletes it and before the window opens, so the form
            // finds it at start.
            TestData.Oui();
            // History seeds hosts 10 and 20, whose MAC prefixes match the two oui.csv rows.
            TestData.History();
            // Host 30's prefix has no oui.csv row, so its vendor cell stays empty.
            TestData.PutLog(TestData.Net, 30, "OK", "gamma", "00-11-22-33-44-55", "OK");
            Window.Run(w =>
            {
                Assert.False(w.Get<Label>("lblVender").Visible);
                // The quoted name keeps its comma, and the lower-case assignment of Beta still
                // matches its upper-case MAC.
                Assert.Equal(new[] { "Alpha Cards, Inc.", "Beta Networks", "" }, new[] { w.Cell(4, 10), w.Cell(4, 20), w.Cell(4, 30) });
            }, true);
        }

        [Fact]
        public void ExcelExportIsARealWorkbook()
        {
            Window.NewHome();
            TestData.History();
            Window.Run(w =>
            {
                // With chkCSV off, the export button writes a workbook.
                w.Click("cmdExcel");
                Assert.Contains("Open File Excel", w.Messages);
            }, true);
            // With no mFile_Put set, the export goes to the desktop.
            string file = Desktop("*.xlsx");
            // The name is the prefix with x for the last octet, an underscore, eight digits, a
            // dash and four digits.
            Assert.Matches(@"^198\.51\.100\.x_\d{8}-\d{4}\.xlsx$", Path.GetFileName(file));
            Assert.Equal(new[] { "198.51.100.x" }, MiniExcel.GetSheetNames(file));
            // 255 host rows plus the header row.
            Assert.Equal(256, MiniExcel.Query(file).Count());
            Assert.Equal("Staus", XlsxRow(file, 0)[0]);
            // Host 10 sits on row 11; its stored lower-case MAC and dotted host name come out
            // upper-cased and cut at the first dot.
            Assert.Equal(new[] { "OK", "198.51.100.010", "alpha", "02-AA-BB-00-00-10", "", TestData.Time, "OK" }, XlsxRow(file, 11));
        }

        [Fact]
        public void CsvExportIsTabSeparated()
        {
            Window.NewHome();
            TestData.History();
            Window.Run(w =>
            {
                // Ticking chkCSV makes the same button write tab-separated text instead.
                w.Get<CheckBox>("chkCSV").Checked = true;
                w.Click("cmdExcel");
                Assert.Contains("Open File CSV", w.Messages);
            }, true);
            string[] lines = File.ReadAllLines(Desktop("198.51.100.x_*.csv"));
            Assert.Equal(256, lines.Length);
            // The two-line grid headers are flattened, with the line break replaced by a space.
            Assert.Equal("Staus\tIP4 Address\tHost Name\tMAC Address\tNetwork Board Vender Name\tARP Last DateTime\tPING", lines[0]);
            // Host 20 is on index 21; its empty vendor gives two adjacent tabs, and its NG ping is
            // kept.
            Assert.Equal("OK\t198.51.100.020\tbeta\t02-CC-DD-00-00-20\t\t" + TestData.Time + "\tNG", lines[21]);
        }

        [Fact]
        public void ExportedOrGivenFileOpensWithItsProgram()
        {
            Window.NewHome();
            TestData.History();
            // Installed before the window starts, so any file the program opens is noted instead
            // of shown.
            string note = TestData.Opener();
            Window.Run(w =>
            {
                w.Get<CheckBox>("chkCSV").Checked = true;
                // Answering Yes to the box after the export makes the program open the new file.
                w.Answer = DialogResult.Yes;
                w.Click("cmdExcel");
            }, true);
            string file = Desktop("*.csv");
            Assert.Equal(file, TestData.Opened(note));

            // Deleting the note lets the second window's open be checked on its own.
            File.Delete(note);
            Window.Run(w =>
            {
                w.Get<TextBox>("txtFile").Text = " " + file;     // as FILE:<path> sets it
                w.Click("cmdOpen");
                Assert.Equal(file, TestData.Opened(note));
                // A path that does not exist must give only the one message below.
                w.Get<TextBox>("txtFile").Text = " " + file + ".gone";
                w.Click("cmdOpen");
                Assert.Equal(new[] { "Not Find is File" }, w.Messages);
            }, true);
        }

        [Fact]
        public void Export_ToAMissingFolderShowsTheErrorOnceAndOffersNothingToOpen()
        {
            Window.NewHome();
            TestData.History();
            Window.Run(w =>
            {
                w.Set("mFile_Put", Path.Combine(Window.Home, "missing", "out.xlsx"));     // as FILE:<path> sets it
                w.Click("cmdExcel");
                // Writing a workbook into a folder that does not exist gives exactly one box, an
                // error, and no offer to open the file.
                Assert.StartsWith("There was an error in PutGrid2Excel.", w.Messages.Single());
                // Clearing the record lets the second export's messages be checked alone.
                w.Messages.Clear();
                w.Get<CheckBox>("chkCSV").Checked = true;
                w.Click("cmdExcel");
                // The CSV export to the same missing folder is expected to show no box at all.
                Assert.Empty(w.Messages);
            }, true);
        }

        [Theory]
        [InlineData("auto.csv")]
        [InlineData("auto.xlsx")]
        public void AutoRunSearchesExportsAndExits(string name)
        {
            TestData.RequireTestNet();
            Window.NewHome();
            string file = Path.Combine(Window.Home, name);
            // The built exe runs under mono as its own process; the extension of the FILE: path
            // picks CSV or workbook output.
            Process run = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Window.ExePath, "netSearch.exe") + "\" /S:AUTO FILE:" + file)
            {
                UseShellExecute = false
            });
            // Two minutes cover a full sweep of 255 hosts, and a run that hangs is killed so the
            // test process is not left waiting.
            bool exited = run.WaitForExit(120000);
            if (!exited)
            {
                run.Kill();
            }
            Assert.True(exited, "netSearch /S:AUTO did not exit by itself");
            // Both formats are read back as string arrays; indexes 11 and 21 are hosts 10 and 20
            // because the header takes index 0.
            string[][] rows = new[] { 11, 21 }.Select(i => name.EndsWith(".csv") ? File.ReadAllLines(file)[i].Split('\t') : XlsxRow(file, i)).ToArray();
            Assert.Equal(new[] { "OK", "198.51.100.010", "alpha", "02-AA-BB-00-00-10" }, rows[0].Take(4));
            Assert.Equal(new[] { "OK", "198.51.100.020", "beta", "02-CC-DD-00-00-20" }, rows[1].Take(4));
            AssertPinged(rows[0], rows[1]);
        }

        [Fact]
        public void SearchAddress_BothFormsAndRefusalOfAMalformedOne()
        {
            Window.Run(w =>
            {
                // Reflection writes the method's out values back into the array, so its second and
                // third slots are the results.
                object[] args = { "10.1.20.3", "", "" };
                // A four-part address is accepted: its last part is dropped, leaving the padded
                // prefix and the plain one.
                Assert.True((bool)w.Call("getSearchIP", args));
                Assert.Equal(new object[] { "010.001.020", "10.1.20" }, args.Skip(1));
                // Only three parts is refused, and the message quotes the input.
                Assert.False((bool)w.Call("getSearchIP", "10.1.20", "", ""));
                Assert.Equal(new[] { "Input value is not in IP address format.\r\n 10.1.20" }, w.Messages);
            });
        }

        [Fact]
        public void ExportFileName_Rules()
        {
            Window.Run(w =>
            {
                string desktop = Path.Combine(Window.Home, "Desktop");
                // A slash in the prefix becomes an underscore in the default name, and the file
                // goes to the desktop.
                object[] args = { "a/b.x", "", "" };
                w.Call("GetPutFileFolderName", args);
                Assert.Equal(desktop, args[1]);
                Assert.Matches(@"^a_b\.x_\d{8}-\d{4}\.xlsx$", (string)args[2]);

                // FILE: a name only: on the desktop, its extension follows "Format CSV"
                w.Set("mFile_Put", "out.xlsx");
                w.Get<CheckBox>("chkCSV").Checked = true;
                w.Call("GetPutFileFolderName", args);
                Assert.Equal(new object[] { desktop, "out.csv" }, args.Skip(1));

                // /S:AUTO with FILE: a path: its folder, and its extension sets "Format CSV"
                w.Set("mFile_Put", "/tmp/q/out.xlsx");
                w.Set("mbolAutoRun", true);
                w.Call("GetPutFileFolderName", args);
                Assert.Equal(new object[] { "/tmp/q", "out.xlsx" }, args.Skip(1));
                // The .xlsx extension unticks chkCSV, which the step before had ticked.
                Assert.False(w.Get<CheckBox>("chkCSV").Checked);
            });
        }

        [Fact]
        public void Results_LogFileRules()
        {
            Window.NewHome();
            // Remember alone makes the window load this trace folder at start; each log below
            // shows one display rule.
            TestData.Remember(TestData.Net);
            TestData.PutLog(TestData.Net, 5, "OK", "gamma.example.org", "02-00-00-00-00-05", "OK");
            TestData.PutLog(TestData.Net, 6, "OK", "delta", "02-00-00-00-00-06", "NG");
            // A log time earlier than the remembered search time marks a result from an earlier
            // search.
            TestData.PutLog(TestData.Net, 7, "OK", "older", "02-00-00-00-00-07", "OK", "2026/11/01 08:00:00");
            TestData.PutLog(TestData.Net, 8, "ERROR", "", "", "NG");
            Window.Run(w =>
            {
                DataGridView grid = w.Get<DataGridView>("objGrid");
                // The host name is cut at its first dot, and the vendor is empty without oui.csv.
                Assert.Equal(new[] { "OK", "198.51.100.005", "gamma", "02-00-00-00-00-05", "", TestData.Time, "OK" }, w.Row(5));
                Assert.Equal(Color.White, grid.Rows[5].DefaultCellStyle.BackColor);
                Assert.Equal(Color.LightGray, grid[6, 6].Style.BackColor);           // this search, ping NG
                Assert.Equal(Color.LightGray, grid.Rows[7].DefaultCellStyle.BackColor); // an earlier search
                Assert.Equal(Color.Blue, grid.Rows[8].DefaultCellStyle.BackColor);      // error
                // An ERROR log is loaded, but its status cell shows "-".
                Assert.Equal("-", w.Cell(0, 8));
                // Hosts 5, 6 and 7 are OK and host 8 is not, giving 3.
                Assert.Equal("3", w.Get<Label>("lblOKCount").Text);
            }, true);
        }
    }
}
