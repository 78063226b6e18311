/*
 * Shows a single mail attachment, or a mail object, in a fixed-size dialog whose only child is a
 * panel docked to fill it. The constructors only store their inputs, and all the work happens in
 * the Shown handler. That handler first makes sure a fallback picture file exists, then chooses
 * one display: an object preview through MainPreviewControl, a stretched "no preview" image, a PDF
 * control, or a MainPreviewControl loaded from the file path. Its finally block sets
 * MessageClass.obj_isCopyDone to true, while showProcess sets it back to false. Closing and
 * Dispose both release the hosted preview controls through DisposeMembers, which the Office
 * helpers here, an extension table and a registry-based version probe, do not touch.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using SysReflection = System.Reflection;
using System.Reflection;

using w = MailExaminer.UserControls;
using PreviewHandlers;
using SysFramework.Widgets.BriroNex;
using Microsoft.Win32;
using System.Collections.Generic;

namespace SelriVel.UI.MailPreview.Forms
{
    /// <summary>
    /// Callers pick the mode by constructor: the first one previews a file from its path and bytes,
    /// and the second previews an in-memory object.
    /// </summary>
    public class AttachmentPreview : Form
    {
        #region "Members"

        /// <summary>
        /// Serves as the source name in every LogError call and also as the form's Name, set in
        /// InitializeComponent.
        /// </summary>
        public const string CLASS_NAME = "AttachmentPreview";
        internal static OfficeComponentVersion OFFICEINSTALLED = null;

        private string m_AttachmentPath;
        private string m_strAttchmentName;
        /// <summary>
        /// Shown builds a preview control only when this is ActivexControl, so with this default a
        /// supported file passes the checks and the panel stays as it is.
        /// </summary>
        private MailControl.PreviewAttachmentInControl m_prevAttachInControl = MailControl.PreviewAttachmentInControl.WebBrowser;

        public static System.Collections.Specialized.ListDictionary m_objListDictionaryExtension = null;

        /// <summary>
        /// Created on first use by Shown for ".pdf" attachments, then reused; DisposeMembers
        /// disposes it and clears the field.
        /// </summary>
        public MailExaminer.UserControls.SysPDFPreview m_objPdfPreviewControl = null; // for pdf preview
        /// <summary>
        /// A fresh instance is made for every file or object preview, and any earlier instance is
        /// disposed first.
        /// </summary>
        private MainPreviewControl m_PreviewHandler = null;
        /// <summary>
        /// A null value here makes Shown show the no-preview image before the extension is checked;
        /// otherwise the bytes go to the PDF control.
        /// </summary>
        public byte[] m_objAttachmentByteArray = null; // Array Containing Bytes for the Preview file

        private object m_previewObject = null;
        /// <summary>
        /// Set only by the object constructor, and only when the object is non-null; it sends Shown
        /// down the previewByObject path.
        /// </summary>
        private Boolean isObjectPreview = false; // check if we to display any mail objects

        private Event_Attachment_ReturnParams returnParams;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The host for every preview; Shown clears its child controls before it shows the
        /// no-preview image or the PDF control.
        /// </summary>
        private Panel pnlBack;

        #endregion "Members"

        #region "Constructor"

        /// <summary>
        /// Only records its arguments; nothing is loaded until the Shown event. The title becomes
        /// the designer text plus the name in parentheses, e.g. "a.pdf" gives "Attachment
        /// Preview(a.pdf)".
        /// </summary>
        public AttachmentPreview(String SelectedAttachmentName, String AttachmentPath, MailControl.PreviewAttachmentInControl prevAttachInControl, byte[] p_objAttachmentByteArray)
        {
            try
            {
                try
                {
                    // An exception from the designer setup is swallowed, so construction continues
                    // and the fields are still assigned.
                    InitializeComponent();
                }
                catch { }
                this.Text = this.Text + "(" + SelectedAttachmentName + ")";
                m_prevAttachInControl = prevAttachInControl;
                m_AttachmentPath = AttachmentPath;
                m_strAttchmentName = SelectedAttachmentName;
                m_objAttachmentByteArray = p_objAttachmentByteArray;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, CLASS_NAME, ex);
            }
            finally
            {
                p_objAttachmentByteArray = null;
            }
        }

        /// <summary>
        /// Leaves the path, the bytes and the display mode at their defaults, because the object
        /// path in Shown does not use them.
        /// </summary>
        public AttachmentPreview(attachmentPreviewParams pAttachmentPreviewParams)
        {
            try
            {
                try
                {
                    InitializeComponent();
                }
                catch { }

                // to set title
                this.Text = this.Text + "(" + pAttachmentPreviewParams._SelectedAttachmentName + ")";
                this.m_strAttchmentName = pAttachmentPreviewParams._SelectedAttachmentName;
                m_previewObject = pAttachmentPreviewParams._PreviewAttchmentObject;
                if (m_previewObject != null) isObjectPreview = true;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, CLASS_NAME, ex);
            }
        }
        #endregion "Constructor"

        #region "Events"

        /// <summary>
        /// Wired to Load but left empty; the preview is built in Shown, after the form is on
        /// screen.
        /// </summary>
        private void AttachmentPreview_Load(object sender, EventArgs e)
        {
        }

        #endregion "Events"

        #region "Browser Event"

        /// <summary>
        /// Turns the form back on once a browser document has finished loading.
        /// </summary>
        private void webBrowser_AttachmentPreview_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.Enabled = true;
        }

        private void m_objBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        #endregion "Browser Event"

        #region "Methods"

        /// <summary>
        /// Swaps every character that Path.GetInvalidFileNameChars reports for '_', then cuts the
        /// result to 250 characters; e.g. "a/b:c.txt" becomes "a_b_c.txt" on Windows. A null input
        /// makes Replace throw, and the empty catch then returns null unchanged.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            string strFileName = filename;
            try
            {
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    strFileName = strFileName.Replace(invalidChar, '_');
                }
                // Cutting a name longer than 250 characters can drop its extension, and that
                // changes what Shown later takes as the extension.
                if (strFileName.Length > 250)
                {
                    strFileName = strFileName.Substring(0, 250);
                }
            }
            catch (Exception)
            {
            }
            return strFileName;
        }

        /// <summary>
        /// Runs regsvr32 with the /s switch (no message boxes) and the quoted path, and blocks
        /// until it exits; any failure to start is ignored.
        /// </summary>
        internal void Registar_Dlls(string filePath)
        {
            try
            {
                string strArguments = "/s \"" + filePath + "\"";
                Process objProcess = new Process();
                objProcess.StartInfo.FileName = "regsvr32.exe";
                objProcess.StartInfo.Arguments = strArguments;
                objProcess.StartInfo.UseShellExecute = false;
                objProcess.StartInfo.CreateNoWindow = true;
                objProcess.StartInfo.RedirectStandardOutput = true;
                objProcess.Start();
                objProcess.WaitForExit();
                objProcess.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes MessageClass.NoPreviewAvailableBytes to NoPreviewAvailable.gif next to the
        /// executing assembly, but only when that file does not exist yet, so an existing file is
        /// never overwritten. Errors, including null bytes, are logged and not rethrown.
        /// </summary>
        public void CreateNOpreviewAvailable()
        {
            byte[] objByte = null;
            try
            {
                objByte = MessageClass.NoPreviewAvailableBytes;

                if (!System.IO.File.Exists(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(SysReflection.Assembly.GetExecutingAssembly().Location), "NoPreviewAvailable.gif")))
                {
                    // To Create file with NoPreviewAvailable
                    FileStream objFileStream = new FileStream(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(SysReflection.Assembly.GetExecutingAssembly().Location), "NoPreviewAvailable.gif"), FileMode.Create);
                    objFileStream.Write(objByte, 0, objByte.Length);
                    objFileStream.Close();
                }
            }
            catch (Exception ex1)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, "CreateNOpreviewAvailable", ex1);
            }
            finally
            {
                objByte = null;
            }
        }

        /// <summary>
        /// Clears the shared copy flag; the finally block of the Shown handler sets it back to true
        /// when the preview attempt ends.
        /// </summary>
        internal void showProcess()
        {
            try
            {
                MessageClass.obj_isCopyDone = false;
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, "showProcess", ex);
            }
        }

        #region "Ms Office handling"

        /// <summary>
        /// Builds the extension table on every call and looks the extension up in lower case. For
        /// example, "Report.DOCX" gives ".DOCX", then "DOCX", then "docx", which maps to Word with
        /// WORD2007ORABOVE. It returns null for an unknown extension, an empty path or a name with
        /// no extension.
        /// </summary>
        private MSOfficeFileDetails GetMSOfficeFileVersionAndType(string FilePath)
        {
            OfficeComponent pOfficeComponentNotAvalable = OfficeComponent.NONE;
            bool isGetValue = false;

            Dictionary<string, MSOfficeFileDetails> objDictMSExtension = new Dictionary<string, MSOfficeFileDetails>();
            MSOfficeFileDetails pMSOfficeFileDetails = null;

            try
            {
                // The keys must stay distinct, because Dictionary.Add throws on a duplicate, and
                // that exception would end the table early with only the logged error.
                objDictMSExtension.Add("docx", new MSOfficeFileDetails("docx", MSOfficeFileType.Word, OfficeComponent.WORD2007ORABOVE));
                objDictMSExtension.Add("docm", new MSOfficeFileDetails("docm", MSOfficeFileType.Word, OfficeComponent.WORD2007ORABOVE));
                objDictMSExtension.Add("dotx", new MSOfficeFileDetails("dotx", MSOfficeFileType.Word, OfficeComponent.WORD2007ORABOVE));
                objDictMSExtension.Add("dotm", new MSOfficeFileDetails("dotm", MSOfficeFileType.Word, OfficeComponent.WORD2007ORABOVE));

                objDictMSExtension.Add("xlsx", new MSOfficeFileDetails("xlsx", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                objDictMSExtension.Add("xlsm", new MSOfficeFileDetails("xlsm", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                objDictMSExtension.Add("xltx", new MSOfficeFileDetails("xltx", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                objDictMSExtension.Add("xltm", new MSOfficeFileDetails("xltm", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                objDictMSExtension.Add("xlsb", new MSOfficeFileDetails("xlsb", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                objDictMSExtension.Add("xlam", new MSOfficeFileDetails("xlam", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));
                objDictMSExtension.Add("xll", new MSOfficeFileDetails("xll", MSOfficeFileType.Excel, OfficeComponent.EXCEL2007ORABOVE));

                objDictMSExtension.Add("pptx", new MSOfficeFileDetails("pptx", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                objDictMSExtension.Add("pptm", new MSOfficeFileDetails("pptm", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                objDictMSExtension.Add("potx", new MSOfficeFileDetails("potx", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                objDictMSExtension.Add("potm", new MSOfficeFileDetails("potm", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                objDictMSExtension.Add("ppam", new MSOfficeFileDetails("ppam", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                objDictMSExtension.Add("ppsx", new MSOfficeFileDetails("ppsx", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));
                objDictMSExtension.Add("ppsm", new MSOfficeFileDetails("ppsm", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2007ORABOVE));

                objDictMSExtension.Add("doc", new MSOfficeFileDetails("doc", MSOfficeFileType.Word, OfficeComponent.WORD2003ORBELOW));
                objDictMSExtension.Add("ppt", new MSOfficeFileDetails("ppt", MSOfficeFileType.Powerpoint, OfficeComponent.PPT2003ORBELOW));

                // "csv" is grouped with the older Excel formats, not the 2007-or-above ones.
                objDictMSExtension.Add("csv", new MSOfficeFileDetails("csv", MSOfficeFileType.Excel, OfficeComponent.EXCEL2003ORBELOW));
                objDictMSExtension.Add("xls", new MSOfficeFileDetails("xls", MSOfficeFileType.Excel, OfficeComponent.EXCEL2003ORBELOW));

            }
            catch (Exception exp1)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, "isMSOfficeFileOfVersion2007", exp1);
            }

            try
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    // These exceptions are caught just below and only logged, so the caller
                    // receives null rather than an exception.
                    throw new Exception("File Path is null.");
                }

                string strExtension = System.IO.Path.GetExtension(FilePath);
                if (string.IsNullOrEmpty(strExtension))
                {
                    throw new Exception("Invalid File. File does not have any extension");
                }
                // GetExtension keeps the leading dot, as in ".xlsx", while the table keys have
                // none.
                strExtension = strExtension.TrimStart(new char[] { '.' });

                if (objDictMSExtension.ContainsKey(strExtension.ToLower()))
                {
                    pMSOfficeFileDetails = objDictMSExtension[strExtension.ToLower()];
                }
            }
            catch (Exception exp1)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, "isMSOfficeFileOfVersion2007", exp1);
            }

            return pMSOfficeFileDetails;
        }


        /// <summary>
        /// Reports whether the extension is one of the same 22 entries that GetMSOfficeFileDetails
        /// maps, comparing without case; the two lists have to be changed together.
        /// </summary>
        private bool IsFileOfTypeMSOffice(string FilePath)
        {
            bool isMSOfficeFile = false;

            string[] extensions ={ "docx",
                                       "docm",
                                       "dotx",
                                        "dotm",
                                       "xlsx",
                                        "xlsm",
                                         "xltx",
                                        "xltm",
                                        "xlsb", "xlam", "xll",
                                        "pptx",
                                        "pptm",
                                        "potx",
                                        "potm",
                                        "ppam",
                                        "ppsx",
                                        "ppsm",
                                       "doc",
                                       "ppt",
                                       "csv",
                                       "xls"
                                        };

            try
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    throw new Exception("File Path is null.");
                }

                string strExtension = System.IO.Path.GetExtension(FilePath);
                if (string.IsNullOrEmpty(strExtension))
                {
                    throw new Exception("Invalid File. File does not have any extension");
                }
                strExtension = strExtension.TrimStart(new char[] { '.' });
                for (int intCnt = 0; intCnt < extensions.Length; intCnt++)
                {
                    try
                    {
                        // Empty entries are skipped so that they can never match.
                        if (extensions[intCnt] != "")
                        {
                            if (extensions[intCnt].ToLower() == strExtension.ToLower())
                            {
                                isMSOfficeFile = true;
                                break;
                            }
                        }
                    }
                    catch (Exception exp1)
                    {
                        MessageClass.m_objLogFile.LogError(CLASS_NAME, "IsFileOfTypeMSOffice", exp1);
                    }
                }
            }
            catch (Exception exp1)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, "IsFileOfTypeMSOffice", exp1);
            }

            return isMSOfficeFile;
        }
        #endregion "Ms Office handling"

        /// <summary>
        /// Disposes the PDF control and the preview handler and clears both fields, so the second
        /// call during FormClosing and then Dispose does nothing.
        /// </summary>
        private void DisposeMembers()
        {
            try
            {
                if (m_objPdfPreviewControl != null)
                {
                    m_objPdfPreviewControl.Dispose();
                    m_objPdfPreviewControl = null;
                }
                if (!(null == m_PreviewHandler))
                {
                    m_PreviewHandler.Dispose();
                    m_PreviewHandler = null;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, " DisposeMembers", ex);
            }
        }
        #endregion "Methods"

        /// <summary>
        /// Maps a 2003-or-below component to its executable, reads the "Path" value of that
        /// program's App Paths key from HKCU and then from HKLM, and parses the last folder name as
        /// a version. Version 12 or higher gives the 2007-or-above variant. Any other input ends in
        /// NONE, because the closing switch has no case for it.
        /// </summary>
        private OfficeComponent GetOfficeComponentPath(OfficeComponent p_officeComponent)
        {
            string strOfficePath = string.Empty;
            string strAppName = string.Empty;
            RegistryKey regKey;

            try
            {
                switch (p_officeComponent)
                {
                    case OfficeComponent.WORD2003ORBELOW:
                        strAppName = "winword.exe";
                        break;
                    case OfficeComponent.EXCEL2003ORBELOW:
                        strAppName = "excel.exe";
                        break;
                    case OfficeComponent.PPT2003ORBELOW:
                        strAppName = "powerpnt.exe";
                        break;
                }


                regKey = Registry.CurrentUser;
                try
                {
                    regKey = regKey.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" + strAppName, false);
                    if (null != regKey)
                    {
                        // If the "Path" value is missing, GetValue returns null and ToString
                        // throws; the catch logs it, the path stays empty, and the HKLM lookup
                        // runs.
                        strOfficePath = regKey.GetValue("Path").ToString();
                    }
                }
                catch (Exception exp3)
                {
                    MessageClass.m_objLogFile.LogError(CLASS_NAME, "GetOfficeComponentPath", exp3);
                }

                if (null != regKey) //the per-user key, before it gives way to the machine's
                    regKey.Close();
                regKey = Registry.LocalMachine;
                // The machine-wide key is read only when the per-user key produced no path.
                if (string.IsNullOrEmpty(strOfficePath))
                {
                    try
                    {
                        regKey = regKey.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\" + strAppName, false);
                        if (null != regKey)
                        {
                            strOfficePath = regKey.GetValue("Path").ToString();
                        }
                    }
                    catch (Exception exp3)
                    {
                        MessageClass.m_objLogFile.LogError(CLASS_NAME, "GetOfficeComponentPath", exp3);
                    }
                }

                if (null != regKey)
                    regKey.Close();
            }
            catch (Exception exp4)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, "GetOfficeComponentPath", exp4);
                return OfficeComponent.NONE;
            }

            if (!string.IsNullOrEmpty(strOfficePath))
            {
                string strVersion = string.Empty;
                int intVersion = 0;
                // For example, "C:\Program Files\Microsoft Office\Office12\" loses its trailing
                // slash, the last segment "Office12" is taken, and its last two characters "12"
                // give version 12.
                strOfficePath = strOfficePath.TrimEnd(new char[] { '\\' });
                if (strOfficePath.LastIndexOf('\\') != -1)
                {
                    strVersion = strOfficePath.Substring(strOfficePath.LastIndexOf('\\'));
                    strVersion = strVersion.Trim(new char[] { '\\' });
                    // A folder named plainly "Office" counts as version 11, so it lands in the
                    // 2003-or-below result.
                    if (strVersion.ToUpper() == "OFFICE")
                        strVersion = "11";
                    try
                    {
                        // A segment shorter than two characters leaves the version at 0; two
                        // trailing non-digits make Convert throw, the error is logged, and the
                        // version also stays 0, so both cases return the 2003-or-below value.
                        if (strVersion.Length >= 2)
                        {
                            strVersion = strVersion.Substring(strVersion.Length - 2);
                            intVersion = Convert.ToInt32(strVersion);
                        }
                    }
                    catch (Exception exp2)
                    {
                        MessageClass.m_objLogFile.LogError(CLASS_NAME, "GetOfficeComponentPath", exp2);
                    }
                    switch (p_officeComponent)
                    {
                        case OfficeComponent.WORD2003ORBELOW:
                            if (intVersion >= 12)
                                return OfficeComponent.WORD2007ORABOVE;
                            else
                                return OfficeComponent.WORD2003ORBELOW;
                        case OfficeComponent.EXCEL2003ORBELOW:
                            if (intVersion >= 12)
                                return OfficeComponent.EXCEL2007ORABOVE;
                            else
                                return OfficeComponent.EXCEL2003ORBELOW;
                        case OfficeComponent.PPT2003ORBELOW:
                            if (intVersion >= 12)
                                return OfficeComponent.PPT2007ORABOVE;
                            else
                                return OfficeComponent.PPT2003ORBELOW;
                    }
                }
            }
            return OfficeComponent.NONE;
        }

        #region "Events"

        /// <summary>
        /// Cancels navigation to Internet Explorer's built-in "navigation cancelled" and DNS error
        /// pages, so those pages are not shown in place of the attachment.
        /// </summary>
        private void webBrowser_AttachmentPreview_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                string strEventUrl = e.Url.ToString();
                if (strEventUrl.StartsWith("res://ieframe.dll/navcancl.htm") || strEventUrl.StartsWith("res://ieframe.dll/dnserror"))
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, "webBrowser_AttachmentPreview_Navigating", ex);
            }
        }

        /// <summary>
        /// Frees the hosted preview controls as the dialog closes; Dispose calls DisposeMembers
        /// again, which is harmless because the fields are already null.
        /// </summary>
        private void AttachmentPreview_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                DisposeMembers();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Chooses the display in this order: object preview; otherwise the no-preview image for
        /// missing bytes or an unsupported extension; otherwise, in ActiveX mode, the PDF control
        /// for ".pdf" and a MainPreviewControl for anything else. Every exit, including the early
        /// returns and any logged exception, passes through the finally block.
        /// </summary>
        private void AttachmentPreview_Shown(object sender, EventArgs e)
        {
            string extention = null;
            bool blnIsAssembliesRegistered = false;

            try
            {
                try
                {
                    if (isObjectPreview)
                    {
                        // The fallback picture file is made sure of on both paths, before any
                        // preview is tried.
                        CreateNOpreviewAvailable();
                        previewByObject();
                    }
                    else
                    {

                        try
                        {
                            CreateNOpreviewAvailable();

                            // Missing bytes show the placeholder straight away, even when the name
                            // has a supported extension.
                            if (m_objAttachmentByteArray == null)
                            {
                                pnlBack.Controls.Clear();
                                // Image.FromFile keeps the picture file locked until the image is
                                // disposed, which Dispose does through pnlBack.BackgroundImage.
                                pnlBack.BackgroundImage = Image.FromFile(MessageClass.str_Image_NoPreviewAvailableFilePath);

                                pnlBack.BackColor = System.Drawing.Color.White;
                                pnlBack.BackgroundImageLayout = ImageLayout.Stretch;
                                pnlBack.Visible = true;
                                return;
                            }

                            // The cleaned name replaces the stored one, so later steps use the
                            // version with '_' substitutions.
                            m_strAttchmentName = RemoveInvalidCharsFromFileName(m_strAttchmentName);

                            string partToRemove = m_strAttchmentName;
                            // The extension keeps its dot and starts at the last dot, e.g.
                            // "report.final.PDF" gives ".PDF"; a name with no dot, such as
                            // "README", is used whole.
                            if (partToRemove.Contains("."))
                            {
                                partToRemove = partToRemove.Substring(partToRemove.LastIndexOf('.'));
                            }
                            else
                            {
                                partToRemove = m_strAttchmentName;
                            }
                            extention = partToRemove;

                            //Getting extension
                            if (!MailControl.m_objSupportedExtention.Contains(extention.ToUpper()))
                            {
                                pnlBack.Controls.Clear();
                                pnlBack.BackgroundImage = Image.FromFile(MessageClass.str_Image_NoPreviewAvailableFilePath);

                                pnlBack.BackColor = System.Drawing.Color.White;
                                pnlBack.BackgroundImageLayout = ImageLayout.Stretch;
                                pnlBack.Visible = true;
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.m_objLogFile.LogError(CLASS_NAME, "AttachmentPreview_Load", ex);
                        }

                        // Only ActiveX mode builds a control; in any other mode a supported
                        // attachment passes through without adding anything to the panel.
                        if (m_prevAttachInControl == MailControl.PreviewAttachmentInControl.ActivexControl)
                        {
                            // The comparison ignores case, so ".PDF" and ".Pdf" also use the PDF
                            // control.
                            if (extention.ToLower().Equals(".pdf"))
                            {
                                try
                                {
                                    pnlBack.Controls.Clear();
                                    // An existing PDF control is reused, and because Clear removed
                                    // it from the panel, only a newly created one is added back
                                    // here.
                                    if (m_objPdfPreviewControl == null)
                                    {
                                        m_objPdfPreviewControl = new w.SysPDFPreview();
                                        pnlBack.Controls.Add(m_objPdfPreviewControl);
                                        m_objPdfPreviewControl.Visible = true;
                                    }
                                    m_objPdfPreviewControl.Visible = true;
                                    m_objPdfPreviewControl.Dock = DockStyle.Fill;
                                    // The PDF control receives the path, the shared preview folder
                                    // and the bytes, in that order.
                                    m_objPdfPreviewControl.FullPath = m_AttachmentPath;
                                    m_objPdfPreviewControl.PreviewFolderPath = MailControl.m_strPreViewFolderPath;
                                    m_objPdfPreviewControl.FileByteArray = m_objAttachmentByteArray;
                                }
                                catch (Exception ex)
                                {
                                    MessageClass.m_objLogFile.LogError(CLASS_NAME, "AttachmentPreview_Load", ex);
                                }
                            }
                            else
                            {
                                // The PDF control is hidden so that it cannot show through behind
                                // the generic preview.
                                if (m_objPdfPreviewControl != null)
                                    m_objPdfPreviewControl.Visible = false;

                                if (!(null == m_PreviewHandler))
                                {
                                    if (this.Controls.Contains(m_PreviewHandler))
                                        this.Controls.Remove(m_PreviewHandler);

                                    // The old handler is disposed before its replacement is
                                    // created, so at most one handler exists at a time.
                                    m_PreviewHandler.Dispose();
                                    m_PreviewHandler = null;
                                }

                                m_PreviewHandler = new MainPreviewControl();
                                pnlBack.Controls.Add(m_PreviewHandler);
                                m_PreviewHandler.Visible = true;
                                m_PreviewHandler.Dock = DockStyle.Fill;
                                // to  reset the display
                                m_PreviewHandler.ResetText();

                                // A false result hides the handler, which leaves the panel without
                                // a visible preview.
                                blnIsAssembliesRegistered = m_PreviewHandler.Preview_File(m_AttachmentPath);
                                if (!blnIsAssembliesRegistered)
                                {
                                    if (!(null == m_PreviewHandler))
                                        m_PreviewHandler.Visible = false;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageClass.m_objLogFile.LogError(CLASS_NAME, "AttachmentPreview_Load", ex);
                }
            }

            finally
            {
                MessageClass.obj_isCopyDone = true;
            }
        }

        /// <summary>
        /// Replaces any earlier handler with a new MainPreviewControl in the panel and passes it
        /// the stored object inside a PreviewParam; a false result hides the handler.
        /// </summary>
        private void previewByObject()
        {
            PreviewParam pPreviewParam = null;
            Boolean blnIsPreviewed = false;

            try
            {
                pPreviewParam = new PreviewParam();
                pPreviewParam.m_Preview_object = m_previewObject;

                if (m_objPdfPreviewControl != null)
                    m_objPdfPreviewControl.Visible = false;

                if (!(null == m_PreviewHandler))
                {
                    if (this.Controls.Contains(m_PreviewHandler))
                        this.Controls.Remove(m_PreviewHandler);

                    m_PreviewHandler.Dispose();
                    m_PreviewHandler = null;
                }

                m_PreviewHandler = new MainPreviewControl();
                pnlBack.Controls.Add(m_PreviewHandler);
                m_PreviewHandler.Visible = true;
                m_PreviewHandler.Dock = DockStyle.Fill;
                // to  reset the display
                m_PreviewHandler.ResetText();

                // The object is always handed over with the extension ".eml", whatever the
                // attachment name was.
                pPreviewParam.m_preview_extension = ".eml";
                blnIsPreviewed = m_PreviewHandler.Preview_Object(pPreviewParam);
                if (!blnIsPreviewed)
                {
                    if (!(null == m_PreviewHandler))
                        m_PreviewHandler.Visible = false;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.LogError(CLASS_NAME, " ==> previewByObject ", ex);
            }
        }

        #endregion "Events"

        /// <summary>
        /// Disposes the designer components, the no-preview background image and the hosted preview
        /// controls before the base Form disposal; a failure in DisposeMembers is swallowed so that
        /// base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && null != pnlBack && null != pnlBack.BackgroundImage) //the no-preview picture loaded from its file
                pnlBack.BackgroundImage.Dispose();
            try
            {
                DisposeMembers();
            }
            catch (Exception)
            {
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the panel docked to fill a 794 by 572 fixed dialog centered on screen, and wires
        /// the FormClosing, Load and Shown handlers on which the preview flow depends.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBack = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlBack
            // 
            this.pnlBack.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBack.Location = new System.Drawing.Point(0, 0);
            this.pnlBack.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBack.Name = "pnlBack";
            this.pnlBack.Size = new System.Drawing.Size(794, 572);
            this.pnlBack.TabIndex = 1;
            // 
            // AttachmentPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 572);
            this.Controls.Add(this.pnlBack);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = CLASS_NAME;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Attachment Preview";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AttachmentPreview_FormClosing);
            this.Load += new System.EventHandler(this.AttachmentPreview_Load);
            this.Shown += new System.EventHandler(this.AttachmentPreview_Shown);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Holds one detected OfficeComponent value each for Word, Excel and PowerPoint; it is the
        /// type of the static OFFICEINSTALLED field.
        /// </summary>
        internal class OfficeComponentVersion
        {
            internal AttachmentPreview.OfficeComponent word;
            internal AttachmentPreview.OfficeComponent excel;
            internal AttachmentPreview.OfficeComponent ppt;

            internal OfficeComponentVersion(AttachmentPreview.OfficeComponent word, AttachmentPreview.OfficeComponent excel, AttachmentPreview.OfficeComponent ppt)
            {
                this.word = word;
                this.excel = excel;
                this.ppt = ppt;
            }
        }

        /// <summary>
        /// One entry of the extension table: the extension without its dot, the Office application
        /// family, and the version group that format belongs to.
        /// </summary>
        internal class MSOfficeFileDetails
        {
            internal string extension;
            internal MSOfficeFileType FileType;
            internal OfficeComponent OfficeVersion;

            internal MSOfficeFileDetails(string ext, MSOfficeFileType filetype, OfficeComponent officeVer)
            {
                extension = ext;
                FileType = filetype;
                OfficeVersion = officeVer;

            }
        }

        internal enum MSOfficeFileType
        {
            Word,
            Powerpoint,
            Excel
        }

        /// <summary>
        /// NONE is the result when GetOfficeComponentPath cannot decide; the three 2003-or-below
        /// values are the inputs it accepts, and each can be raised to its 2007-or-above partner.
        /// </summary>
        internal enum OfficeComponent
        {
            NONE,
            WORD2003ORBELOW,
            WORD2007ORABOVE,
            EXCEL2003ORBELOW,
            EXCEL2007ORABOVE,
            PPT2003ORBELOW,
            PPT2007ORABOVE
        }
    }
}
