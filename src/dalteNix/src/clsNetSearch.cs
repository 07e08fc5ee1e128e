/*
 * Probes one IPv4 address for a network scan and writes a text record if the host answers. pSerch
 * builds the address from pstrIP3Num and pintNum, tries an ARP lookup, then reverse DNS if ARP
 * returned a MAC, then an ICMP ping, and queries workstation info when a host name was found. A
 * host counts as found if either ARP or ping succeeds, and only then does pPutLogFile write the
 * record. pstrIP3Num, pintNum, pintNo, pstrIP3, pstrPath and pdTime must all be set before pSerch
 * is called.
 */
using System;
using System.Runtime.InteropServices;
using nasubycomm;

namespace dalteNix
{
    /// <summary>
    /// Holds the count of pSerch calls currently running, shared by every thread that uses the same
    /// clsNetSearch instance.
    /// </summary>
    class clsNetSearchCount
    {
        public int pintThread = 0;
    }
    class clsNetSearch
    {
        public const string pMSG_ERROR = "ERROR";
        public const string pMSG_NG = "NG";
        public const string pMSG_OK = "OK";
        /// <summary>
        /// The key labels are padded to the same width so the values line up in the log file.
        /// </summary>
        public const string pKEY_NO = "NO          :";
        public const string pKEY_STATUS = "STATUS      :";
        public const string pKEY_IPADDRESS = "IP ADDRESS  :";
        public const string pKEY_HOSTNAME = "HOST NAME   :";
        public const string pKEY_MACADDRESS = "MAC ADDRESS :";
        public const string pKEY_PING = "PING        :";
        public const string pKEY_VENDER = "VENDER      :";
        public const string pKEY_TIME = "TIME        :";
        private clsComm cComm = new clsComm();
        private clsCommForm cCommForm = new clsCommForm();
        private clsFile cFile = new clsFile();
        private clsWinApi cWinApi = new clsWinApi();
        private clsNetSearchCount cCount = new clsNetSearchCount();
        public int pintNum = 0;
        public string pstrIP3 = "";
        public string pstrIP3Num = "";
        public string pstrPath = "";
        public int pintThread = 0;
        public int pintNo = 0;
        /// <summary>
        /// Set when the object is created, so every record gets this time rather than the time of
        /// its own probe.
        /// </summary>
        public DateTime pdTime = DateTime.Now;

        /// <summary>
        /// Result of one probe; pSerch fills in failure defaults first and overwrites them as each
        /// step succeeds.
        /// </summary>
        public struct pinfPara
        {
            public string IP;
            public string MAC;
            public string StatusARP;
            public string Vender;
            public string Host;
            public string StatusPING;
            public DateTime dTime;
        }

        /// <summary>
        /// The field layout must match the native level-100 workstation structure, because
        /// Marshal.PtrToStructure copies the buffer into it field by field.
        /// </summary>
        private struct WKSTA_INFO_100
        {
            public int platform_id;
            [MarshalAs(UnmanagedType.LPWStr)] 
            public string computername;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string langroup;
            public int ver_major;
            public int ver_minor;
        }

        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        private static extern int SendARP(int DestIP, int SrcIp, byte[] pMacAddr, ref int PhyAddrLen);

        [DllImport("netapi32.dll", CharSet = CharSet.Auto)]
        public static extern int NetWkstaGetInfo(
         string servername,
         int level,
         out IntPtr bufptr
        );

        [DllImport("netapi32.dll")]
        public static extern int NetApiBufferFree(IntPtr bufptr);
        
