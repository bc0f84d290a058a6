/*
 * Builds a truth table over the conditions found by a VerifyBooleanExpression and evaluates the
 * expression once for each row. genBinaryCombination, substituteBoolean and
 * calculateBooleanExpression must run in that order, because each reads what the one before it
 * filled. All three also need StringToList to have filled the token list and condition positions
 * first. Results are kept in public lists indexed by truth-table row, and parseFailed stops
 * evaluation at the first row that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace MCDC_WPF
{
    class BinaryCombination
    {
        public bool[,] binaryCombination;
        public List<List<String>> listAfterSubstitution = new List<List<String>>();
        public List<String> resultOfConversion = new List<String>();
        public List<String> resultOfCalculation = new List<String>();
        public bool parseFailed = false;

        private VerifyBooleanExpression temp_obj;

        public BinaryCombination(VerifyBooleanExpression obj)
        {
            temp_obj = obj;
        }

        public void genBinaryCombination()
        {
            int target_column = temp_obj.ConditionPosition.Count;
            int target_row = (int)Math.Pow(2, target_column);

            binaryCombination = new bool[target_row, target_column];

            for (int row = 0; row < binaryCombination.GetLength(0); row++)
            {
                for (int column = 0; column < binaryCombination.GetLength(1); column++)
                {
                    // Length is 2^n times n for n conditions, so adding it times column leaves the
                    // low n bits of row intact, and the shift reads bit column of row. With two
                    // conditions, row 1 gives true,false and row 2 gives false,true; row 0 is all
                    // false.
                    int index = binaryCombination.Length * column + row;
                    int result = (1 & index >> column);
                    binaryCombination[row, column] = result != 0;
                }
            }

        }
        public void substituteBoolean()
        {
            int pos;
            for (int i = 0; i < binaryCombination.GetLength(0); i++)
            {

                // Each row works on its own copy, so the shared token list keeps its condition
                // names. Each condition becomes lowercase "true" or "false", the C# literals the
                // interpreter reads.
                List<String> temp_list = new List<String>(temp_obj.ListBoolExpression);

                for (int j = 0; j < binaryCombination.GetLength(1); j++)
                {
                    pos = temp_obj.ConditionPosition[j];
                    temp_list[pos] = binaryCombination[i, j].ToString().ToLower();
                }

                listAfterSubstitution.Add(temp_list);
            }
        }

        public void calculateBooleanExpression()
        {
            StringBuilder sb = new StringBuilder();

            #region replace '|' and '&' with '||' and '&&' for calculating

            for (int i = 0; i < listAfterSubstitution.Count; i++)
            {
                // convert list to string
                foreach (var item in listAfterSubstitution[i])
                {
                    sb.Append(item);

                    // Single | and & are doubled into C# logical operators, so the tokens true, &,
                    // (, false, |, true, ) become "true&&(false||true)".
                    if (item == "|")
                        sb.Append("|");
                    else if (item == "&")
                        sb.Append("&");
                }
                resultOfConversion.Add(sb.ToString());
                sb.Clear();
            }
            #endregion

            var interpreter = new DynamicExpresso.Interpreter();
            
            // calculating
            for (int j = 0; j < resultOfConversion.Count; j++)
            {
                // After a failure the next pass returns here, so resultOfCalculation holds only
                // the rows before the failing one. A parseFailed left true by an earlier call
                // skips evaluation entirely.
                if (parseFailed)
                {
                    return;
                }

                #region calculate
                try
                {
                    resultOfCalculation.Add(interpreter.Eval(resultOfConversion[j]).ToString());
                }
                catch (Exception ex)
                {
                    parseFailed = true;
                    MessageBox.Show("Syntax Error or Invalid Character in Input String", "Error", MessageBoxButton.OK);
                    MessageBox.Show(ex.ToString());
                }
                #endregion

            }
        }
    }
}
