using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace nasubycomm
{
    /// <summary>
    /// Common functions of forms.
    /// </summary>
    public class clsCommForm
    {
        /// <summary>
        /// Get or save the place (and size) of a form.
        /// file : (settings folder)\(form name)_form.ini
        /// </summary>
        /// <param name="objForm"></param>
        /// <param name="eSet"></param>
        /// <param name="bolSize">true(also the size)</param>
        public void pGetSaveFormSetting(Form objForm, clsComm.eGetSave eSet, bool bolSize)
        {
            clsComm cComm = new clsComm();
            clsFile cFile = new clsFile();
            string strF = cFile.pAddPathFile(cFile.pGetPath2AppDataRoamingGalratecAppExeRoute(), objForm.Name + "_form.ini");
            Rectangle objRect = objForm.WindowState == FormWindowState.Normal ? objForm.Bounds : objForm.RestoreBounds;

            if (eSet == clsComm.eGetSave.eSave)
            {
                File.WriteAllLines(strF, new string[] { "LEFT:" + objRect.Left, "TOP:" + objRect.Top, "WIDTH:" + objRect.Width, "HEIGHT:" + objRect.Height });
                return;
            }

            if (cFile.pChkFile(strF) == clsComm.eRetCode.failed)
            {
                return;
            }

            foreach (string strLine in File.ReadAllLines(strF))
            {
                int c = strLine.IndexOf(":");
                int intWk = (int)cComm.pIn2Number(strLine.Substring(c + 1));

                switch (strLine.Substring(0, c + 1))
                {
                    case "LEFT:":
                        objRect.X = intWk;
                        break;
                    case "TOP:":
                        objRect.Y = intWk;
                        break;
                    case "WIDTH:":
                        objRect.Width = intWk > 0 ? intWk : objRect.Width;
                        break;
                    case "HEIGHT:":
                        objRect.Height = intWk > 0 ? intWk : objRect.Height;
                        break;
                }
            }

            objForm.StartPosition = FormStartPosition.Manual;
            objForm.Location = objRect.Location;

            if (bolSize)
            {
                objForm.Size = objRect.Size;
            }
        }

        /// <summary>
        /// Show or hide the message label, in front, redrawn at once.
        /// </summary>
        /// <param name="objForm"></param>
        /// <param name="lblMsg"></param>
        /// <param name="bolVisible"></param>
        /// <param name="strMsg"></param>
        public void pShowLabel(Form objForm, Label lblMsg, bool bolVisible, string strMsg)
        {
            lblMsg.Text = strMsg;
            lblMsg.Visible = bolVisible;

            if (bolVisible)
            {
                lblMsg.BringToFront();
            }
            lblMsg.Refresh();
        }

        /// <summary>
        /// Enable or disable the buttons of a form.
        /// </summary>
        /// <param name="objForm"></param>
        /// <param name="bolEnabled"></param>
        public void pEnabledButton(Control objForm, bool bolEnabled)
        {
            foreach (Control objCtl in objForm.Controls)
            {
                if (objCtl is Button)
                {
                    objCtl.Enabled = bolEnabled;
                }
                pEnabledButton(objCtl, bolEnabled);
            }
        }

        /// <summary>
        /// Client area of a form.
        /// </summary>
        /// <param name="objForm"></param>
        /// <returns></returns>
        public clsWh pGetFormClientSize(Form objForm)
        {
            clsWh objWh = new clsWh();

            objWh.w = objForm.ClientSize.Width;
            objWh.h = objForm.ClientSize.Height;

            return objWh;
        }

        /// <summary>
        /// Stop the redrawing of a control.
        /// </summary>
        /// <param name="objCtl"></param>
        public void pControlRedrawSuspend(Control objCtl)
        {
            objCtl.SuspendLayout();
        }

        /// <summary>
        /// Restart the redrawing of a control.
        /// </summary>
        /// <param name="objCtl"></param>
        public void pControlRedrawResume(Control objCtl)
        {
            objCtl.ResumeLayout();
            objCtl.Refresh();
        }
    }
}
