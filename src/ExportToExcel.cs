/*
 * Writes a spreadsheet from parallel lists of input strings and their "True"/"False" outputs, then
 * saves it as MCDC_result.xlsx and opens it. The input rows are taken two per entry of the order
 * list. Each row gets a label, its input with one token highlighted in red, and its output.
 * Identical inputs share a fill colour. A summary of TRUE and FALSE sets per condition is written
 * in columns 5 and 6. All writing goes into one shared SLDocument, and createExcelFile must run
 * before Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using SpreadsheetLight; // http://spreadsheetlight.com/
using System.Windows;
using System.Diagnostics;

namespace MCDC_WPF
{
    class ExportToExcel : IDisposable
    {
        List<string> my_inputlist = new List<string>();
        List<string> my_outputlist = new List<string>();
        List<int> my_orderlist = new List<int>();
        List<string> my_name_of_condition = new List<string>();
        List<int> my_condition_position = new List<int>();
        List<List<int>> my_duplicated_test_cases = new List<List<int>>();
        List<string> tdcTRUE = new List<string>();
        List<string> tdcFALSE = new List<string>();
        SLDocument myFile = new SLDocument();
        private bool m_Disposed = false;

        /// <summary>
        /// Stores the caller's list references as they are, replacing the field initialisers. The
        /// caller and this object therefore share the same lists.
        /// </summary>
        public ExportToExcel(List<string> temp_inputlist, List<string> temp_outputlist, List<int> temp_orderlist, List<string> temp_name_of_condition, List<int> temp_condition_position)
        {
            this.my_inputlist = temp_inputlist;
            this.my_outputlist = temp_outputlist;
            this.my_orderlist = temp_orderlist;
            this.my_name_of_condition = temp_name_of_condition;
            this.my_condition_position= temp_condition_position;
        }

        /// <summary>
        /// Opening for read throws an IOException when another process locks the file. A missing
        /// file also throws one, because FileNotFoundException derives from IOException, so callers
        /// test File.Exists first.
        /// </summary>
        public static bool IsFileInUse(string path)
        {
            if (String.IsNullOrEmpty(path)) throw new ArgumentException("'path' cannot be null or empty.", "path");
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                }
            }
            catch (IOException) { return true; }
            return false;
        }

        /// <summary>
        /// Highlights the word that ends at the pos-th 'e', where pos must be at least 1. If a 'u'
        /// comes just before that 'e', the highlight covers 4 characters, otherwise 5. For example,
        /// "true &amp;&amp; false" with pos 2 finds the second 'e' at 12, so index becomes 13 and
        /// myString[11] is 's'. The highlight is then "false", preceded by "true &amp;&amp; " and
        /// followed by "".
        /// </summary>
        private SLRstType createRichText(string myString, int pos)
        {
            SLFont myFont = myFile.CreateFont();
            myFont.SetFont(DocumentFormat.OpenXml.Spreadsheet.FontSchemeValues.Minor, 12);
            myFont.FontColor = Color.Crimson;
            myFont.Underline = DocumentFormat.OpenXml.Spreadsheet.UnderlineValues.Single;

            string highlightedText, restOfText;
            string beginningOfText = "";
            SLRstType oRst = myFile.CreateRstType();
            int counter = 0;

            int index = 0; //start searching from beginning
            while (counter < pos && (index = myString.IndexOf("e", index)) != -1)
            {
                // Moving past the match means the next IndexOf finds the following 'e', and
                // afterwards index points just after the pos-th 'e'.
                index++;
                counter++;
            }
            restOfText = myString.Substring(index);
            if (myString[index - 2] == 'u')
            {
                highlightedText = myString.Substring(index - 4, 4);
                beginningOfText = myString.Substring(0, index - 4);
            }
            else
            {
                highlightedText = myString.Substring(index - 5, 5);
                beginningOfText = myString.Substring(0, index - 5);
            }

            if (beginningOfText != "")
            {
                oRst.AppendText(beginningOfText);
            }
            oRst.AppendText(highlightedText, myFont);
            oRst.AppendText(restOfText);
            return oRst;
        }

        /// <summary>
        /// Groups the indices of equal strings, and visited keeps an index from joining a later
        /// group. The result has one list per i, so it holds Count-1 lists, and many of them are
        /// empty. For example, ["a","b","a","a"] gives [[0,2,3],[],[]]. An empty input list gives
        /// an empty result.
        /// </summary>
        public List<List<int>> findDuplicateTestCases(List<string> a_string)
        {
            bool[] visited = new bool[a_string.Count];
            List<List<int>> result = new List<List<int>>();

            for (int i = 0; i < a_string.Count - 1; i++)
            {
                List<int> equalTest = new List<int>();
                for (int j = i + 1; j < a_string.Count; j++)
                {
                    if (a_string[i].Equals(a_string[j]))
                    {
                        if (!visited[i])
                        {
                            visited[i] = true;
                            equalTest.Add(i);
                        }
                        if (!visited[j])
                        {
                            visited[j] = true;
                            equalTest.Add(j);
                        }
                    }

                }
                result.Add(equalTest);
            }
            return result;
        }

        /// <summary>
        /// For each condition k (1-based), collects the k-th token of every input. It goes into the
        /// TRUE set when the output is "True" and into the FALSE set when it is "False", and any
        /// other output is skipped. For example, input "true &amp;&amp; false" with output "False"
        /// adds TRUE to tdcFALSE for k=1. These lists are only appended to, so each call adds
        /// another full set of entries.
        /// </summary>
        private void createResultUsedInTCD()
        {
            for (int i = 0; i < my_orderlist.Count; i++)
            {
                string temp_true = "{";
                string temp_false = "{";
                for (int j = 0; j < my_inputlist.Count; j++)
                {
                    if (my_outputlist[j] == "True")
                    {
                        temp_true = temp_true + detect_TRUE_FALSE_in_string(my_inputlist[j], i + 1) + ", ";
                    }
                    else if (my_outputlist[j] == "False")
                    {
                        temp_false = temp_false + detect_TRUE_FALSE_in_string(my_inputlist[j], i + 1) + ", ";
                    }
                }
                // Removes the trailing ", " so the set reads "{A, B}". A set with no members
                // becomes "{}".
                temp_true = temp_true.TrimEnd(new char[] { ',', ' ' });
                temp_true += "}";
                tdcTRUE.Add(temp_true);
                temp_false = temp_false.TrimEnd(new char[] { ',', ' ' });
                temp_false += "}";
                tdcFALSE.Add(temp_false);
            }
        }

        /// <summary>
        /// Counts tokens that start with 't' or 'f' and returns the value of the token at the given
        /// position. With the final index++, a 't' skips 4 characters and an 'f' skips 5, which
        /// matches lowercase true and false. If there are fewer tokens than position, the last
        /// token seen is returned, or "FALSE" if there was none.
        /// </summary>
        private string detect_TRUE_FALSE_in_string(string contain_truefalse, int position)
        {
            string result = "FALSE";
            int count = 0;
            int index = 0;
            while (index < contain_truefalse.Length)
            {

                if (Char.IsLetter(contain_truefalse[index]))
                {
                    if (contain_truefalse[index] == 't') //Kind of ugly. There is problem with lowerLetter and upperLetter.
                    {
                        index += 3;
                        count++;
                        result = "TRUE";
                    }
                    else if (contain_truefalse[index] == 'f')
                    {
                        index += 4;
                        count++;
                        result = "FALSE";
                    }
                }
                if (count == position)
                {
                    break;
                }
                index++;
            }
            return result;
        }

        public void createExcelFile()
        {
            #region Create Style for pairs

            my_duplicated_test_cases = findDuplicateTestCases(my_inputlist);

            int colors_pos = 0;

            Color[] colors = {Color.LightCoral, Color.Gold, Color.LightSalmon, Color.SkyBlue, Color.SpringGreen, Color.Aquamarine, Color.LightYellow, Color.PapayaWhip,
                                 Color.Thistle, Color.Peru, Color.DodgerBlue};

            // Each group gets a new style and the next colour, cycling through the 11 colours. The
            // colour also advances for empty groups.
            foreach (List<int> pair in my_duplicated_test_cases)
            {
                SLStyle style1 = myFile.CreateStyle();
                foreach (int index in pair)
                {
                    style1.Fill.SetPattern(DocumentFormat.OpenXml.Spreadsheet.PatternValues.Solid, colors[colors_pos], Color.White);
                    // Input index n is written at row n+1+n/2, which leaves a blank row after each
                    // pair. Indices 0 and 1 give rows 1 and 2, 2 and 3 give rows 4 and 5, and 4
                    // gives row 7.
                    if ((index == 0) || (index == 1)) //This only works cuz my condition no.1 contains 3 input. if it ain't fixed looping width variable
                    {
                        myFile.SetCellStyle(index + 1, 2, style1); //Row, Column,  
                    }
                    else
                    {
                        myFile.SetCellStyle(index + 1 + (index / 2), 2, style1);
                    }
                }
                colors_pos++;
                if (colors_pos > colors.Length - 1) colors_pos = 0;
            }
            #endregion

            int i2 = 0;
            int tempIndex = 0;
            int condition_pos;

            for (int i = 0; i < my_outputlist.Count; i++)
            {
                // Every even i after the first skips one extra row, which keeps this layout in
                // step with the style rows above.
                if ((i > 0) && (i % 2 == 0))
                {
                    i2++;
                }
                if (i % 2 == 0)
                {
                    myFile.SetCellValue(i2 + 1, 1, "condition no. " + my_orderlist[i / 2].ToString()); //adding condition no. to cell in column 1.
                    tempIndex = my_orderlist[i / 2];
                }
                else
                {
                    // Odd rows look up the condition name through the position list, using the
                    // 1-based order number.
                    condition_pos = my_condition_position[my_orderlist[i / 2] - 1];
                    myFile.SetCellValue(i2 + 1, 1, my_name_of_condition[condition_pos]);
                }
                
                // On odd rows tempIndex still holds the order number from the preceding even row,
                // so both rows of a pair highlight the same token.
                SLRstType oRst = createRichText(my_inputlist[i], tempIndex);
                myFile.SetCellValue(i2 + 1, 2, oRst.ToInlineString());
                myFile.SetCellValue(i2 + 1, 3, my_outputlist[i]);

                i2++;
            }

            createResultUsedInTCD();
            // With n conditions, the TRUE sets fill rows 2 to n+1. The FALSE header goes at row
            // 3+n and its sets start at row 4+n, leaving one blank row between the blocks. These
            // labels number the conditions 1..n, not by the order list.
            int tdc_falsePos = tdcFALSE.Count;
            myFile.SetCellValue(1, 6, "Test case for TRUE decision");
            myFile.SetCellValue(3 + tdc_falsePos, 6, "Test case for FALSE decision");
            for (int i = 0; i < tdc_falsePos; i++)
            {
                myFile.SetCellValue(i + 2, 6, tdcTRUE[i]);
                myFile.SetCellValue(i + 2, 5, "Condition no. " + (i + 1).ToString());
                myFile.SetCellValue(i + 4 + tdc_falsePos, 6, tdcFALSE[i]);
                myFile.SetCellValue(i + 4 + tdc_falsePos, 5, "Condition no. " + (i + 1).ToString());
            }
            myFile.AutoFitColumn(1, 6);
            #region Save & Open Excel file
            try
            {
                // The path is relative, so the file lands in the current working directory. Saving
                // is refused while another process holds the file open.
                if (File.Exists("MCDC_result.xlsx") && IsFileInUse("MCDC_result.xlsx"))
                {
                    MessageBox.Show("Close Excel File before saving", "Error", MessageBoxButton.OK);
                }
                else
                {
                    myFile.SaveAs("MCDC_result.xlsx");

                    var myprocess = new Process();
                    // The process is started with the file path itself rather than an executable.
                    myprocess.StartInfo = new ProcessStartInfo("MCDC_result.xlsx");
                    myprocess.Start();
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.ToString());
            }
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The SLDocument is released only on the explicit Dispose path, not from the finalizer.
        /// m_Disposed is set either way, so repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    myFile.Dispose();
                }
            }
            m_Disposed = true;
        }


        ~ExportToExcel()
        {
            Dispose(false);
        }

    }
}
