/*
 * Scans the 255 addresses of one three-octet network prefix and shows the results in a grid with
 * one row per last octet, 0 to 254. netSerch starts one background thread per address through
 * clsNetSearch and polls its thread counter until it reaches zero. GetSerchStatusFromFile then
 * rebuilds the grid from every file found under trace\<prefix> in the executable folder. Settings,
 * and the last search time for each prefix, are kept in small "KEY:value" ini files that are
 * restored on Load and saved on closing. A timer can repeat the search every few minutes, and the
 * grid can be exported to an Excel workbook or a tab-separated file. A "/S:AUTO" switch runs one
 * search and one export and then exits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using System.Runtime.InteropServices;
using System.Threading;

using nasubycomm;

using Excel = Microsoft.Office.Interop.Excel;

namespace dalteNix
{
    /// <summary>
    /// Everything here runs on the UI thread except the per-address search threads. The fields
    /// below are shared by all handlers and helpers, and long steps call Application.DoEvents so
    /// the window keeps painting while they run.
    /// </summary>
    public class frmNetSearch : Form
    {

        #region   SendARP Declare (at GetMacAddress)
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        static extern int SendARP(int DestIP, int SrcIp, [Out] byte[] pMacAddr, ref int PhyAddrLen);
        #endregion

        #region  param declare.

        //*************************************
        //   Class   
        //*************************************
        clsComm cComm = new clsComm();
        clsCommForm cCommForm = new clsCommForm();
        clsFile cFile = new clsFile();
        clsWinApi cWinApi = new clsWinApi();




        //******************************
        //　Constant
        //******************************
        private const string mMSG_NO = "<non>";                            // msg - None.

        /// <summary>
        /// Each column constant is used both as a cell index and as the position at which GridIni
        /// adds that column, so every constant equals its column's index. The switch in GridIni and
        /// every objGrid[col, row] access depend on this, so a new column must be added at the
        /// position given by its constant.
        /// </summary>
        private const int COL_STATUS = 0;                                           // Column - Status          (ARP Status)
        private const int COL_IP4 = 1;                                              // Column - iP4 Address
        private const int COL_HOSTNAME = 2;                                         // Column - Host Name
        private const int COL_MACADDR = 3;                                          // Column - MAC Address
        private const int COL_VENDERNAME = 4;                                       // Column - mac(24bit,900 manufacturers )
        private const int COL_TIME = 5;                                             // Column - Time            (arp - execute time)
        private const int COL_PING = 6;                                             // Column - ping status     (ping - execute status)

        /// <summary>
        /// Loops run from 0 to mIP_MAX inclusive, which gives 255 rows numbered 0 to 254. Each row
        /// index equals the last octet it stands for, so row 7 holds prefix + ".007".
        /// </summary>
        private const int mIP_MAX = 254;                                            // max 2nd addr

        /// <summary>
        /// Folder under the executable path that holds one subfolder per searched prefix, such as
        /// trace\10.0.5. SetSearchIPList lists these subfolders and cmdClear_Click deletes one of
        /// them.
        /// </summary>
        private const string mPATH_TRACE = "trace";


        #region  Control.

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.DataGridView objGrid;
        private System.Windows.Forms.StatusStrip objStatus;
        private System.Windows.Forms.Button cmdSerch;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ToolStripProgressBar objProgressBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbIP;
        private System.Windows.Forms.Label lblSearchAddress;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripStatusLabel lblMessageStatus;
        private System.Windows.Forms.Label lblVender;
        private System.Windows.Forms.Button cmdExcel;
        private System.Windows.Forms.ToolTip objtoolTip;
        private System.Windows.Forms.CheckBox chkCSV;
        private System.Windows.Forms.TextBox txtFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblDateTime;
        private System.Windows.Forms.Button cmdClear;
        private System.Windows.Forms.Label lblNextTime;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkTimer;
        private System.Windows.Forms.Panel panTimer;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtInterval;
        private System.Windows.Forms.Timer objTimer;
        private System.Windows.Forms.ContextMenuStrip objMenu;
        private System.Windows.Forms.ToolStripMenuItem objMenuARPA;
        private System.Windows.Forms.ToolStripMenuItem objMenuARPD;
        private System.Windows.Forms.Button cmdRefresh;
        private System.Windows.Forms.Button cmdOpen;
        private System.Windows.Forms.Label lblOKCount;
        private System.Windows.Forms.Label lable6;
        private System.Windows.Forms.TextBox txtPathCurr;
        private System.Windows.Forms.Button cmdSelectSearchIP;
        private System.Windows.Forms.Panel panSelectSearchIP;
        private System.Windows.Forms.ListBox lstSearchIP;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button cmdClosePanel;
        private System.Windows.Forms.Button cmdSelect;
        #endregion

        // flag

        private bool mActivate = false;
        /// <summary>
        /// True only while frmNetSerch_Load runs, so that restoring the combo selection there does
        /// not make cmbIP_SelectedIndexChanged reload the grid.
        /// </summary>
        private bool mbolLoad = false;

        /// <summary>
        /// Set from the command line in frmNetSerch_Activated. When true, the export paths skip
        /// their dialogs, output goes to the executable folder by default, and FormClosing saves
        /// nothing.
        /// </summary>
        private bool mbolAutoRun = false;           // param  (/S:AUTO)
        private bool mbolSearch = false;

        /// <summary>
        /// Full path of the last export. cmdOpen_Click opens this file instead of the name in
        /// txtFile, as long as the file still exists.
        /// </summary>
        private string mstrFileOutPut = "";
        
        /// <summary>
        /// Output file given by a FILE: argument, stored lowercased. When empty,
        /// GetPutFileFolderName builds a file name from the prefix and the current time.
        /// </summary>
        private string mFile_Put = "";

        // MAC Vender
        private List<clsComm.pinfLan> mNetinfo = new List<clsComm.pinfLan>();
        /// <summary>
        /// Filled once by GetMacVender and searched linearly by GetVenderName. mGetVender records
        /// that the load has already been attempted.
        /// </summary>
        private List<minfMacVender> mMacVender = new List<minfMacVender>();
        
        // ini ok
        private bool mGetVender = false;

        #endregion


        #region Initial.

        /// <summary>
        /// Constructor
        /// </summary>
        public frmNetSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, the timer and the context menu, because all three were
            // created with it as their container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNetSearch));
            this.objGrid = new System.Windows.Forms.DataGridView();
            this.objMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.objMenuARPA = new System.Windows.Forms.ToolStripMenuItem();
            this.objMenuARPD = new System.Windows.Forms.ToolStripMenuItem();
            this.objStatus = new System.Windows.Forms.StatusStrip();
            this.objProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.lblMessageStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.cmdClose = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbIP = new System.Windows.Forms.ComboBox();
            this.lblSearchAddress = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblVender = new System.Windows.Forms.Label();
            this.objtoolTip = new System.Windows.Forms.ToolTip(this.components);
            this.chkCSV = new System.Windows.Forms.CheckBox();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.cmdClear = new System.Windows.Forms.Button();
            this.chkTimer = new System.Windows.Forms.CheckBox();
            this.lblDateTime = new System.Windows.Forms.Label();
            this.lblNextTime = new System.Windows.Forms.Label();
            this.txtInterval = new System.Windows.Forms.TextBox();
            this.cmdRefresh = new System.Windows.Forms.Button();
            this.cmdExcel = new System.Windows.Forms.Button();
            this.cmdSerch = new System.Windows.Forms.Button();
            this.cmdOpen = new System.Windows.Forms.Button();
            this.cmdSelectSearchIP = new System.Windows.Forms.Button();
            this.cmdSelect = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panTimer = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.objTimer = new System.Windows.Forms.Timer(this.components);
            this.lblOKCount = new System.Windows.Forms.Label();
            this.lable6 = new System.Windows.Forms.Label();
            this.txtPathCurr = new System.Windows.Forms.TextBox();
            this.panSelectSearchIP = new System.Windows.Forms.Panel();
            this.cmdClosePanel = new System.Windows.Forms.Button();
            this.lstSearchIP = new System.Windows.Forms.ListBox();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.objGrid)).BeginInit();
            this.objMenu.SuspendLayout();
            this.objStatus.SuspendLayout();
            this.panTimer.SuspendLayout();
            this.panSelectSearchIP.SuspendLayout();
            this.SuspendLayout();
            // 
            // objGrid
            // 
            this.objGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.objGrid.ContextMenuStrip = this.objMenu;
            this.objGrid.Location = new System.Drawing.Point(4, 91);
            this.objGrid.Name = "objGrid";
            this.objGrid.RowTemplate.Height = 21;
            this.objGrid.Size = new System.Drawing.Size(776, 334);
            this.objGrid.TabIndex = 0;
            // 
            // objMenu
            // 
            this.objMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.objMenuARPA,
            this.objMenuARPD});
            this.objMenu.Name = "objMenu";
            this.objMenu.Size = new System.Drawing.Size(183, 48);
            this.objMenu.Text = "ARP -a";
            // 
            // objMenuARPA
            // 
            this.objMenuARPA.Name = "objMenuARPA";
            this.objMenuARPA.Size = new System.Drawing.Size(182, 22);
            this.objMenuARPA.Text = "ARP -a -N (Select IP)";
            this.objMenuARPA.Click += new System.EventHandler(this.objMenuARPA_Click);
            // 
            // objMenuARPD
            // 
            this.objMenuARPD.Name = "objMenuARPD";
            this.objMenuARPD.Size = new System.Drawing.Size(182, 22);
            this.objMenuARPD.Text = "ARP -d (Select IP)";
            this.objMenuARPD.Click += new System.EventHandler(this.objMenuARPD_Click);
            // 
            // objStatus
            // 
            this.objStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.objProgressBar,
            this.lblMessageStatus});
            this.objStatus.Location = new System.Drawing.Point(0, 428);
            this.objStatus.Name = "objStatus";
            this.objStatus.Size = new System.Drawing.Size(800, 22);
            this.objStatus.TabIndex = 1;
            this.objStatus.Text = "statusStrip1";
            // 
            // objProgressBar
            // 
            this.objProgressBar.Name = "objProgressBar";
            this.objProgressBar.Size = new System.Drawing.Size(100, 16);
            // 
            // lblMessageStatus
            // 
            this.lblMessageStatus.BackColor = System.Drawing.Color.Navy;
            this.lblMessageStatus.ForeColor = System.Drawing.Color.White;
            this.lblMessageStatus.Name = "lblMessageStatus";
            this.lblMessageStatus.Size = new System.Drawing.Size(12, 17);
            this.lblMessageStatus.Text = "-";
            // 
            // cmdClose
            // 
            this.cmdClose.BackColor = System.Drawing.Color.Silver;
            this.cmdClose.Location = new System.Drawing.Point(736, 2);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(52, 37);
            this.cmdClose.TabIndex = 3;
            this.cmdClose.TabStop = false;
            this.cmdClose.Text = "Close";
            this.objtoolTip.SetToolTip(this.cmdClose, "Close App");
            this.cmdClose.UseVisualStyleBackColor = false;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = System.Drawing.Color.Yellow;
            this.lblMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblMessage.Location = new System.Drawing.Point(254, 193);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(290, 26);
            this.lblMessage.TabIndex = 4;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "IP ADDRESS";
            // 
            // cmbIP
            // 
            this.cmbIP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbIP.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cmbIP.FormattingEnabled = true;
            this.cmbIP.Location = new System.Drawing.Point(105, 11);
            this.cmbIP.Name = "cmbIP";
            this.cmbIP.Size = new System.Drawing.Size(105, 20);
            this.cmbIP.TabIndex = 6;
            this.objtoolTip.SetToolTip(this.cmbIP, "Select IP Address ");
            this.cmbIP.SelectedIndexChanged += new System.EventHandler(this.cmbIP_SelectedIndexChanged);
            // 
            // lblSearchAddress
            // 
            this.lblSearchAddress.BackColor = System.Drawing.Color.Navy;
            this.lblSearchAddress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSearchAddress.ForeColor = System.Drawing.Color.White;
            this.lblSearchAddress.Location = new System.Drawing.Point(105, 40);
            this.lblSearchAddress.Name = "lblSearchAddress";
            this.lblSearchAddress.Size = new System.Drawing.Size(105, 20);
            this.lblSearchAddress.TabIndex = 7;
            this.lblSearchAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 44);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 8;
            this.label3.Text = "Search ADDRESS";
            // 
            // lblVender
            // 
            this.lblVender.BackColor = System.Drawing.Color.Red;
            this.lblVender.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblVender.ForeColor = System.Drawing.Color.White;
            this.lblVender.Location = new System.Drawing.Point(492, 4);
            this.lblVender.Name = "lblVender";
            this.lblVender.Size = new System.Drawing.Size(122, 33);
            this.lblVender.TabIndex = 9;
            this.lblVender.Text = "Vender File None";
            this.lblVender.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // chkCSV
            // 
            this.chkCSV.AutoSize = true;
            this.chkCSV.Location = new System.Drawing.Point(622, 43);
            this.chkCSV.Name = "chkCSV";
            this.chkCSV.Size = new System.Drawing.Size(84, 16);
            this.chkCSV.TabIndex = 11;
            this.chkCSV.TabStop = false;
            this.chkCSV.Text = "Format CSV";
            this.objtoolTip.SetToolTip(this.chkCSV, "CSV File is <TAB> Sepaleter");
            this.chkCSV.UseVisualStyleBackColor = true;
            this.chkCSV.CheckedChanged += new System.EventHandler(this.chkCSV_CheckedChanged);
            // 
            // txtFile
            // 
            this.txtFile.BackColor = System.Drawing.Color.Green;
            this.txtFile.ForeColor = System.Drawing.Color.White;
            this.txtFile.Location = new System.Drawing.Point(241, 41);
            this.txtFile.Name = "txtFile";
            this.txtFile.ReadOnly = true;
            this.txtFile.Size = new System.Drawing.Size(326, 19);
            this.txtFile.TabIndex = 12;
            this.objtoolTip.SetToolTip(this.txtFile, "FIleName");
            // 
            // cmdClear
            // 
            this.cmdClear.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.cmdClear.Location = new System.Drawing.Point(736, 43);
            this.cmdClear.Name = "cmdClear";
            this.cmdClear.Size = new System.Drawing.Size(52, 18);
            this.cmdClear.TabIndex = 15;
            this.cmdClear.TabStop = false;
            this.cmdClear.Text = "Clear";
            this.objtoolTip.SetToolTip(this.cmdClear, "Clear History for Search");
            this.cmdClear.UseVisualStyleBackColor = false;
            this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
            // 
            // chkTimer
            // 
            this.chkTimer.AutoSize = true;
            this.chkTimer.Location = new System.Drawing.Point(241, 66);
            this.chkTimer.Name = "chkTimer";
            this.chkTimer.Size = new System.Drawing.Size(72, 16);
            this.chkTimer.TabIndex = 18;
            this.chkTimer.TabStop = false;
            this.chkTimer.Text = "Timer On";
            this.objtoolTip.SetToolTip(this.chkTimer, "Run Regularly");
            this.chkTimer.UseVisualStyleBackColor = true;
            this.chkTimer.CheckedChanged += new System.EventHandler(this.chkTimer_CheckedChanged);
            // 
            // lblDateTime
            // 
            this.lblDateTime.BackColor = System.Drawing.Color.Navy;
            this.lblDateTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblDateTime.ForeColor = System.Drawing.Color.White;
            this.lblDateTime.Location = new System.Drawing.Point(105, 63);
            this.lblDateTime.Name = "lblDateTime";
            this.lblDateTime.Size = new System.Drawing.Size(130, 20);
            this.lblDateTime.TabIndex = 14;
            this.lblDateTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.objtoolTip.SetToolTip(this.lblDateTime, " Previus Time for Serach");
            // 
            // lblNextTime
            // 
            this.lblNextTime.BackColor = System.Drawing.Color.Navy;
            this.lblNextTime.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblNextTime.ForeColor = System.Drawing.Color.White;
            this.lblNextTime.Location = new System.Drawing.Point(67, 2);
            this.lblNextTime.Name = "lblNextTime";
            this.lblNextTime.Size = new System.Drawing.Size(130, 20);
            this.lblNextTime.TabIndex = 16;
            this.lblNextTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.objtoolTip.SetToolTip(this.lblNextTime, "Next Search Time");
            // 
            // txtInterval
            // 
            this.txtInterval.Location = new System.Drawing.Point(370, 65);
            this.txtInterval.MaxLength = 3;
            this.txtInterval.Name = "txtInterval";
            this.txtInterval.Size = new System.Drawing.Size(31, 19);
            this.txtInterval.TabIndex = 21;
            this.txtInterval.TabStop = false;
            this.txtInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.objtoolTip.SetToolTip(this.txtInterval, "Run Regularly For Minutes Interval ");
            // 
            // cmdRefresh
            // 
            this.cmdRefresh.Location = new System.Drawing.Point(216, 11);
            this.cmdRefresh.Name = "cmdRefresh";
            this.cmdRefresh.Size = new System.Drawing.Size(19, 21);
            this.cmdRefresh.TabIndex = 22;
            this.cmdRefresh.Text = "|";
            this.objtoolTip.SetToolTip(this.cmdRefresh, "Get IP Address");
            this.cmdRefresh.UseVisualStyleBackColor = true;
            this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
            // 
            // cmdExcel
            // 
            this.cmdExcel.BackColor = System.Drawing.SystemColors.Control;
            this.cmdExcel.Image = global::dalteNix.Properties.Resources.EXCEL_0;
            this.cmdExcel.Location = new System.Drawing.Point(678, 2);
            this.cmdExcel.Name = "cmdExcel";
            this.cmdExcel.Size = new System.Drawing.Size(52, 37);
            this.cmdExcel.TabIndex = 10;
            this.cmdExcel.TabStop = false;
            this.objtoolTip.SetToolTip(this.cmdExcel, "File Outputs");
            this.cmdExcel.UseVisualStyleBackColor = false;
            this.cmdExcel.Click += new System.EventHandler(this.cmdExcel_Click);
            // 
            // cmdSerch
            // 
            this.cmdSerch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.cmdSerch.Image = global::dalteNix.Properties.Resources.iexplore_20;
            this.cmdSerch.Location = new System.Drawing.Point(620, 2);
            this.cmdSerch.Name = "cmdSerch";
            this.cmdSerch.Size = new System.Drawing.Size(52, 37);
            this.cmdSerch.TabIndex = 2;
            this.cmdSerch.TabStop = false;
            this.objtoolTip.SetToolTip(this.cmdSerch, "Start Search");
            this.cmdSerch.UseVisualStyleBackColor = false;
            this.cmdSerch.Click += new System.EventHandler(this.cmdSerch_Click);
            // 
            // cmdOpen
            // 
            this.cmdOpen.Location = new System.Drawing.Point(573, 40);
            this.cmdOpen.Name = "cmdOpen";
            this.cmdOpen.Size = new System.Drawing.Size(43, 20);
            this.cmdOpen.TabIndex = 23;
            this.cmdOpen.Text = "Open";
            this.objtoolTip.SetToolTip(this.cmdOpen, "Open Folder");
            this.cmdOpen.UseVisualStyleBackColor = true;
            this.cmdOpen.Click += new System.EventHandler(this.cmdOpen_Click);
            // 
            // cmdSelectSearchIP
            // 
            this.cmdSelectSearchIP.Location = new System.Drawing.Point(216, 39);
            this.cmdSelectSearchIP.Name = "cmdSelectSearchIP";
            this.cmdSelectSearchIP.Size = new System.Drawing.Size(19, 21);
            this.cmdSelectSearchIP.TabIndex = 27;
            this.objtoolTip.SetToolTip(this.cmdSelectSearchIP, "Select IP Address");
            this.cmdSelectSearchIP.UseVisualStyleBackColor = true;
            this.cmdSelectSearchIP.Click += new System.EventHandler(this.cmdSelectSearchIP_Click);
            // 
            // cmdSelect
            // 
            this.cmdSelect.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.cmdSelect.Location = new System.Drawing.Point(120, 21);
            this.cmdSelect.Name = "cmdSelect";
            this.cmdSelect.Size = new System.Drawing.Size(52, 20);
            this.cmdSelect.TabIndex = 16;
            this.cmdSelect.TabStop = false;
            this.cmdSelect.Text = "Select";
            this.objtoolTip.SetToolTip(this.cmdSelect, "Select IP");
            this.cmdSelect.UseVisualStyleBackColor = false;
            this.cmdSelect.Click += new System.EventHandler(this.cmdSelect_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(44, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 12);
            this.label2.TabIndex = 13;
            this.label2.Text = "Date Time";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(59, 12);
            this.label4.TabIndex = 17;
            this.label4.Text = "Next Time";
            // 
            // panTimer
            // 
            this.panTimer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panTimer.Controls.Add(this.lblNextTime);
            this.panTimer.Controls.Add(this.label4);
            this.panTimer.Location = new System.Drawing.Point(404, 62);
            this.panTimer.Name = "panTimer";
            this.panTimer.Size = new System.Drawing.Size(210, 26);
            this.panTimer.TabIndex = 19;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(316, 68);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 20;
            this.label5.Text = "Interval";
            // 
            // objTimer
            // 
            this.objTimer.Tick += new System.EventHandler(this.objTimer_Tick);
            // 
            // lblOKCount
            // 
            this.lblOKCount.BackColor = System.Drawing.Color.Navy;
            this.lblOKCount.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblOKCount.ForeColor = System.Drawing.Color.White;
            this.lblOKCount.Location = new System.Drawing.Point(404, 12);
            this.lblOKCount.Name = "lblOKCount";
            this.lblOKCount.Size = new System.Drawing.Size(64, 20);
            this.lblOKCount.TabIndex = 24;
            this.lblOKCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lable6
            // 
            this.lable6.AutoSize = true;
            this.lable6.Location = new System.Drawing.Point(295, 16);
            this.lable6.Name = "lable6";
            this.lable6.Size = new System.Drawing.Size(107, 12);
            this.lable6.TabIndex = 25;
            this.lable6.Text = "Status OK Count =";
            // 
            // txtPathCurr
            // 
            this.txtPathCurr.BackColor = System.Drawing.Color.Red;
            this.txtPathCurr.ForeColor = System.Drawing.Color.White;
            this.txtPathCurr.Location = new System.Drawing.Point(105, 131);
            this.txtPathCurr.Name = "txtPathCurr";
            this.txtPathCurr.ReadOnly = true;
            this.txtPathCurr.Size = new System.Drawing.Size(545, 19);
            this.txtPathCurr.TabIndex = 26;
            // 
            // panSelectSearchIP
            // 
            this.panSelectSearchIP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panSelectSearchIP.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panSelectSearchIP.Controls.Add(this.cmdClosePanel);
            this.panSelectSearchIP.Controls.Add(this.cmdSelect);
            this.panSelectSearchIP.Controls.Add(this.lstSearchIP);
            this.panSelectSearchIP.Controls.Add(this.label6);
            this.panSelectSearchIP.Location = new System.Drawing.Point(105, 110);
            this.panSelectSearchIP.Name = "panSelectSearchIP";
            this.panSelectSearchIP.Size = new System.Drawing.Size(179, 109);
            this.panSelectSearchIP.TabIndex = 28;
            // 
            // cmdClosePanel
            // 
            this.cmdClosePanel.BackColor = System.Drawing.Color.Silver;
            this.cmdClosePanel.Location = new System.Drawing.Point(120, 47);
            this.cmdClosePanel.Name = "cmdClosePanel";
            this.cmdClosePanel.Size = new System.Drawing.Size(52, 20);
            this.cmdClosePanel.TabIndex = 17;
            this.cmdClosePanel.TabStop = false;
            this.cmdClosePanel.Text = "Close";
            this.cmdClosePanel.UseVisualStyleBackColor = false;
            this.cmdClosePanel.Click += new System.EventHandler(this.cmdClosePanel_Click);
            // 
            // lstSearchIP
            // 
            this.lstSearchIP.FormattingEnabled = true;
            this.lstSearchIP.ItemHeight = 12;
            this.lstSearchIP.Location = new System.Drawing.Point(11, 21);
            this.lstSearchIP.Name = "lstSearchIP";
            this.lstSearchIP.Size = new System.Drawing.Size(105, 76);
            this.lstSearchIP.TabIndex = 10;
            this.lstSearchIP.DoubleClick += new System.EventHandler(this.lstSearchIP_DoubleClick);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 6);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(89, 12);
            this.label6.TabIndex = 9;
            this.label6.Text = "Search ADDRESS";
            // 
            // frmNetSearch
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.panSelectSearchIP);
            this.Controls.Add(this.cmdSelectSearchIP);
            this.Controls.Add(this.txtPathCurr);
            this.Controls.Add(this.lable6);
            this.Controls.Add(this.lblOKCount);
            this.Controls.Add(this.cmdOpen);
            this.Controls.Add(this.cmdRefresh);
            this.Controls.Add(this.txtInterval);
            this.Controls.Add(this.panTimer);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.chkTimer);
            this.Controls.Add(this.lblVender);
            this.Controls.Add(this.cmdClear);
            this.Controls.Add(this.lblDateTime);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.chkCSV);
            this.Controls.Add(this.cmdExcel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblSearchAddress);
            this.Controls.Add(this.cmbIP);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdSerch);
            this.Controls.Add(this.objStatus);
            this.Controls.Add(this.objGrid);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmNetSearch";
            this.Text = "netSearch (ARP)";
            this.Activated += new System.EventHandler(this.frmNetSerch_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmNetSerch_FormClosing);
            this.Load += new System.EventHandler(this.frmNetSerch_Load);
            this.Resize += new System.EventHandler(this.frmNetSerch_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.objGrid)).EndInit();
            this.objMenu.ResumeLayout(false);
            this.objStatus.ResumeLayout(false);
            this.objStatus.PerformLayout();
            this.panTimer.ResumeLayout(false);
            this.panTimer.PerformLayout();
            this.panSelectSearchIP.ResumeLayout(false);
            this.panSelectSearchIP.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        #region Event.

        /// <summary>
        ///  FormClosing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmNetSerch_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Settings are saved only in interactive runs, so a /S:AUTO run never overwrites the
            // user's last choices. The per-prefix file is named from lblSearchAddress, so it is
            // written while that label still holds the prefix.
            if (!mbolAutoRun)
            {
                cCommForm.pGetSaveFormSetting(this, clsComm.eGetSave.eSave, true);

                GetSaveFormControl(clsComm.eGetSave.eSave);

                GetSaveFormControlSearchIP(clsComm.eGetSave.eSave);
            }
        }
        /// <summary>
        /// Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmNetSerch_Load(object sender, EventArgs e)
        {

            this.Text = this.Text + " ver:" + cComm.pGetAppVersio();

            // Suppresses cmbIP_SelectedIndexChanged until the end of this method, because both
            // SetIpAddress and GetSaveFormControl change the combo selection.
            mbolLoad = true;

            cCommForm.pGetSaveFormSetting(this, clsComm.eGetSave.eGet, true);

            lblMessage.Visible = false;

            objProgressBar.Visible = false;

            lblMessageStatus.Visible = false;

            lblVender.Visible = false;

            // Export stays disabled until frmNetSerch_Activated finds at least one OK row.
            cmdExcel.Enabled = false;

            // txtFile appears only when frmNetSerch_Activated reads a FILE: argument.
            txtFile.Visible = false;
            panTimer.Enabled = false;

            // txtPathCurr is never shown; it only carries the current result folder between the
            // per-prefix ini file and the loaders.
            txtPathCurr.Visible = false;
            
            // The timer ticks once a second. objTimer_Tick only compares the clock with
            // lblNextTime, so the real interval is the number of minutes in txtInterval.
            objTimer.Interval = 1000;

            // The combo must be filled before GetSaveFormControl restores SELECT_IP. cmbIP is a
            // DropDownList, so it can only take a text that matches one of its items.
            SetIpAddress();

            // Creates the columns only; the rows are added later in Activated, once
            // lblSearchAddress has been restored.
            GridIni(false);

            // The control file lists INTERVAL before TIMER. Because of that order, the saved
            // interval is already in txtInterval when restoring chkTimer fires CalcNextTime.
            GetSaveFormControl(clsComm.eGetSave.eGet);

            // Must come after GetSaveFormControl, because the per-prefix file name is built from
            // the lblSearchAddress value that SEARCIP has just restored. This call supplies the
            // last search time and the txtPathCurr folder used in Activated.
            GetSaveFormControlSearchIP(clsComm.eGetSave.eGet);

            // Places the prefix-selection panel under the search-address row and keeps it hidden
            // until cmdSelectSearchIP_Click toggles it.
            panSelectSearchIP.Top = 62;
            panSelectSearchIP.Left = 91;
            panSelectSearchIP.Visible = false;

            // IP Search Button
            cmdSerch.BringToFront();

            cmdExcel.BringToFront();

            cmdClose.BringToFront();

            // Applies the size-dependent layout once for the restored form size.
            frmNetSerch_Resize(sender, e);

            mbolLoad = false;
        }

        /// <summary>
        ///  Activate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmNetSerch_Activated(object sender, System.EventArgs e)
        {
            // Activated fires every time the window gains focus, so mActivate limits this startup
            // work to the first activation.
            if (!mActivate)
            {

                string strExt = "";

                mActivate = true;

                // Element 0 is the program itself. Switches therefore start at index 1, and a
                // length of 1 means there are none.
                string[] strArgs = System.Environment.GetCommandLineArgs();

                if (strArgs.Length == 1)
                {
                    // No Param
                }
                else if(strArgs.Length >= 2)
                {
                    mFile_Put = "";

                    for (int i = 1; i <= strArgs.Length - 1; i++)
                    {
                        switch (strArgs[i].ToUpper())
                        {
                            // The argument is compared after uppercasing, so "/s:auto" also works.
                            case "/S:AUTO":

                                mbolAutoRun = true;
                                break;


                            default:

                                // FILE: may appear anywhere in the argument. The argument is
                                // uppercased, FILE: is removed and the rest is lowercased, so
                                // "File:D:\Out\Scan.CSV" becomes "d:\out\scan.csv".
                                if (strArgs[i].ToUpper().IndexOf("FILE:") > -1)
                                {
                                    mFile_Put = strArgs[i].ToUpper().Replace("FILE:", "").ToLower();

                                    strExt = cFile.pGetFile2Excetnd(mFile_Put).ToUpper();

                                    // The CSV checkbox changes only when the file has an
                                    // extension: ".CSV" checks it and any other extension clears
                                    // it. With no extension, the restored setting is kept.
                                    if (strExt.Length != 0)
                                    {
                                        if (strExt == ".CSV")
                                        {
                                            chkCSV.Checked = true;
                                        }
                                        else
                                        {
                                            chkCSV.Checked = false;
                                        }
                                    }
                                    txtFile.Text = " " + mFile_Put;

                                    // The Open button becomes visible together with the file box.
                                    txtFile.Visible = true;

                                    cmdOpen.Visible = txtFile.Visible;
                                }
                                break;
                        }
                    }
                    
                    // An automatic run minimizes the window and stops the timer so no scheduled
                    // search can fire. It then searches, exports and exits, and the return skips
                    // the normal startup reading below.
                    if (mbolAutoRun)
                    {
                        WindowState = FormWindowState.Minimized;

                        chkTimer.Checked = false;
                        objTimer.Enabled = false;


                        // The search runs to completion before returning, so the export below sees
                        // the finished grid.
                        cmdSerch_Click(sender, e);


                        cmdExcel_Click(sender, e);

                        
                        // Application.Exit raises FormClosing, where mbolAutoRun stops the
                        // settings from being saved.
                        System.Windows.Forms.Application.Exit();
                        return;
                    }
                }

                this.Focus();

                // Lets the window paint before the blocking work below starts.
                System.Windows.Forms.Application.DoEvents();
                cCommForm.pShowLabel(this, lblMessage, true, "Reading Previous Value....");
                cCommForm.pEnabledButton(this, false);

                // Result folder restored from the per-prefix ini file; it is empty when no such
                // file exists.
                string strPath = txtPathCurr.Text;

                cFile.pCreateFolder(strPath);

                // Vendor data is loaded only once per run. netSerch repeats this check because the
                // automatic path returns before reaching this point.
                if (!mGetVender)
                {
                    System.Windows.Forms.Application.DoEvents();
                    GetMacVender();
                }

                // Rebuilds the 255 placeholder rows for the restored prefix, so that result files
                // can then be applied to them by row index.
                GridIni(true);
                GetSerchStatusFromFile(strPath);

                cCommForm.pShowLabel(this, lblMessage, false, "");
                cCommForm.pEnabledButton(this, true);

                // Export is enabled only when the loaded OK count is above zero.
                if (cComm.pIn2Number(lblOKCount.Text) == 0)
                {
                    cmdExcel.Enabled = false;
                }
                else
                {
                    cmdExcel.Enabled = true;
                }


            }
        }

        /// <summary>
        /// Resize
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmNetSerch_Resize(object sender, System.EventArgs e)
        {
            // Keeps a margin on the right and bottom equal to the grid's left offset. With a
            // client width of 800 and objGrid.Left at 4, the grid becomes 800 − 4 − 4 = 792 wide.
            clsWh objWh = cCommForm.pGetFormClientSize(this);

            int intLeft = objGrid.Left;

            objGrid.Width = objWh.w - objGrid.Left - intLeft;
            objGrid.Height = objWh.h - objGrid.Top - objStatus.Height - intLeft;


            // Close, Excel and Search are chained leftwards from the grid's right edge, with the
            // same margin between each. chkCSV and cmdClear line up under the buttons above them.
            cmdClose.Left = objGrid.Left + objGrid.Width - cmdClose.Width;

            cmdExcel.Left = cmdClose.Left - intLeft - cmdExcel.Width;

            cmdSerch.Left = cmdExcel.Left - intLeft - cmdSerch.Width;

            chkCSV.Left = cmdSerch.Left;

            cmdClear.Left = cmdClose.Left;

        }


        /// <summary>
        /// Close Button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdClose_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Application.Exit();
        }
        /// <summary>
        /// Serch Button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdSerch_Click(object sender, System.EventArgs e)
        {
            // There is nothing to search when no address is selected or when only the "<non>"
            // placeholder is present.
            if (cmbIP.Text.Length == 0)
            {
                return;
            }

            if (cmbIP.Text == mMSG_NO)
            {
                return;
            }


            // Saves the timer's state and stops it, so a tick cannot start a second search while
            // netSerch calls DoEvents. The state is put back at the end.
            bool bolTimer = objTimer.Enabled;

            objTimer.Enabled = false;


            cCommForm.pEnabledButton(this, false);
            cCommForm.pShowLabel(this, lblMessage, true, "Seraching...");

            netSerch();

            cCommForm.pShowLabel(this, lblMessage, false, "");
            cCommForm.pEnabledButton(this, true);

            // A manual search also restarts the countdown, so the next timed run comes one full
            // interval after this one.
            if (chkTimer.Checked)
            {
                CalcNextTime();
            }

            objTimer.Enabled = bolTimer;

        }
        /// <summary>
        /// Excel Button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdExcel_Click(object sender, System.EventArgs e)
        {
            string strExcelFileName;

            // With no rows there is nothing to export. Once GridIni(true) has run, the grid always
            // has 255 rows.
            if (objGrid.Rows.Count == 0)
            {
                return;
            }


            bool bolTimer = objTimer.Enabled;

            objTimer.Enabled = false;


            cCommForm.pEnabledButton(this, false);
            cCommForm.pShowLabel(this, lblMessage, true, "File Outputing...");

            // The header is the prefix plus ".x", so " 10.0.5" gives "10.0.5.x". The Excel export
            // also uses it as the sheet name.
            strExcelFileName = lblSearchAddress.Text.Trim() + ".x";


            if (!chkCSV.Checked)
            {
                PutGrid2Excel(objGrid, strExcelFileName);
            }
            else
            {
                PutGrid2CSV(objGrid, strExcelFileName);
            }


            cCommForm.pShowLabel(this, lblMessage, false, "");
            cCommForm.pEnabledButton(this, true);

            // The next time is recomputed only if the timer was running, which restarts the
            // countdown after a possibly long export.
            if (bolTimer)
            {
                CalcNextTime();
            }

            objTimer.Enabled = bolTimer;
        }


        /// <summary>
        /// Clear Button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdClear_Click(object sender, EventArgs e)
        {
            // With no prefix the path would be the trace folder itself, so nothing is deleted.
            if (lblSearchAddress.Text.Trim().Length == 0)
            {
                return;
            }

            string strPath = cFile.pAddPathFile(cFile.pGetExePath(), mPATH_TRACE);

            string strMsg = "Clear History\r\n" + lblSearchAddress.Text.Trim();

            // Delete Folder IP3 
            strPath = cFile.pAddPathFile(strPath, lblSearchAddress.Text.Trim());

            DialogResult iRet = MessageBox.Show(this, strMsg, "Verification", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (iRet == DialogResult.No)
            {
                return;
            }
            // After confirmation, only the prefix folder is deleted. The per-prefix ini file and
            // the rows shown in the grid are left unchanged.
            cFile.pDeleteFolder(strPath);
        }

        /// <summary>
        /// Open Folder. button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdOpen_Click(object sender, System.EventArgs e)
        {
            clsComm.eRetCode eRet = clsComm.eRetCode.failed;

            if (txtFile.Text.Length == 0)
            {
                return;
            }

            string strFileName = txtFile.Text.Trim();

            // An empty mstrFileOutPut, or one whose file is missing, keeps the name from txtFile;
            // an existing last export is preferred.
            if (mstrFileOutPut.Length == 0)
            {

            }
            else
            {
                eRet = cFile.pChkFile( mstrFileOutPut);

                if (eRet == clsComm.eRetCode.failed)
                {

                }
                else
                {
                    strFileName = mstrFileOutPut;
                }
            }
            
            // Whichever name was chosen must exist; otherwise a warning is shown and nothing
            // opens.
            eRet = cFile.pChkFile( strFileName );

            if (eRet == clsComm.eRetCode.failed)
            {
                string strMsg = "Not Find is File";
                MessageBox.Show(this, strMsg, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            cComm.pRunWithSssociatedExtension(strFileName);
        }

        /// <summary>
        /// IP Address Refreash. button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdRefresh_Click(object sender, System.EventArgs e)
        {
            SetIpAddress();
            cmbIP.Focus();
        }


        /// <summary>
        /// Button of Select Search IP.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdSelectSearchIP_Click(object sender, EventArgs e)
        {
            // The button toggles the panel. The list is rebuilt each time the panel opens, so
            // newly created prefix folders appear.
            panSelectSearchIP.Visible = !panSelectSearchIP.Visible;

            if (panSelectSearchIP.Visible)
            {
                SetSearchIPList();
                lstSearchIP.Focus();
            }
        }


        /// <summary>
        ///  Select button of Select Search IP panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdSelect_Click(object sender, EventArgs e)
        {
            // The placeholder shown when trace has no subfolders cannot be selected.
            if (lstSearchIP.Text == mMSG_NO)
            {
                return;
            }


            string strIpOld = lblSearchAddress.Text.Trim();

            string strSelectIP = lstSearchIP.Text.Trim();

            // List entries are three zero-padded octets such as "010.000.005". Appending ".1"
            // makes a four-part address that getSearchIP accepts, and its rIP3Num output "10.0.5"
            // is the unpadded folder name.
            string strIP4 = strSelectIP.Trim() + ".1";
            string strIp3 = "";
            string strIp3Org = "";

            getSearchIP(strIP4, ref strIp3, ref strIp3Org);

            // Choosing the prefix already shown does nothing and leaves the panel open.
            if (strIpOld == strIp3Org)
            {
                return;
            }
            panSelectSearchIP.Visible = false;


            // Status and Timer para Off
            cCommForm.pShowLabel(this, lblMessage, true, "Reading...");
            cCommForm.pEnabledButton(this, false);


            // label to  Org
            lblSearchAddress.Text = " " + strIp3Org.Trim();

            // Get path in paste Search 
            string strPath = cFile.pAddPathFile(cFile.pGetExePath(), mPATH_TRACE);
            // Uses the same folder layout that netSerch creates: trace\<unpadded prefix>.
            strPath = cFile.pAddPathFile(strPath, strIp3Org);

            // Loads the saved search time for the newly chosen prefix, so it must follow the label
            // update. It clears txtPathCurr, which the next line then sets from strPath.
            GetSaveFormControlSearchIP(clsComm.eGetSave.eGet);


            // txtPathCurr
            txtPathCurr.Text = strPath;

            // Row times are compared with lblDateTime, so rows from this prefix's last search are
            // shown as current and older rows turn gray.
            GridIni(true);
            GetSerchStatusFromFile(strPath);


            cCommForm.pShowLabel(this, lblMessage, false, "Seraching...");
            cCommForm.pEnabledButton(this, true);


        }

        /// <summary>
        /// IPList DoubleCicik
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstSearchIP_DoubleClick(object sender, EventArgs e)
        {
            // A double-click does exactly what the Select button does.
            cmdSelect_Click(sender, e);
        }
        /// <summary>
        /// Close IP Panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdClosePanel_Click(object sender, EventArgs e)
        {
            panSelectSearchIP.Visible = false;
            cmbIP.Focus();
        }


        /// <summary>
        /// CSV Format.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkCSV_CheckedChanged(object sender, EventArgs e)
        {
            if (chkCSV.Checked)
            {
                chkCSV.BackColor = Color.LightGreen;
            }
            else
            {
                chkCSV.BackColor = this.BackColor;
            }

        }

        /// <summary>
        /// Timer On.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkTimer_CheckedChanged(object sender, EventArgs e)
        {
            // Turning the timer on fixes the next run time from txtInterval at once and then
            // starts the one-second ticks.
            if (chkTimer.Checked)
            {
                chkTimer.BackColor = Color.LightGreen;
                panTimer.Enabled = true;

                CalcNextTime();


                objTimer.Enabled = true;
            }
            else
            {
                chkTimer.BackColor = this.BackColor;
                panTimer.Enabled = false;

                objTimer.Enabled = false;
            }

            // The interval can be edited only while the timer is off, so a running schedule always
            // uses the value it started with.
            txtInterval.Enabled = !panTimer.Enabled;

        }


        /// <summary>
        /// Timer Event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void objTimer_Tick(object sender, EventArgs e)
        {
            // lblNextTime is the only record of the schedule. If it is empty or not a date, a
            // fresh time is computed and this tick does nothing else.
            string strNext = lblNextTime.Text;

            if (strNext.Length == 0)
            {
                CalcNextTime();
                return;
            }

            if (!clsComm.pisDate(strNext))
            {
                CalcNextTime();
                return;
            }

            try
            {
                DateTime dNext = DateTime.Parse(strNext);

                DateTime dKey = DateTime.Now;

                // Fires once the scheduled time has passed. With a 5-minute interval set at
                // 10:00:00, the first tick after 10:05:00 starts the search.
                if (dNext < dKey)
                {
                    cCommForm.pShowLabel(this, lblMessage, true, "Seraching...");
                    cCommForm.pEnabledButton(this, false);

                    // The timer is stopped during the search so ticks cannot pile up while
                    // DoEvents runs inside netSerch. The next time is computed after the search
                    // ends, so the interval counts from the end of the run.
                    objTimer.Enabled = false;
                    netSerch();

                    CalcNextTime();

                    objTimer.Enabled = true;
                    cCommForm.pShowLabel(this, lblMessage, false, "");
                    cCommForm.pEnabledButton(this, true);
                }
            }
            catch
            {
            }


        }


        /// <summary>
        /// IP change of combobox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbIP_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // Ignored while Load restores the selection.
            if (mbolLoad)
            {
                return;
            }


            // The context-menu caption follows the selected address; with the placeholder selected
            // it shows the plain "arp -a" form.
            if (cmbIP.Text == mMSG_NO)
            {
                objMenuARPA.Text = "arp -a";
                return;
            }
            else
            {
                objMenuARPA.Text = "arp -a -N " + cmbIP.Text;
            }

            string strIpOld = lblSearchAddress.Text.Trim();

            string strSelectIP = cmbIP.Text;
            string strIp3 = "";
            string strIp3Org = "";
            string strPath = cFile.pAddPathFile(cFile.pGetExePath(), mPATH_TRACE);

            // getSearchIP returns the padded and unpadded three-octet prefix of the selected
            // address. If it fails, the search address is cleared.
            bool bolFind = getSearchIP(strSelectIP, ref strIp3, ref strIp3Org);

            if (!bolFind)
            {
                lblSearchAddress.Text = "";
                return;
            }
            lblSearchAddress.Text = " " + strIp3Org;

            // The grid is rebuilt and reloaded from trace\<prefix> only when the first three
            // octets change. Picking another address with the same prefix keeps the current rows.
            if (strIpOld != strIp3Org)
            {
                GridIni(true);

                strPath = cFile.pAddPathFile(strPath, strIp3Org);
                GetSerchStatusFromFile(strPath);
            }

        }

        /// <summary>
        ///  Click.Context Menu "arp -a -N" (IP in combobox IP)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void objMenuARPA_Click(object sender, EventArgs e)
        {
            // With no usable selection the command lists every interface; otherwise "-N <address>"
            // limits the listing to that interface. The batch file runs without elevation or a
            // leading pause and waits for a key at the end.
            string strCmd = "ARP -a ";

            if (cmbIP.Text.Length == 0 || cmbIP.Text == mMSG_NO)
            {

            }
            else
            {
                strCmd = strCmd + " -N " + cmbIP.Text;
            }

            // Bat put
            ExecuteBatFile(strCmd, "", false, 0, false );


        }

        /// <summary>
        /// Click.Context Menu "arp -d [IP] ( grid Select Row  IP)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void objMenuARPD_Click(object sender, EventArgs e)
        {

            string strIP4 = cComm.pIn2String(  objGrid[COL_IP4 , objGrid.CurrentRow.Index].Value );
            char[] cP = {'.'};
            string[] strP = strIP4.Split(cP);

            // Anything other than four dot-separated parts is ignored.
            if (strP.Length != 4)
            {
                return;
            }

            // max 254
            strIP4 = cComm.pIn2Number(strP[0]).ToString() + "." + cComm.pIn2Number(strP[1]).ToString() + "." + cComm.pIn2Number(strP[2]).ToString() + "." + cComm.pIn2Number(strP[3]).ToString();

            string strCmd = "arp -d " + strIP4;
            string strDescription = "Clear cache for arp.";

            //  bat put 
            ExecuteBatFile(strCmd, strDescription , true , 0 , true );

        }

        /// <summary>
        /// Execute bat file (ARPA9 ...)
        /// (1)strCmd　　　　　　 : Exec Command.
        /// (2)strDescription　　 : Description.
        /// (3)bolAdmin　　　　　 : True(Run as administorator)
        /// (4)intTimeOut　　　　 : Exec wait time.
        /// (5)bolPause 　　　　  : Exec after input. true(1 Key input)
        /// </summary>
        /// <param name="strCmd"></param>
        /// <param name="strDescription"></param>
        /// <param name="bolAdmin"></param>
        /// <param name="intTimeOut"></param>
        /// <param name="bolPause"></param>
        private void ExecuteBatFile(String strCmd, String strDescription, Boolean bolAdmin, int intTimeOut = 0, Boolean bolPause = true)
        {
            // The batch file is always written to the executable folder under the same name,
            // replacing the one from the previous call.
            string strF ="netSearch.bat";
            string strPath = cFile.pGetExePath();
            string strWk = "";
            string strFullPath = cFile.pAddPathFile(strPath, strF);

            // Delete 
            cFile.pDeleteFile(strFullPath);
            // If the file still exists after pDeleteFile, it is treated as in use and nothing is
            // written or run.
            clsComm.eRetCode eRet = cFile.pChkFile(strFullPath);

            if (eRet == clsComm.eRetCode.ok)
            {
                strWk = "Output destination file is in use.";
                strWk = strWk + "\r\n FILE:" + strF;
                System.Windows.Forms.MessageBox.Show(this, strWk, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                // Written in shift_jis, the encoding used by every file this form reads and
                // writes; false means the file is overwritten.
                System.IO.StreamWriter objF = new System.IO.StreamWriter(strFullPath, false, Encoding.GetEncoding("shift_jis"));

                objF.WriteLine("ECHO OFF");

                objF.WriteLine("CLS");  // clear of cmd window.
                objF.WriteLine("ECHO.");

                // An empty description skips its ECHO line.
                if (strDescription.Length != 0)
                {
                    objF.WriteLine("ECHO " + strDescription);
                }

                objF.WriteLine("ECHO.");
                objF.WriteLine("ECHO Command : " + strCmd);

                objF.WriteLine("ECHO.");

                // pause
                if (bolPause)
                {
                    objF.WriteLine("pause");
                }

                // The command runs between the optional leading pause and a closing pause or
                // TIMEOUT, so the console stays open to show its output. An intTimeOut of 0 waits
                // for a key, and 10 writes "TIMEOUT 10".
                objF.WriteLine(strCmd);  // arp Execute 
                objF.WriteLine("ECHO.");

                // pause or timeout
                if (intTimeOut == 0)
                {
                    objF.WriteLine("pause");
                }
                else
                {
                    objF.WriteLine("TIMEOUT " + intTimeOut.ToString());
                }

                objF.WriteLine("ECHO.");

                objF.Close();
                objF.Dispose();

                // The process is started without waiting, so the batch file keeps running after
                // this method returns.
                Process proc = new System.Diagnostics.Process();
                proc.StartInfo.FileName = strFullPath;

                if (bolAdmin)
                {
                    // The RunAs verb asks Windows for elevation, which works only through the
                    // shell; that is why UseShellExecute is true. Declining the prompt throws an
                    // exception, which the catch below reports.
                    proc.StartInfo.Verb = "RunAs";
                }

                proc.StartInfo.UseShellExecute = true;
                proc.Start();

            }
            catch (Exception ex)
            {
                strWk = "There was an error in ExecuteBatFile.\r\n " + ex.Message + "\r\nAn error has occurred.";
                System.Windows.Forms.MessageBox.Show(this, strWk, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
        }
        #endregion


        #region  Class

        /// <summary>
        /// MAC Vender information.
        /// </summary>
        public struct minfMacVender
        {
            /// <summary>
            /// First six hex digits from column 1 of oui.csv, uppercased, such as "AABBCC".
            /// GetVenderName matches only on this field.
            /// </summary>
            public string mac3org;
            public string vender;
            /// <summary>
            /// The same digits with dashes, such as "AA-BB-CC".
            /// </summary>
            public string mac3;
        }

        #endregion


        #region  Function.

        /// <summary>
        /// Next for Timer
        /// </summary>
        private void CalcNextTime() {

            // The next time is now plus txtInterval minutes. A value that pIn2Number reads as 0 is
            // replaced by 5, so at 10:00:00 the label reads 10:05:00.
            DateTime dKey = DateTime.Now;
            int intWk = (int)cComm.pIn2Number(txtInterval.Text);

            if (intWk == 0)
            {
                txtInterval.Text = "5";
                intWk = 5;
            }
            TimeSpan aTime = new TimeSpan(0 , 0 , intWk , 0);

            dKey = dKey + aTime;

            // Written in a format that objTimer_Tick parses back with DateTime.Parse.
            lblNextTime.Text = dKey.ToString("yyyy/MM/dd HH:mm:ss");
        }


        /// <summary>
        /// Get form for control valiables.
        /// </summary>
        /// <param name="eSet"></param>
        private void GetSaveFormControl(clsComm.eGetSave eSet)
        {
            // file name  : Name_control.ini
            string strF = this.Name + "_control.ini";
            // The settings file sits in the folder returned by the cFile call, named after the
            // form, such as frmNetSearch_control.ini.
            string strPath = cFile.pGetPath2AppDataRoamingGalratecAppExeRoute();

            string strLine = "";
            string strWk = "";
            string strKey = "";

            bool bolWk = false;

            double dWk = 0;

            int c = 0;

            strF = cFile.pAddPathFile(strPath, strF);

            try
            {
                if (eSet == clsComm.eGetSave.eGet)
                {
                    // The default interval is set before the file check, so a missing file still
                    // leaves 5 minutes.
                    txtInterval.Text = "5";

                    clsComm.eRetCode eRet = cFile.pChkFile(strF);

                    if (eRet == clsComm.eRetCode.failed)
                    {
                        return;
                    }

                    System.IO.StreamReader objF = new StreamReader(strF, System.Text.Encoding.GetEncoding("shift_jis"));

                    while ((strLine = objF.ReadLine()) != null)
                    {
                        if (strLine.Length == 0)
                        {
                            continue;
                        }

                        // Each line has the form KEY:value, and the key keeps its colon so it
                        // matches the case labels. "INTERVAL:15" gives key "INTERVAL:" and value
                        // "15". Lines with no colon, or with one in the first position, are
                        // skipped.
                        c = strLine.IndexOf(":");

                        if (c > 0)
                        {
                            strKey = strLine.Substring(0, c + 1);
                            strWk = strLine.Substring(c + 1);

                            // Both conversions run for every line; each case uses only the one it
                            // needs.
                            dWk = cComm.pIn2Number(strWk);
                            bolWk = cComm.pIn2Bolean(strWk);

                            switch (strKey)
                            {
                                case "SELECT_IP:":
                                    // Setting Text on the DropDownList selects the matching
                                    // address only if an adapter still has it.
                                    cmbIP.Text = strWk;    // get only
                                    break;
                                case "SEARCIP:":
                                    lblSearchAddress.Text = " " + strWk; // get only
                                    break;
                                case "CSV:":
                                    chkCSV.Checked = bolWk;
                                    break;
                                case "TIMER:":
                                    chkTimer.Checked = bolWk;
                                    break;
                                case "INTERVAL:":
                                    txtInterval.Text = dWk.ToString();
                                    break;
                            }
                        }


                    }
                    objF.Close();
                }
                else
                {
                    // Keys are written in the order the reader depends on, with INTERVAL before
                    // TIMER.
                    System.IO.StreamWriter objF = new System.IO.StreamWriter(strF, false, System.Text.Encoding.GetEncoding("shift_jis"));

                    objF.WriteLine("SELECT_IP:" + cmbIP.Text);
                    objF.WriteLine("SEARCIP:" + lblSearchAddress.Text.Trim());


                    objF.WriteLine("CSV:" + chkCSV.Checked.ToString());
                    objF.WriteLine("INTERVAL:" + txtInterval.Text);
                    objF.WriteLine("TIMER:" + chkTimer.Checked.ToString());


                    objF.Close();
                }

            }
            catch (IOException e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Verification", MessageBoxButtons.OK);
            }

        }


        /// <summary>
        /// Get form for searche.
        /// </summary>
        /// <param name="eSet"></param>
        private void GetSaveFormControlSearchIP(clsComm.eGetSave eSet)
        {
            // file name  : searchIp_192.168.0_.ini
            string strF = "searchIp_@_.ini";
            // The prefix in lblSearchAddress names the file, such as "searchIp_10.0.5_.ini". With
            // no prefix there is nothing to read or write.
            string strIp = lblSearchAddress.Text.Trim();

            string strPath = cFile.pGetPath2AppDataRoamingGalratecAppExeRoute();

            string strLine = "";
            string strWk = "";
            string strKey = "";

            bool bolWk = false;

            double dWk = 0;

            int c = 0;

            if (strIp.Length == 0)
            {
                return;
            }
            strF = strF.Replace("@" , strIp);
            strF = cFile.pAddPathFile(strPath, strF);

            try
            {
                if (eSet == clsComm.eGetSave.eGet)
                {

                    // Both values are cleared first, so a prefix with no saved file shows no
                    // previous time and no result folder.
                    lblDateTime.Text = "";
                    txtPathCurr.Text = "";


                    clsComm.eRetCode eRet = cFile.pChkFile(strF);

                    if (eRet == clsComm.eRetCode.failed)
                    {
                        return;
                    }

                    System.IO.StreamReader objF = new StreamReader(strF, System.Text.Encoding.GetEncoding("shift_jis"));

                    while ((strLine = objF.ReadLine()) != null)
                    {
                        if (strLine.Length == 0)
                        {
                            continue;
                        }

                        c = strLine.IndexOf(":");

                        if (c > 0)
                        {
                            strKey = strLine.Substring(0, c + 1);
                            strWk = strLine.Substring(c + 1);

                            dWk = cComm.pIn2Number(strWk);
                            bolWk = cComm.pIn2Bolean(strWk);

                            switch (strKey)
                            {
                                case "SERCHTIME:":
                                    lblDateTime.Text = " " + strWk; // get only
                                    break;
                                case "PATHCURR:":
                                    txtPathCurr.Text = strWk;
                                    break;
                            }
                        }


                    }
                    objF.Close();
                }
                else
                {
                    // Saves the time of the last search and the result folder for this prefix
                    // only.
                    System.IO.StreamWriter objF = new System.IO.StreamWriter(strF, false, System.Text.Encoding.GetEncoding("shift_jis"));

                    objF.WriteLine("SERCHTIME:" + lblDateTime.Text.Trim());
                    objF.WriteLine("PATHCURR:" + txtPathCurr.Text);

                    objF.Close();

                }

            }
            catch (IOException e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Verification", MessageBoxButtons.OK);
            }

        }
        /// <summary>
        /// set IP Address　comobox.
        /// </summary>
        private void SetIpAddress()
        {
            int c = 0;

            // Rebuilt from pGetNetworkInfo each time, so the refresh button picks up adapter
            // changes. mNetinfo keeps the same order, and netSerch indexes it to find the local
            // MAC.
            cmbIP.Items.Clear();
            
            mNetinfo = cComm.pGetNetworkInfo();

            // With no adapters, the "<non>" placeholder is the only item, and cmdSerch_Click
            // refuses to search it.
            if (mNetinfo.Count == 0)
            {
                cmbIP.Items.Add(mMSG_NO);
            }
            else
            {
                for (c = 0; c <= mNetinfo.Count - 1; c++)
                {
                    cmbIP.Items.Add(mNetinfo[c].ipAddress);
                }
            }
            // A single entry, including the placeholder, is selected automatically. Outside Load
            // this fires cmbIP_SelectedIndexChanged.
            if (cmbIP.Items.Count == 1)
            {
                cmbIP.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Initial of Grid.
        /// </summary>
        /// <param name="bolPutRow"></param>
        private void GridIni(bool bolPutRow = false)
        {
            string strWk = "";
            string strAddr = "";

            int c = 0;
            int intRow = 0;



            // Needed to measure sample text for the column widths; it is disposed once the widths
            // are set.
            Graphics objG = this.CreateGraphics();

            int intRowHeight = 18;

            // Grid field.
            objGrid.DataSource = null;
            // Rows are added only in code, so the blank new-row line is turned off.
            objGrid.AllowUserToAddRows = false;


            // Row clear.
            if (objGrid.RowCount > 0)
            {
                objGrid.Rows.Clear();
                objGrid.RowCount = 0;
            }

            // Culumn clear.
            if (objGrid.Columns.Count > 0)
            {
                objGrid.Columns.Clear();
            }

            objGrid.EditMode = DataGridViewEditMode.EditOnEnter;

            // row height.
            objGrid.RowTemplate.Height = intRowHeight;
            objGrid.RowTemplate.MinimumHeight = intRowHeight;

            objGrid.RowHeadersWidth = 25;
            // Culumn height.
            objGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Double-height headers leave room for the captions that contain \r\n.
            objGrid.ColumnHeadersHeight = intRowHeight * 2;

            objGrid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            objGrid.MultiSelect = false;

            objGrid.Font = new Font(this.Font.Name, this.Font.Size);

            objGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;


            // Added in the order of the COL_ constants, so each constant is its column's index.
            objGrid.Columns.Add("COL_" + COL_STATUS.ToString(), "Staus");
            objGrid.Columns.Add("COL_" + COL_IP4.ToString(), "IP4 Address");
            objGrid.Columns.Add("COL_" + COL_HOSTNAME.ToString(), "Host Name");
            objGrid.Columns.Add("COL_" + COL_MACADDR.ToString(), "MAC Address");
            objGrid.Columns.Add("COL_" + COL_VENDERNAME.ToString(), "Network Board\r\nVender Name");
            objGrid.Columns.Add("COL_" + COL_TIME.ToString(), "ARP Last\r\nDateTime");
            objGrid.Columns.Add("COL_" + COL_PING.ToString(), "PING");

            // Every column is read-only and can be sorted by clicking its header.
            foreach (DataGridViewColumn objCol in objGrid.Columns)
            {

                objCol.ReadOnly = true;
                objCol.SortMode = DataGridViewColumnSortMode.Automatic;

                switch (objCol.Index)
                {
                    case COL_STATUS:

                        strWk = "xxxxx+xx";
                        // Widths are measured from sample text in the form's font, so they follow
                        // the font size rather than fixed pixels. The "+xx" tail adds a margin.
                        objCol.Width = (int)(objG.MeasureString(strWk, this.Font).Width);

                        objCol.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        break;

                    case COL_IP4:

                        strWk = "xxx.xxx.xxx.xxx+xx";
                        objCol.Width = (int)(objG.MeasureString(strWk, this.Font).Width);

                        objCol.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        break;

                    case COL_HOSTNAME:

                        strWk = "xxx.xxx.xxx.xxx+xxxxxxxx";
                        objCol.Width = (int)(objG.MeasureString(strWk, this.Font).Width);
                        break;


                    case COL_MACADDR:

                        strWk = "xx-xx-xx-xx-xx-xx+xx";
                        objCol.Width = (int)(objG.MeasureString(strWk, this.Font).Width);
                        break;


                    case COL_VENDERNAME:

                        strWk = "xx-xx-xx-xx-xx-xx+xxxxxxxxxxxxxxxxxx";
                        objCol.Width = (int)(objG.MeasureString(strWk, this.Font).Width);
                        break;


                    case COL_PING:

                        strWk = "xxxxx+xx";
                        objCol.Width = (int)(objG.MeasureString(strWk, this.Font).Width);

                        objCol.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        break;


                    case COL_TIME:

                        strWk = "yyyy/mm/dd hh:mm:ss+xx";
                        objCol.Width = (int)(objG.MeasureString(strWk, this.Font).Width);
                        break;

                }
            }
            objG.Dispose();

            // Callers pass false when rows will be added elsewhere, as netSerch does while it
            // searches.
            if (!bolPutRow)
            {
                return;
            }

            // Redraw is suspended during the 255 row additions and resumed afterwards.
            cCommForm.pControlRedrawSuspend(objGrid);


            for (c = 0; c <= mIP_MAX; c++)
            {

                strAddr = lblSearchAddress.Text.Trim() + "." + c.ToString("000");

                // The first cell gets "ROW_nnnn" text, which is replaced with "-" just below.
                // intRow equals c because the grid was emptied above.
                objGrid.Rows.Add(new string[] { "ROW_" + objGrid.RowCount.ToString("0000") });
                intRow = objGrid.RowCount - 1;

                objGrid[COL_STATUS , intRow].Value = "-";
                objGrid[COL_IP4 , intRow].Value = strAddr;

                objGrid.Rows[intRow].DefaultCellStyle.BackColor = this.BackColor;
            }

            cCommForm.pControlRedrawResume(objGrid);

        }


        /// <summary>
        /// Search IP Address.
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="rIP3"></param>
        /// <param name="rIP3Num"></param>
        /// <returns></returns>
        private bool getSearchIP( string strIP , ref string rIP3 , ref string rIP3Num)
        {
            bool bolRet = false;

            string strMsg = "";

            // Splits only on dots; whether each part is a number is left to int.Parse below.
            string[] strWk = strIP.Split(new string[] { "." }, StringSplitOptions.None);

            // The warning is skipped while the timer is on, so a timed run is not held up by a
            // dialog.
            if(strWk.Length != 4)
            {
                if (!chkTimer.Checked)
                {
                    strMsg = "Input value is not in IP address format.";
                    strMsg = strMsg + "\r\n " + strIP;
                    MessageBox.Show(strMsg, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                rIP3 = int.Parse(strWk[0]).ToString("000") + "." + int.Parse(strWk[1]).ToString("000") + "." + int.Parse(strWk[2]).ToString("000");
                rIP3Num = int.Parse(strWk[0]).ToString() + "." + int.Parse(strWk[1]).ToString() + "." + int.Parse(strWk[2]).ToString();

                bolRet = true;

            }

            return bolRet;
        }


        /// <summary>
        /// Search network device. 
        /// </summary>
        private void netSerch()
        {
            // The search always covers the three-octet prefix of the address selected in cmbIP.
            string strSelectIP = cmbIP.Text;
            string strIp3 = "";
            string strIp3Org = "" ; 
            

            
            string strPath = cFile.pAddPathFile(cFile.pGetExePath(), mPATH_TRACE);

            clsNetSearch objNet = new clsNetSearch();

            DateTime dKey = DateTime.Now;


            clsNetSearch.pinfPara pPara;

            pPara = new clsNetSearch.pinfPara();

            // Flag  ON
            mbolSearch = true;

            int intRow = 0;
            int c = 0;
            int intPcNo = 0;

            // An unparsable selection stops the search before any state or grid change.
            bool bolFind = getSearchIP(strSelectIP, ref strIp3, ref strIp3Org);

            if (!bolFind)
            {
                return;
            }

            // Redraw stays suspended through the thread launches and the loading of results, until
            // the resume at the end.
            cCommForm.pControlRedrawSuspend(objGrid);

            // This time marks results as current. It is handed to every search as pdTime and later
            // compared with the time read back from each result file.
            lblDateTime.Text = " " + dKey.ToString("yyyy/MM/dd HH:mm:ss");

            // Empties the grid; the loop below then adds one row per address instead of GridIni
            // doing it.
            GridIni(false);
            lblSearchAddress.Text = "";
            
            // The automatic path reaches this point without Activated's vendor load, so the vendor
            // table may be loaded here.
            if (!mGetVender)
            {
                lblMessage.Text = "Getting Vender Information...";
                System.Windows.Forms.Application.DoEvents();
                GetMacVender();
            }

            cCommForm.pShowLabel(this, lblMessage, true, "Seraching...");


            // Finds the adapter entry for the selected address so its MAC can fill the local
            // machine's row. If none matches, index 0 is used.
            for (c = 0; c <= mNetinfo.Count - 1; c++)
            {
                if (strSelectIP == mNetinfo[c].ipAddress)
                {
                    intPcNo = c;
                    break;
                }
            }

            objProgressBar.Visible = true;
            objProgressBar.Minimum = 0;
            objProgressBar.Maximum = mIP_MAX;
            objProgressBar.Value = 0;

            lblMessageStatus.Visible = true;


            objNet.pstrIP3 = strIp3;
            objNet.pstrIP3Num = strIp3Org;

            lblSearchAddress.Text = " " + objNet.pstrIP3Num.ToUpper();

            // The result folder trace\<unpadded prefix> is created if needed and shown in
            // txtPathCurr, which the per-prefix ini file saves.
            strPath = cFile.pAddPathFile(strPath, objNet.pstrIP3Num);

            cFile.pCreateFolder(strPath);

            txtPathCurr.Text = strPath;

            objNet.pintNum = -1;

            objNet.pstrPath = strPath;
            

            // One pass per last octet, 0 to 254. The row index, the octet and the pintNo given to
            // the search are all the same number.
            for (c = 0; c <= mIP_MAX; c++)
            {

                // ip4 address serach.
                strSelectIP = objNet.pstrIP3Num + "." + c.ToString("000");

                objProgressBar.Value = c;
                lblMessageStatus.Text = "arp : " + strSelectIP;

                // The grid was emptied, so the new row's index intRow equals c.
                objGrid.Rows.Add(new string[] { "ROW_" + objGrid.RowCount.ToString("0000") });

                intRow = objGrid.RowCount - 1;

                objGrid[COL_STATUS, intRow].Value = "-";
                objGrid[COL_IP4, intRow].Value = strSelectIP;
                



                
                // These fields are set on the single shared clsNetSearch instance immediately
                // before each thread starts.
                objNet.pintNum = intRow;

                objNet.pintNo = intRow;

                objNet.pdTime = dKey;


                if (cmbIP.Text == objNet.pstrIP3Num + "." + c.ToString())
                {
                    pPara.StatusARP = clsNetSearch.pMSG_OK;
                    pPara.IP = strSelectIP;
                    pPara.MAC = mNetinfo[intPcNo].MacAddress;
                    pPara.Host = System.Environment.MachineName;
                    pPara.Vender = cComm.pIn2String(objGrid[COL_VENDERNAME, intRow].Value);
                    pPara.StatusPING = clsNetSearch.pMSG_OK;
                    pPara.dTime = dKey;

                    // Written through pPutLogFile into the result folder, so
                    // GetSerchStatusFromFile reads this row back like any other.
                    objNet.pPutLogFile(intRow, pPara);

                }
                else
                {

                    // Start Thread.
                    objGrid.Rows[intRow].DefaultCellStyle.BackColor = this.BackColor;

                    System.Windows.Forms.Application.DoEvents();

                    // One foreground thread per address runs objNet.pSerch, named after the padded
                    // address.
                    Thread objTh = new Thread(objNet.pSerch);

                    objTh.Name = strSelectIP;
                    objTh.IsBackground = false;
                    objTh.Start();

                    // A 50 ms pause separates the starts, so 254 launches take at least about 12.7
                    // seconds.
                    System.Threading.Thread.Sleep(50);
                }
            }



            // After the last launch, waits one second and then polls pintThread every 100 ms until
            // it reaches zero, showing the count in the progress bar. DoEvents keeps the window
            // responsive meanwhile.
            System.Threading.Thread.Sleep(1000);

            while (objNet.pintThread  != 0)
            {

                objProgressBar.Value = objNet.pintThread ;
                lblMessageStatus.Text = " wait : " + objNet.pintThread.ToString("000");


                System.Threading.Thread.Sleep(100);

                System.Windows.Forms.Application.DoEvents();
            }

            objProgressBar.Value = 0;
            lblMessageStatus.Text = "";

            lblMessage.Text = "Getting Status...";
            System.Windows.Forms.Application.DoEvents();

            // Get result.
            GetSerchStatusFromFile(strPath);


            objProgressBar.Visible = false;
            lblMessageStatus.Visible = false;

            // Redraw resumes only after the rows carry the values loaded from the files.
            cCommForm.pControlRedrawResume(objGrid);

            mbolSearch = false;

        }

        /// <summary>
        /// Get of Vender Name.
        /// </summary>
        /// <param name="strMac"></param>
        /// <returns></returns>
        private string GetVenderName(string strMac)
        {
            string strRet = "";

            // Removes the dashes and takes the first six characters, uppercased, so
            // "aa-bb-cc-11-22-33" gives "AABBCC".
            string strMac3 = strMac.Replace("-" , "").Substring(0,6).ToUpper();


            // Linear scan where the first match wins; with no match an empty string is returned.
            for (int c = 0; c <= mMacVender.Count - 1; c++)
            {

                if (strMac3 == mMacVender[c].mac3org)
                {

                    strRet = mMacVender[c].vender;

                    break;

                }
            }

            return strRet;
        }

        /// <summary>
        /// Get result.
        /// </summary>
        /// <param name="strPath"></param>
        private void GetSerchStatusFromFile(string strPath)
        {
            // An empty path or a missing folder returns before the OK count and the status text
            // are reset.
            if (strPath.Length == 0 )
            {
                return;
            }
            
            string strLine = "";

            string strKey = "";
            string strWk = "";

            double dNoWk = 0;

            bool bolWk = false;

            int c = 0;
            int iNo = -1;
            int intOK = 0;

            // A row whose file time equals this label text is from the last search. The label is
            // set by netSerch or restored from the per-prefix ini file.
            string strTime = lblDateTime.Text.Trim();
            string strIP4 = "";

            // Defaults before any file is read: status error and ping NG.
            string strStatus4 = clsNetSearch.pMSG_ERROR;
            string strHost = "" ;
            string strMac4 = "";
            string strVender4 = "";
            string strDTime4 = "";
            string strPing4 = clsNetSearch.pMSG_NG;


            // Check of directory.
            clsComm.eRetCode eRet = cFile.pChkFolder(strPath);

            if (eRet == clsComm.eRetCode.failed)
            {
                return;
            }

            lblMessage.Text = "Getting Status...";
            lblOKCount.Text = "";
            System.Windows.Forms.Application.DoEvents();

            // Get File
            string[] strFiles = Directory.GetFiles(strPath, "*", System.IO.SearchOption.AllDirectories);

            // An empty folder returns with the rows unchanged and the OK count left blank.
            if (strFiles.Length == 0)
            {
                return;
            }

            cCommForm.pControlRedrawSuspend(objGrid);


            // The maximum is the file count plus 1, so the last progress value stays below it.
            objProgressBar.Maximum = strFiles.Length + 1;


            for (c = 0; c < strFiles.Length ; c++)
            {

                lblMessageStatus.Text = " " + c.ToString("000") + " / " + strFiles.Length.ToString("000");

                objProgressBar.Value = c;
                System.Windows.Forms.Application.DoEvents();

                // Each file is parsed on its own. An exception in one file, such as a row number
                // outside the grid, is swallowed so the remaining files still load.
                try
                {
                    // Data open .
                    iNo = -1;

                    System.IO.StreamReader objF = new StreamReader(strFiles[c], System.Text.Encoding.GetEncoding("shift_jis"));

                    while ((strLine = objF.ReadLine()) != null)
                    {
                        if (strLine.Length == 0)
                        {
                            continue;
                        }

                        int intKeyPoint = strLine.IndexOf(":");

                        if (intKeyPoint > 0)
                        {
                            // Same KEY:value parsing as the ini readers; the key keeps its colon
                            // so it matches clsNetSearch's key constants.
                            strKey = strLine.Substring(0, intKeyPoint + 1);
                            strWk = strLine.Substring(intKeyPoint + 1);

                            dNoWk = cComm.pIn2Number(strWk);
                            bolWk = cComm.pIn2Bolean(strWk);

                            switch (strKey)
                            {
                                case clsNetSearch.pKEY_NO:
                                    iNo = (int)dNoWk;
                                    break;
                                case clsNetSearch.pKEY_STATUS:
                                    strStatus4 = strWk;
                                    break;
                                case clsNetSearch.pKEY_IPADDRESS:
                                    strIP4 = strWk;
                                    break;
                                case clsNetSearch.pKEY_HOSTNAME:
                                    strHost = strWk;
                                    break;
                                case clsNetSearch.pKEY_MACADDRESS:
                                    strMac4 = strWk.ToUpper();
                                    break;
                                case clsNetSearch.pKEY_PING:
                                    strPing4 = strWk;
                                    break;
                                case clsNetSearch.pKEY_VENDER:
                                    strVender4 = strWk;
                                    break;

                                case clsNetSearch.pKEY_TIME:
                                    strDTime4 = strWk.Trim();
                                    break;
                            }
                        }
                    }

                    //  Data close .
                    objF.Close();
                    objF.Dispose();

                    // A file with no number entry cannot be placed on a row and is skipped.
                    if (iNo == -1)
                    {
                        continue;
                    }

                    // An error status only colors the row blue and leaves its cells as they were.
                    if (strStatus4 == clsNetSearch.pMSG_ERROR)
                    {
                        objGrid.Rows[iNo].DefaultCellStyle.BackColor = Color.Blue;  // Error
                        continue;
                    }

                    // Row cut off -domain.
                    if (strHost.IndexOf(".") != -1)
                    {
                        // Host names are cut at the first dot, so "pc1.local" becomes "pc1".
                        strHost = strHost.Substring(0, strHost.IndexOf("."));
                    }


                    // Insert Value
                    objGrid.Rows[iNo].DefaultCellStyle.BackColor = Color.White;

                    // The row turns white and its cells are filled from the file.
                    objGrid[COL_STATUS , iNo].Value = strStatus4;

                    objGrid[COL_HOSTNAME , iNo].Value = strHost;

                    objGrid[COL_MACADDR, iNo].Value = strMac4;

                    // The vendor is looked up from the MAC here rather than taken from the file's
                    // vendor entry.
                    objGrid[COL_VENDERNAME , iNo].Value = GetVenderName(strMac4);

                    objGrid[COL_PING , iNo].Value = strPing4;

                    objGrid[COL_TIME , iNo].Value = strDTime4;

                    // Get Inplace.
                    if (strDTime4 == strTime)
                    {
                        // A time equal to lblDateTime marks a current result. Its time cell is
                        // white, and its ping cell is white, or light gray when ping was NG.
                        objGrid[COL_TIME, iNo].Style.BackColor = Color.White;

                        if (strPing4 != clsNetSearch.pMSG_NG)
                        {
                            objGrid[COL_PING, iNo].Style.BackColor = Color.White;
                        }
                        else
                        {
                            objGrid[COL_PING, iNo].Style.BackColor = Color.LightGray;
                        }
                    }
                    else
                    {
                        // Older results keep their values, but the whole row turns light gray.
                        objGrid.Rows[iNo].DefaultCellStyle.BackColor = Color.LightGray;
                    }


                    // Only OK statuses are counted. lblOKCount then decides in Activated whether
                    // export is enabled.
                    if (strStatus4 == clsNetSearch.pMSG_OK)
                    {
                        intOK = intOK + 1;
                    }
                }
                catch (Exception)
                {
                }

                
            }

            cCommForm.pControlRedrawResume(objGrid);

            lblOKCount.Text = intOK.ToString();
        }


        /// <summary>
        /// Get Vender Information.
        /// </summary>
        private void GetMacVender()
        {

            // The vendor table is oui.csv in the executable folder. If it is missing, the red
            // "Vender File None" label is shown and the vendor column stays empty.
            string strFile = cFile.pAddPathFile(cFile.pGetExePath(), "oui.csv");
            minfMacVender pMac;

            pMac = new minfMacVender();

            clsComm.eRetCode eRet = cFile.pChkFile(strFile);

            if (eRet == clsComm.eRetCode.failed)
            {
                lblVender.Visible = true;
                lblVender.BringToFront();
            }
            else
            {
                // A parse error ends loading at that line and keeps the entries read so far.
                // mGetVender is still set below, so the file is not read again in this run.
                try
                {
                    using (Microsoft.VisualBasic.FileIO.TextFieldParser objF = new Microsoft.VisualBasic.FileIO.TextFieldParser(strFile))
                    {
                        objF.Delimiters = new string[] { "," };

                        // End Of Data
                        while (!objF.EndOfData)
                        {
                            string[] aCols = objF.ReadFields();
                            // UpperCase
                            aCols[1] = aCols[1].ToUpper();
                            // Column 1 holds the six hex digits and column 2 the vendor name;
                            // column 0 is not used.
                            pMac.mac3org = aCols[1];
                            pMac.vender = aCols[2];

                            // XX-XX-XX
                            pMac.mac3 = aCols[1].Substring(0, 2) + "-" + aCols[1].Substring(2, 2) + "-" + aCols[1].Substring(4, 2);

                            // The struct is copied into the list on Add, so reusing pMac for the
                            // next line leaves earlier entries unchanged.
                            mMacVender.Add(pMac);
                        }
                    }

                }
                catch
                {
                }
            }
            // one time.
            mGetVender = true;

        }

        /// <summary>
        /// FileName set except for path.
        /// </summary>
        /// <param name="strFileHeader"></param>
        /// <param name="rPath"></param>
        /// <param name="rFile"></param>
        private void GetPutFileFolderName(string strFileHeader , ref string rPath , ref string rFile)
        {

            // "d:\test\test1.xlsx"   or "test1.xlsx";

            string strExt = "";
            // Stays empty unless mFile_Put contains a folder; in that case the default folder
            // below is used.
            string strPath = "";
            bool bolTimer = objTimer.Enabled;

            // With no FILE: argument, the name is the header, passed through
            // pReplaceFileName2InvalidChar, then "_" and the current time as yyyyMMdd-HHmm.
            if ( mFile_Put.Length == 0)
            {
                rFile = cFile.pReplaceFileName2InvalidChar(strFileHeader) + "_" + DateTime.Now.ToString("yyyyMMdd-HHmm");
            }
            else
            {
                // File Extention
                strExt = cFile.pGetFile2Excetnd(mFile_Put).ToUpper();

                // The extension overrides the CSV checkbox only for timed or automatic runs. A
                // manual export uses the checkbox as the user left it.
                if (bolTimer || mbolAutoRun)
                {
                    if (strExt == ".CSV")
                    {
                        chkCSV.Checked = true;
                    }
                    else
                    {
                        chkCSV.Checked = false;
                    }
            
                }


                // strPath
                strPath = cFile.pGetFileFull2PathName(mFile_Put);

                // A bare name such as "scan.xlsx" has no folder part, so rFile is the whole
                // argument.
                if (strPath.Length == 0)
                {
                    // "test.xlsx"
                    rFile = mFile_Put;
                }
                else
                {
                    // "d:\test\test.xlsx"
                    rFile = cFile.pGetFileFull2FileName(mFile_Put);
                }
            }



            // Default folder: the desktop for interactive exports, the executable folder for
            // automatic runs.
            if (strPath.Length == 0)
            {
                if ( !mbolAutoRun)
                {
                    rPath = cFile.pGetPath2DeskTop();
                }
                else
                {
                    rPath = cFile.pGetExePath();
                }
            }
            else
            {
                rPath = strPath;
            }


            // Output file type
            if ( strExt.Length == 0)
            {
                // With no extension given, one is added from the checkbox: unchecked gives .xlsx
                // and checked gives .csv.
                if (!chkCSV.Checked)
                {
                    rFile = rFile + ".xlsx";
                }
                else
                {
                    rFile = rFile + ".csv";
                }
            }
            else
            {
                // When the given extension appears in the name, it is removed and replaced
                // according to the checkbox. "scan.csv" stays "scan.csv" with the box checked and
                // becomes "scan.xlsx" with it cleared. Replace removes every occurrence of the
                // extension text.
                if (rFile.ToLower().IndexOf(strExt.ToLower()) == -1)
                {
                }
                else
                {
                    // Use info of command message.
                    rFile = rFile.ToLower().Replace(strExt.ToLower(), "");

                    if (!chkCSV.Checked)
                    {
                        rFile = rFile + ".xlsx";
                    }
                    else
                    {
                        rFile = rFile + ".csv";
                    }
                }
            }
        }


        /// <summary>
        /// Excel output
        /// </summary>
        /// <param name="objGrid"></param>
        /// <param name="strFileHeader"></param>
        private void PutGrid2Excel(DataGridView objGrid , string strFileHeader)
        {
            string strPath = "";
            string strSaveFile = "";
            string strFullPath = "";

            string strMsg = "";


            int iCol = 0;

            int intMaxRows = objGrid.RowCount;
            int intMaxCols = objGrid.ColumnCount;

            int iGyo = 0;

            // 18 * 3 / 4 in integer arithmetic is 13. Rows are set to this height before AutoFit
            // and then set back.
            int iHeightRow = 18 * 3 / 4;


            // What(application) is called.
            Excel.Application xlsApp = null;

            Excel.Workbook xlBook = null;
            Excel.Worksheet xlSheet = null;


            // Folder and name come from GetPutFileFolderName, which may also change chkCSV.
            GetPutFileFolderName(strFileHeader, ref strPath, ref strSaveFile);


            strFullPath = cFile.pAddPathFile(strPath, strSaveFile);

            // The target is deleted first. If it still exists afterwards it is taken to be open
            // elsewhere, and the export stops.
            cFile.pDeleteFile(strFullPath); // Delete


            clsComm.eRetCode eRet = cFile.pChkFile(strFullPath);

            if (eRet == clsComm.eRetCode.ok)
            {
                if (!mbolAutoRun)
                {
                    strMsg = "Output destination file is in use.";
                    strMsg = strMsg + "\r\n File:" +  strSaveFile;

                    System.Windows.Forms.MessageBox.Show(this , strMsg, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            // This second check passes the bare file name rather than the full path.
            eRet = cFile.pChkFile(strSaveFile);
            
            if (eRet == clsComm.eRetCode.ok)
            {
                strMsg = "File exists at output destination.\r\n File:" + strSaveFile  + "\r\nStop output.";
            }
            else if (objGrid.RowCount == 0)
            {
                strMsg = "There was no data to output.";
            }
            else
            {
                // Excel Output value.
                try
                {
                    // Excel runs hidden, with alerts, screen updating and automatic calculation
                    // off while the cells are written. The finally block restores these settings
                    // and quits Excel even after an error.
                    xlsApp = new Excel.Application();
                    xlsApp.Visible = false;

                    xlsApp.DisplayAlerts = false;
                    xlsApp.ScreenUpdating = false;

                    objProgressBar.Value = 0;

                    objProgressBar.Minimum = 0;
                    objProgressBar.Maximum = intMaxRows + 1;

                    objProgressBar.Visible = true;
                    System.Windows.Forms.Application.DoEvents();


                    // Excel Open.
                    xlsApp.Workbooks.Add(Type.Missing);

                    xlsApp.Calculation = Excel.XlCalculation.xlCalculationManual;

                    // a book.
                    xlBook = xlsApp.ActiveWorkbook;

                    // sheet number 1
                    xlSheet = xlBook.ActiveSheet;


                    double wkCelHeight = xlSheet.Rows[1].Height;    // one line height.


                    // Sheet1 -> valiable 0 Start
                    for (int i = 0; i < intMaxRows; i++)
                    {
                        objProgressBar.Value = i;
                        System.Windows.Forms.Application.DoEvents();

                        // On the first pass the headers go into sheet row 1 and iGyo becomes 1, so
                        // grid row i lands in sheet row i + 2; grid row 0 goes to row 2.
                        if (i == 0)
                        {
                            // Culumn Name Output.
                            for (iCol = 0; iCol < intMaxCols; iCol++)
                            {
                                xlSheet.Cells[i + iGyo + 1, iCol + 1].Value = objGrid.Columns[iCol].HeaderText;
                            }
                            iGyo = 1;
                        }

                        // Data put
                        for (iCol = 0; iCol < intMaxCols; iCol++)
                        {
                            // Values are written one cell at a time, one COM call each.
                            xlSheet.Cells[i + iGyo + 1, iCol + 1].Value = objGrid[iCol, i].Value;
                        }
                    }

                    // Culumn data()
                    xlSheet.get_Range("A1:G1").Select();

                    // Only A1 gets the fill, although A1:G1 is selected first.
                    xlSheet.get_Range("A1").Interior.Pattern = 1;

                    xlSheet.get_Range("A1").Interior.PatternColorIndex = Excel.Constants.xlAutomatic;

                    xlSheet.get_Range("A1").Interior.Color = 0x00FFFF;  // Yellow

                    xlSheet.get_Range("A1").Interior.TintAndShade = 0;

                    xlSheet.get_Range("A1").Interior.PatternTintAndShade = 0;



                    //Sheet1 -> Valiable 0 End.
                    xlSheet.get_Range("C2").Select();
                    // Freezing at C2 keeps the header row and the status and address columns in
                    // view while scrolling.
                    xlsApp.ActiveWindow.FreezePanes = true;


                    xlsApp.Cells.Select();
                    // AutoFit widens the columns while the rows are at the reduced height; the
                    // original height read from row 1 is then put back.
                    xlSheet.Cells.RowHeight = iHeightRow;
                    xlsApp.Cells.EntireColumn.AutoFit();
                    xlSheet.Cells.RowHeight = wkCelHeight;



                    // Select Cell in end tim.
                    xlSheet.get_Range("A1").Select();

                    // What(application) Put name.
                    xlSheet.Name = strFileHeader;


                    // Excel automatic operation.
                    xlsApp.Calculation = Excel.XlCalculation.xlCalculationAutomatic;



                    // Saved to the full path; xlNoChange keeps the access mode.
                    xlBook.SaveAs(strFullPath, Type.Missing,  Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing,
                                Excel.XlSaveAsAccessMode.xlNoChange,
                                Type.Missing, Type.Missing,
                                Type.Missing, Type.Missing, Type.Missing);

                }
                catch(Exception ex)
                {
                   strMsg = "There was an error in PutGrid2Excel.\r\n " + ex.Message + "\r\nAn error has occurred.";

                }
                finally
                {
                    // Quit runs even after an error; the references are only set to null
                    // afterwards.
                    if (xlsApp != null)
                    {
                        xlsApp.DisplayAlerts = true;
                        xlsApp.Calculate();

                        xlsApp.ScreenUpdating = true;

                        xlsApp.Quit();

                    }

                    xlBook = null;
                    xlSheet = null;
                    xlsApp = null;
                }
            }

            // An error, an existing file or an empty grid is reported here in a single message
            // box.
            if (strMsg.Length != 0)
            {
                MessageBox.Show(strMsg, "Verification", MessageBoxButtons.OK);
            }


            objProgressBar.Visible = false;
            System.Windows.Forms.Application.DoEvents();


            // File Name.
            mstrFileOutPut = strFullPath;

            // File auto Open (Ask)
            if(objTimer.Enabled  || mbolAutoRun || strMsg.Length != 0)
            {
                // No open prompt appears for timed or automatic runs or after any message,
                // although mstrFileOutPut is already set.
                return;
            }

            DialogResult iRet = MessageBox.Show(this, "Open File Excel", "Verification", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (iRet == DialogResult.No)
            {
                return;
            }

            cComm.pRunWithSssociatedExtension(strFullPath);


        }

        /// <summary>
        /// CSV Format
        /// </summary>
        /// <param name="objGrid"></param>
        /// <param name="strFileHeader"></param>
        private void PutGrid2CSV(DataGridView objGrid, string strFileHeader)
        {
            // Put
            string strPath = "";
            string strSaveFile = "";
            string strFullPath = "";

            string strMsg = "";
            string strWk = "";

            int intMaxRows = objGrid.RowCount;
            int intMaxCols = objGrid.ColumnCount;

            int iCol=0;

            // Uses the same naming and in-use checks as the Excel path.
            GetPutFileFolderName(strFileHeader, ref strPath, ref strSaveFile);


            strFullPath = cFile.pAddPathFile(strPath, strSaveFile);

            cFile.pDeleteFile(strFullPath); // Delete


            // File exists.
            clsComm.eRetCode eRet = cFile.pChkFile( strFullPath);

            if (eRet == clsComm.eRetCode.ok)
            {
                if (!mbolAutoRun)
                {
                    strMsg = "Output destination file is in use.";
                    strMsg = strMsg + "\r\n File:" + strSaveFile;

                    System.Windows.Forms.MessageBox.Show(this, strMsg, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            eRet = cFile.pChkFile( strSaveFile);

            if (eRet == clsComm.eRetCode.ok)
            {
                if (!mbolAutoRun)
                {
                    strMsg = "File exists at output destination.\r\n File:" + strSaveFile + "\r\nStop output.";
                    System.Windows.Forms.MessageBox.Show(this, strMsg, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }


            // Open file. (first clear)
            System.IO.StreamWriter objF;

            try
            {
                // Fields are separated by tabs even though the name ends in .csv, and the output
                // is shift_jis.
                objF = new StreamWriter(strFullPath, false, Encoding.GetEncoding("shift_jis"));

                objProgressBar.Value = 0;

                objProgressBar.Minimum = 0;
                objProgressBar.Maximum = intMaxRows + 1;

                objProgressBar.Visible = true;
                System.Windows.Forms.Application.DoEvents();

                // Put value each line.
                for (int i = 0; i < intMaxRows; i++)
                {
                    objProgressBar.Value = i;

                    System.Windows.Forms.Application.DoEvents();

                    if (i == 0)
                    {
                        // Culumn name.
                        for (iCol = 0; iCol < intMaxCols; iCol++)
                        {
                            if (iCol == 0)
                            {
                                strWk = objGrid.Columns[iCol].HeaderText;
                            }
                            else
                            {
                                strWk = strWk + "\t" + objGrid.Columns[iCol].HeaderText;
                            }
                        }
                        // The \r\n in header captions is replaced by a space, so the header stays
                        // on one line.
                        objF.WriteLine(strWk.Replace("\r\n" , " "));
                    }

                    // Culumn data.
                    for (iCol = 0; iCol < intMaxCols; iCol++)
                    {
                        if (iCol == 0)
                        {
                            strWk = cComm.pIn2String(objGrid[iCol , i].Value);
                        }
                        else
                        {
                            strWk = strWk + "\t" + cComm.pIn2String(objGrid[iCol , i].Value);
                        }
                        
                    }

                    // Cell values pass through pIn2String and are joined with tabs, one line per
                    // grid row.
                    objF.WriteLine(strWk);
                }
            
                // Close file.
                objF.Close();
                objF.Dispose();
            }
            catch
            {
            }



            objProgressBar.Visible = false;

            System.Windows.Forms.Application.DoEvents();


            // File name
            mstrFileOutPut = strFullPath;


            // The open prompt appears only for interactive runs and only when the file exists.
            if(objTimer.Enabled  || mbolAutoRun || cFile.pChkFile(strFullPath) == clsComm.eRetCode.failed)
            {
                return;
            }

            DialogResult iRet = MessageBox.Show(this, "Open File CSV", "Verification", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (iRet == DialogResult.No)
            {
                return;
            }

            cComm.pRunWithSssociatedExtension(strFullPath);

        }

        /// <summary>
        /// Set of IP List incolude DropDownList.
        /// </summary>
        private void SetSearchIPList()
        {
            // Every subfolder of trace is a searched prefix. strFull is that path plus a
            // separator, so removing it leaves just the folder name.
            string strPath = cFile.pAddPathFile(cFile.pGetExePath(), mPATH_TRACE) ;
            string strFull = strPath + Path.DirectorySeparatorChar;

            string strMsg = "";
            string strIP4 = "";
            string strIp3 = "";
            string strIp3Org = "";

            int c = 0;

            // Sorting is off while items are added and switched on at the end. Padded entries such
            // as "010.000.005" then sort in numeric order as text.
            lstSearchIP.Items.Clear();

            // alphabet sort (temporary flagset on)
            lstSearchIP.Sorted = false;

            try
            {

                // Get Directory.
                string[] strDirs = Directory.GetDirectories(strPath, "*", System.IO.SearchOption.TopDirectoryOnly);

                if (strDirs.Length == 0)
                {
                    lstSearchIP.Items.Add(mMSG_NO);
                }
                else
                {
                    for (c = 0; c <= strDirs.Length - 1; c++)
                    {

                        strIP4 = strDirs[c].Trim().Replace(strFull, "")  + ".1";

                        getSearchIP(strIP4, ref strIp3, ref strIp3Org);

                        // add list
                        lstSearchIP.Items.Add(strIp3);
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors, such as a missing trace folder, are shown in a message box and leave the
                // list without items.
                strMsg = " is SetSearchIPList Error.";
                strMsg = strMsg + "\r\n " + ex.Message;
                MessageBox.Show(strMsg, "Verification", MessageBoxButtons.OK);
            }

            // alphabet sort 
            lstSearchIP.Sorted = true;
        }

        #endregion


    }
}
