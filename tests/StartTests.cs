/*
 * Opens the main window once with fresh settings and checks its title, grid headers, address list,
 * button images and row count.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace netSearch.Tests
{
    public class StartTests
    {
        [Fact]
        public void WindowOpensWithVersionColumnsAndThisMachinesAddresses()
        {
            // The expected addresses are read on the test thread before the window opens.
            string[] expected = TestData.Addresses();

            Window.Run(w =>
            {
                Assert.Equal("netSearch (ARP) ver:" + typeof(dalteNix.frmNetSearch).Assembly.GetName().Version, w.Form.Text);
                DataGridView grid = w.Get<DataGridView>("objGrid");
                Assert.Equal(new[] { "Staus", "IP4 Address", "Host Name", "MAC Address", "Network Board\r\nVender Name", "ARP Last\r\nDateTime", "PING" },
                    grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText).ToArray());
                Assert.NotEmpty(expected);
                // cmbIP must list the same up, non-loopback IPv4 addresses, in the same order.
                Assert.Equal(expected, w.Get<ComboBox>("cmbIP").Items.Cast<string>().ToArray());
                // Both images come from the embedded resources.
                Assert.NotNull(w.Get<Button>("cmdSerch").Image);
                Assert.NotNull(w.Get<Button>("cmdExcel").Image);
                // One row for each host number from 0 to 254.
                Assert.Equal(255, grid.RowCount);
            });
        }
    }
}
