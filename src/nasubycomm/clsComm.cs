using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;

namespace nasubycomm
{
    /// <summary>
    /// Common functions.
    /// </summary>
    public class clsComm
    {
        /// <summary>
        /// LAN information (IPv4 address and MAC address of its card).
        /// </summary>
        public struct pinfLan
        {
            public string ipAddress;
            public string MacAddress;
        }

        /// <summary>
        /// Get or Save.
        /// </summary>
        public enum eGetSave
        {
            eGet,
            eSave
        }

        /// <summary>
        /// Return code.
        /// </summary>
        public enum eRetCode
        {
            ok,
            failed
        }

        /// <summary>
        /// Version of the application.
        /// </summary>
        /// <returns></returns>
        public string pGetAppVersio()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// String to number (0 where it holds none).
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public double pIn2Number(string strValue)
        {
            double dRet = 0;

            double.TryParse(pIn2String(strValue).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dRet);
            return dRet;
        }

        /// <summary>
        /// String ("True" / "False") to boolean (false otherwise).
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public bool pIn2Bolean(string strValue)
        {
            bool bolRet = false;

            return bool.TryParse(pIn2String(strValue).Trim(), out bolRet) && bolRet;
        }

        /// <summary>
        /// Object to string ("" for null).
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        public string pIn2String(object objValue)
        {
            if (objValue == null)
            {
                return "";
            }
            return objValue.ToString();
        }

        /// <summary>
        /// IPv4 addresses of the network cards that are up (loopback excepted).
        /// </summary>
        /// <returns></returns>
        public List<pinfLan> pGetNetworkInfo()
        {
            List<pinfLan> lstRet = new List<pinfLan>();
            pinfLan infLan;

            foreach (NetworkInterface objNic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (objNic.OperationalStatus != OperationalStatus.Up || objNic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }

                foreach (UnicastIPAddressInformation objAddr in objNic.GetIPProperties().UnicastAddresses)
                {
                    if (objAddr.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        infLan.ipAddress = objAddr.Address.ToString();
                        infLan.MacAddress = BitConverter.ToString(objNic.GetPhysicalAddress().GetAddressBytes()).ToLower();
                        lstRet.Add(infLan);
                    }
                }
            }
            return lstRet;
        }

        /// <summary>
        /// Open a file with its associated program.
        /// </summary>
        /// <param name="strFile"></param>
        public void pRunWithSssociatedExtension(string strFile)
        {
            try
            {
                // Mono opens no file with its program itself: the desktop's opener does.
                ProcessStartInfo objInfo = Environment.OSVersion.Platform == PlatformID.Unix
                    ? new ProcessStartInfo("xdg-open", "\"" + strFile + "\"")
                    : new ProcessStartInfo(strFile);
                objInfo.UseShellExecute = true;
                Process.Start(objInfo);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n FILE:" + strFile, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Is the string a date and time.
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool pisDate(string strValue)
        {
            DateTime dWk;

            return DateTime.TryParse(strValue, out dWk);
        }
    }
}
