using System;
using System.IO;

namespace nasubycomm
{
    /// <summary>
    /// File and folder functions.
    /// </summary>
    public class clsFile
    {
        /// <summary>
        /// Join a folder and a file name.
        /// </summary>
        /// <param name="strPath"></param>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public string pAddPathFile(string strPath, string strFile)
        {
            return Path.Combine(strPath, strFile);
        }

        /// <summary>
        /// Folder of the exe.
        /// </summary>
        /// <returns></returns>
        public string pGetExePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Create a folder where it is missing (an empty path does nothing).
        /// </summary>
        /// <param name="strPath"></param>
        public void pCreateFolder(string strPath)
        {
            if (strPath.Length == 0)
            {
                return;
            }
            Directory.CreateDirectory(strPath);
        }

        /// <summary>
        /// Delete a folder with its contents.
        /// </summary>
        /// <param name="strPath"></param>
        public void pDeleteFolder(string strPath)
        {
            if (pChkFolder(strPath) == clsComm.eRetCode.ok)
            {
                Directory.Delete(strPath, true);
            }
        }

        /// <summary>
        /// Check of file.
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public clsComm.eRetCode pChkFile(string strPath)
        {
            return File.Exists(strPath) ? clsComm.eRetCode.ok : clsComm.eRetCode.failed;
        }

        /// <summary>
        /// Check of folder.
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public clsComm.eRetCode pChkFolder(string strPath)
        {
            return Directory.Exists(strPath) ? clsComm.eRetCode.ok : clsComm.eRetCode.failed;
        }

        /// <summary>
        /// Delete a file (a file in use stays).
        /// </summary>
        /// <param name="strPath"></param>
        public void pDeleteFile(string strPath)
        {
            try
            {
                File.Delete(strPath);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Extension of a file with the dot ("" where none).
        /// </summary>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public string pGetFile2Excetnd(string strFile)
        {
            return Path.GetExtension(strFile);
        }

        /// <summary>
        /// Replace the characters not allowed in a file name.
        /// </summary>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public string pReplaceFileName2InvalidChar(string strFile)
        {
            foreach (char cInvalid in Path.GetInvalidFileNameChars())
            {
                strFile = strFile.Replace(cInvalid, '_');
            }
            return strFile;
        }

        /// <summary>
        /// Folder part of a file path ("" where none).
        /// </summary>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public string pGetFileFull2PathName(string strFile)
        {
            return Path.GetDirectoryName(strFile) ?? "";
        }

        /// <summary>
        /// File name part of a file path.
        /// </summary>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public string pGetFileFull2FileName(string strFile)
        {
            return Path.GetFileName(strFile);
        }

        /// <summary>
        /// Desktop folder, created where missing.
        /// </summary>
        /// <returns></returns>
        public string pGetPath2DeskTop()
        {
            string strPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolderOption.Create);

            pCreateFolder(strPath);

            return strPath;
        }

        /// <summary>
        /// Settings folder: (AppData Roaming)\Galratec\(exe name), created where missing.
        /// </summary>
        /// <returns></returns>
        public string pGetPath2AppDataRoamingGalratecAppExeRoute()
        {
            string strPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Galratec");

            strPath = Path.Combine(strPath, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name);
            pCreateFolder(strPath);

            return strPath;
        }
    }
}