        public void pSerch()
        {
            string strIP = pstrIP3Num + "." + pintNum.ToString();
            bool bolFind = false;
            pinfPara infP;
            infP = new pinfPara();
            string strVer = "";
            // Copied at the start so the record number stays the one in effect when this probe
            // began.
            int intNo = pintNo;

            infP.IP = strIP;
            infP.MAC = "";
            infP.StatusARP = pMSG_ERROR;
            infP.Host = "";
            infP.Vender = "";
            infP.StatusPING = pMSG_NG;
            infP.dTime = pdTime;
            
            // Taking the lock makes the increment atomic when several threads probe at once.
            lock (cCount)
            {
                cCount.pintThread += 1;
            }
            pintThread = cCount.pintThread;

            System.Net.IPAddress DestIPAddress = System.Net.IPAddress.Parse(strIP);
            // Packs the four address bytes into an int in memory order, which is the in-memory
            // layout SendARP takes for an IPv4 address.
            Int32 destIP = BitConverter.ToInt32(DestIPAddress.GetAddressBytes(), 0);

            byte[] pMacAddr = new byte[6];
            // SendARP reads this as the size of the buffer and sets it to the number of bytes it
            // wrote.
            int PhyAddrLen = pMacAddr.Length;

            // Arp
            if (SendARP(destIP, 0, pMacAddr, ref PhyAddrLen) == 0)
            {
                // A zero return with a zero length is treated as no answer, and the status stays
                // ERROR.
                if (PhyAddrLen == 0)
                {
                }
                else
                {
                    bolFind = true;
                    infP.StatusARP = pMSG_OK;
                    // Prints the bytes as lowercase hex pairs joined by hyphens, for example
                    // "00-1a-2b-3c-4d-5e".
                    infP.MAC = string.Format("{0:x2}-{1:x2}-{2:x2}-{3:x2}-{4:x2}-{5:x2}",
                        pMacAddr[0], pMacAddr[1], pMacAddr[2], pMacAddr[3], pMacAddr[4], pMacAddr[5]);
                    try {
                        // If DNS lookup fails, Host stays empty, and the workstation query below
                        // is then skipped.
                        System.Net.IPHostEntry ipEntry = null;
                        ipEntry = System.Net.Dns.GetHostEntry(strIP);
                        infP.Host = ipEntry.HostName.ToString();
                    }
                    catch (System.Net.Sockets.SocketException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Ping
            try
            {
                System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
                System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();

                // Use the default Ttl value which is 128,
                // but change the fragmentation behavior.
                options.DontFragment = true;

                // Create a buffer of 32 bytes of data to be transmitted.
                string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
                // Ping.Send takes its timeout in milliseconds, so a host that is slower than 10 ms
                // is counted as not answering.
                int timeout = 10;
                System.Net.NetworkInformation.PingReply reply = pingSender.Send(strIP, timeout, buffer, options);
                if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    bolFind = true;
                    infP.StatusPING = pMSG_OK;

                    System.Console.WriteLine("Address: {0}", reply.Address.ToString());
                    System.Console.WriteLine("RoundTrip time: {0}", reply.RoundtripTime);
                    System.Console.WriteLine("Time to live: {0}", reply.Options.Ttl);
                    System.Console.WriteLine("Don't fragment: {0}", reply.Options.DontFragment);
                    System.Console.WriteLine("Buffer size: {0}", reply.Buffer.Length);
                }
                pingSender.Dispose();
            }
            catch (System.ArithmeticException)
            {
            }
            catch (System.Net.NetworkInformation.PingException)
            {
            }
            catch (System.Net.Sockets.SocketException)
            {
            }

            if (infP.Host.Length == 0)
            {
            }
            else
            {
                try
                {
                    IntPtr Buf = IntPtr.Zero;
                    // Level 100 matches WKSTA_INFO_100. The buffer is freed only when the call
                    // returns success.
                    if (NetWkstaGetInfo(infP.Host, 100, out Buf) == 0)
                    {
                        WKSTA_INFO_100 wsi;
                        wsi = (WKSTA_INFO_100)Marshal.PtrToStructure(Buf, typeof(WKSTA_INFO_100));
                        strVer = wsi.ver_major.ToString();
                        NetApiBufferFree(Buf);
                    }
                }
                catch (Exception)
                {
                }
            }
            try
            {
                // Neither ARP nor ping answered, so no file is written for this address.
                if (bolFind == false)
                {
                }
                else
                {
                    pPutLogFile(intNo, infP);
                }
            }
            catch (System.IO.IOException)
            {
            }
            // Undoes the increment made at the start so the count falls back once this probe ends.
            lock (cCount)
            {
                cCount.pintThread -= 1;
            }
            pintThread = cCount.pintThread;
        }

        public void pPutLogFile(int intNo, pinfPara infP)
        {
            // The number is padded to three digits, so pstrIP3 "net" with intNo 5 gives
            // "net.005.txt".
            string f = pstrIP3 + "." + intNo.ToString("000");
            f += ".txt";
            f = cFile.pAddPathFile(pstrPath, f);
            // Passing false overwrites any existing file for this number instead of appending to
            // it.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(
            f, false, System.Text.Encoding.GetEncoding("shift_jis"));

            sw.WriteLine(pKEY_NO + intNo.ToString());
            sw.WriteLine(pKEY_STATUS + infP.StatusARP);
            sw.WriteLine(pKEY_IPADDRESS + infP.IP);
            sw.WriteLine(pKEY_HOSTNAME + infP.Host);
            sw.WriteLine(pKEY_MACADDRESS + infP.MAC);
            sw.WriteLine(pKEY_PING + infP.StatusPING);
            sw.WriteLine(pKEY_VENDER + infP.Vender);
            sw.WriteLine(pKEY_TIME + infP.dTime.ToString("yyyy/MM/dd HH:mm:ss"));
            sw.Close();
        }
        

    }
}
