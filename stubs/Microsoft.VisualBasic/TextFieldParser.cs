// Stand-in for Microsoft.VisualBasic.FileIO.TextFieldParser (Debian's Mono has no Microsoft.VisualBasic.dll):
// only the members netSearch calls. Reads delimited fields as CSV does: a field in double quotes may hold
// the delimiters, doubled quotes and line breaks; blank lines are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.VisualBasic.FileIO
{
    /// <summary>
    /// Reader of delimited text files.
    /// </summary>
    public class TextFieldParser : IDisposable
    {
        private StreamReader objReader;
        private string strNextLine;

        /// <summary>
        /// Open the file (UTF-8 unless it has another byte order mark).
        /// </summary>
        /// <param name="path"></param>
        public TextFieldParser(string path)
        {
            objReader = new StreamReader(path, Encoding.UTF8, true);
            ReadNextLine();
        }

        /// <summary>
        /// Delimiters of the fields.
        /// </summary>
        public string[] Delimiters { get; set; }

        /// <summary>
        /// No line is left.
        /// </summary>
        public bool EndOfData
        {
            get { return strNextLine == null; }
        }

        /// <summary>
        /// Fields of the next line.
        /// </summary>
        /// <returns></returns>
        public string[] ReadFields()
        {
            List<string> lstFields = new List<string>();
            StringBuilder sbField = new StringBuilder();
            string strLine = strNextLine;
            bool bolQuoted = false;
            int i = 0;

            if (strLine == null)
            {
                return null;
            }

            while (true)
            {
                if (i == strLine.Length)
                {
                    if (bolQuoted && objReader.Peek() >= 0)
                    {
                        // line break in a quoted field.
                        sbField.Append('\n');
                        strLine = objReader.ReadLine();
                        i = 0;
                        continue;
                    }
                    lstFields.Add(sbField.ToString());
                    break;
                }

                char c = strLine[i];
                string strDelimiter = bolQuoted ? null : FindDelimiter(strLine, i);

                if (bolQuoted && c == '"' && i + 1 < strLine.Length && strLine[i + 1] == '"')
                {
                    sbField.Append('"');
                    i += 2;
                }
                else if (c == '"' && (bolQuoted || sbField.ToString().Trim().Length == 0))
                {
                    if (!bolQuoted)
                    {
                        sbField.Length = 0;
                    }
                    bolQuoted = !bolQuoted;
                    i++;
                }
                else if (strDelimiter != null)
                {
                    lstFields.Add(sbField.ToString());
                    sbField.Length = 0;
                    i += strDelimiter.Length;
                }
                else
                {
                    sbField.Append(c);
                    i++;
                }
            }

            ReadNextLine();
            return lstFields.ToArray();
        }

        /// <summary>
        /// Close the file.
        /// </summary>
        public void Dispose()
        {
            objReader.Dispose();
        }

        /// <summary>
        /// The delimiter that stands at the position, else null.
        /// </summary>
        private string FindDelimiter(string strLine, int i)
        {
            foreach (string strDelimiter in Delimiters ?? new string[0])
            {
                if (strDelimiter.Length > 0 && string.CompareOrdinal(strLine, i, strDelimiter, 0, strDelimiter.Length) == 0)
                {
                    return strDelimiter;
                }
            }
            return null;
        }

        /// <summary>
        /// Next line that is not blank (null at the end).
        /// </summary>
        private void ReadNextLine()
        {
            do
            {
                strNextLine = objReader.ReadLine();
            }
            while (strNextLine != null && strNextLine.Trim().Length == 0);
        }
    }
}
