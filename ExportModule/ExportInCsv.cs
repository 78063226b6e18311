/*
 * Writes a DataTable to a new CSV file: a header line of the columns, then one line per row.
 * Commas inside values become underscores and DBNull becomes an empty field. An existing file is
 * never overwritten; a numbered name is chosen instead. Failures are logged through log4net and
 * not rethrown, so callers get no error signal.
 */
using System;
using System.Data;
using System.IO;
using log4net;
using System.Windows.Forms;

namespace ExportModule
{
    class ExportInCsv
    {
        string m_strClassName = "ExportInCsv";

        static ILog m_objLogFile = null;

        public void CreateCSVfile(DataTable dtable, string strFilePath, bool append)
        {
            string strFunctionName = "CreateCSVfile";
            StreamWriter wrt = null;
            try
            {

                // The logger is fetched before any work so the catch block can always use it; the
                // field is static and shared by all instances.
                m_objLogFile = LogManager.GetLogger("ExportInCsv");

                int nextFile = 0;
                string data = null;
                string newFilePath = Path.GetDirectoryName(strFilePath);
                string fileName = Path.GetFileName(strFilePath);
                // Each pass rebuilds the name from the original path, so suffixes don't stack. For
                // example, with report.csv present the loop tries report(0).csv, then
                // report(1).csv, until a name is free.
                while (File.Exists(newFilePath + Path.DirectorySeparatorChar + fileName))
                {
                    fileName = Path.GetFileNameWithoutExtension(strFilePath);
                    string ext = Path.GetExtension(strFilePath);
                    fileName = fileName + "(" + nextFile + ")" + ext;
                    nextFile++;
                }

                newFilePath = newFilePath + Path.DirectorySeparatorChar + fileName;

                wrt = new StreamWriter(newFilePath, append);
                int iColCount = dtable.Columns.Count;
                int iColIndex = 0;
                for (iColIndex = 0; iColIndex < iColCount; iColIndex++)
                {
                    // Writes each DataColumn through its ToString. Header text is not
                    // comma-escaped as data values are.
                    wrt.Write(dtable.Columns[iColIndex]);
                    if (iColIndex < iColCount - 1)
                    {
                        wrt.Write(",");
                    }
                }
                wrt.Write(wrt.NewLine);
                foreach (DataRow rec in dtable.Rows)
                {
                    for (iColIndex = 0; iColIndex < iColCount; iColIndex++)
                    {
                        if (!Convert.IsDBNull(rec[iColIndex]))
                        {
                            data = rec[iColIndex].ToString();
                            // Replacing commas keeps every line at exactly iColCount fields; for
                            // example, "Smith, J" becomes "Smith_ J".
                            data = data.Replace(",", "_");
                            wrt.Write(data);
                        }
                        if (iColIndex < iColCount - 1)
                        {
                            wrt.Write(",");
                        }
                    }
                    wrt.Write(wrt.NewLine);
                }

                wrt.Close();
            }
            catch (Exception exp)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFunctionName + exp);
            }
            finally
            {
                // After the normal Close in the try block, closing again does nothing harmful.
                if (wrt != null) //closed on an error too
                    wrt.Close();
            }
        }
    }
}
