/*
 * Builds the on-disk state the program reads: trace logs written through clsNetSearch.pPutLogFile
 * itself, settings files under the config folder chosen by Window.NewHome, an oui.csv beside the
 * exe, and a recording xdg-open. Call Window.NewHome first, since every path here hangs off
 * Window.Home or Window.TracePath. History combines PutLog and Remember, so a window opened with
 * keepSettings brings the seeded search back. RequireTestNet and Addresses tie live searches to
 * the one test network.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using dalteNix;
using Xunit;

namespace netSearch.Tests
{
    /// <summary>
    /// The test network of tests/testnet.sh, earlier results and settings as the program writes them.
    /// </summary>
    internal static class TestData
    {
        public const string Net = "198.51.100";          // the test /24 of tests/testnet.sh
        /// <summary>
        /// Net with each octet padded to three digits, the form used in file names and in the
        /// earlier-search list.
        /// </summary>
        public const string Net3 = "198.051.100";
        /// <summary>
        /// Stamped into seeded logs and remembered as the last search time; tests compare grid and
        /// export cells with it.
        /// </summary>
        public const string Time = "2026/12/01 09:30:00";

        /// <summary>A search is only ever run inside the scanner's namespace of tests/testnet.sh.</summary>
        public static void RequireTestNet()
        {
            // ip netns identify prints the name of this process's namespace, or nothing outside
            // one.
            Process ip = Process.Start(new ProcessStartInfo("ip", "netns identify") { UseShellExecute = false, RedirectStandardOutput = true });
            string ns = ip.StandardOutput.ReadToEnd().Trim();
            ip.WaitForExit();
            Assert.True(ns == "netsearch-scan", "a search runs only inside tests/testnet.sh's namespace, not in '" + ns + "'");
            // Inside the namespace the only address must be host 1 of the test net.
            Assert.Equal(new[] { Net + ".1" }, Addresses());
        }

        /// <summary>This machine's IPv4 addresses on cards that are up, loopback left out.</summary>
        public static string[] Addresses()
        {
            // Keeps only interfaces that are up and not loopback, and only their IPv4 unicast
            // addresses, in interface order.
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString()).ToArray();
        }

        /// <summary>One host's result in trace/(ip3), written by clsNetSearch.pPutLogFile.</summary>
        public static void PutLog(string ip3, int no, string status, string host, string mac, string ping, string time = Time)
        {
            clsNetSearch objNet = new clsNetSearch();
            // Pads each part to three digits, so 7 becomes 007, because pstrIP3 names the log
            // file.
            objNet.pstrIP3 = string.Join(".", ip3.Split('.').Select(x => int.Parse(x).ToString("000")));
            // Logs go under trace/ in a folder named by the unpadded prefix, where the program
            // lists and loads them.
            objNet.pstrPath = Path.Combine(Window.TracePath, ip3);
            Directory.CreateDirectory(objNet.pstrPath);
            objNet.pPutLogFile(no, new clsNetSearch.pinfPara
            {
                IP = ip3 + "." + no, StatusARP = status, Host = host, MAC = mac, StatusPING = ping, Vender = "", dTime = DateTime.Parse(time)
            });
        }

        /// <summary>An earlier search of ip3 at Time: its results, and the settings that bring them back at start.</summary>
        public static void History(string ip3 = Net)
        {
            // MACs are stored in lower case and host 10 with a dotted name, so tests can see the
            // window upper-case and shorten them.
            PutLog(ip3, 10, "OK", "alpha.netsearch.test", "02-aa-bb-00-00-10", "OK");
            PutLog(ip3, 20, "OK", "beta", "02-cc-dd-00-00-20", "NG");
            Remember(ip3);
        }

        /// <summary>Settings that bring back the earlier search of ip3 at start.</summary>
        public static void Remember(string ip3)
        {
            // SEARCIP names the prefix to reopen, and its own file gives the last search time and
            // the folder of its logs.
            Settings("frmNetSearch_control.ini", "SEARCIP:" + ip3);
            Settings("searchIp_" + ip3 + "_.ini", "SERCHTIME:" + Time, "PATHCURR:" + Path.Combine(Window.TracePath, ip3));
        }

        public static string SettingsPath(string file)
        {
            // Under the XDG_CONFIG_HOME that NewHome sets, so each home has its own settings.
            string path = Path.Combine(Window.Home, "config", "Galratec", "netSearch");
            Directory.CreateDirectory(path);
            return Path.Combine(path, file);
        }

        public static void Settings(string file, params string[] lines)
        {
            // Replaces the whole file, with one key:value setting per line.
            File.WriteAllLines(SettingsPath(file), lines);
        }

        /// <summary>oui.csv beside the exe, with quoted names as IEEE writes them.</summary>
        public static void Oui()
        {
            // Uses Unix line endings, and quotes fields that contain commas.
            File.WriteAllText(Path.Combine(Window.ExePath, "oui.csv"),
                "Registry,Assignment,Organization Name,Organization Address\n" +
                "MA-L,02AABB,\"Alpha Cards, Inc.\",\"1 Test Road, Testville\"\n" +
                "MA-L,02ccdd,Beta Networks,2 Test Road\n");
        }

        /// <summary>An xdg-open first on PATH that notes what it was asked to open; returns its note.</summary>
        public static string Opener()
        {
            string dir = Path.Combine(Window.Home, "bin");
            Directory.CreateDirectory(dir);
            // The script appends all its arguments to the note, one line per call.
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$@\" >> " + dir + "/opened\n");
            Process.Start("chmod", "+x " + dir + "/xdg-open").WaitForExit();
            // Prepended to PATH for the rest of the test process.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
            return Path.Combine(dir, "opened");
        }

        /// <summary>What the opener was asked to open, waiting a little for it.</summary>
        public static string Opened(string note)
        {
            // Polls up to 50 times at 100 ms, about five seconds, pumping window messages
            // meanwhile.
            for (int i = 0; i < 50 && !File.Exists(note); i++)
            {
                Window.Pump(100);
            }
            // Empty when nothing was opened in time.
            return File.Exists(note) ? File.ReadAllText(note).Trim() : "";
        }
    }
}
