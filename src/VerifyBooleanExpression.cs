/*
 * Checks a Boolean expression typed by the user and splits it into tokens. CheckTheExpression
 * removes spaces and then applies character, parenthesis and adjacency rules. StringToList breaks
 * the stripped string into operator, parenthesis and condition tokens and records where the
 * conditions sit. ListBoolExpression and ConditionPosition are shared with the truth-table and
 * rule code, which index one with the other. StringToList appends without clearing, so a second
 * call duplicates every token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpreadsheetLight;

namespace MCDC_WPF
{
    class VerifyBooleanExpression
    {
        private String temp_boolExpression; // initialized value is the input string
        public List<int> ConditionPosition = new List<int>();
        public List<String> ListBoolExpression = new List<String>();
        
        /// <summary>
        /// constructor, get the string value from GUI part, and set it as temp_boolExpression
        /// </summary>
        /// <param name="boolExpression">input string</param>
        public VerifyBooleanExpression(String boolExpression)
        {
            temp_boolExpression = boolExpression;
        }

        /// <summary>
        /// this method is to check the syntax of the input string
        /// </summary>
        /// <returns>
        /// true when the syntax is correct; otherwise false
        /// </returns>
        public Boolean CheckTheExpression()
        {
            // delete the space in the string
            temp_boolExpression = temp_boolExpression.Replace(" ", "");

            return CheckSyntax();
        }
        /// <summary>
        /// here is the syntax checking of the program
        /// </summary>
        /// <returns>
        /// true when the syntax is correct; otherwise false
        /// </returns>
        public Boolean CheckSyntax()
        {
            Boolean Diagnosis = true;
            int parenthesisCount = 0;

            if (temp_boolExpression.Length == 0)
                return false;

            for (int position = 0; position < temp_boolExpression.Length; position++)
            {
                // Length never changes inside the loop, and the loop runs at least once here, so
                // any expression shorter than three characters is refused: "ab" fails while "a|b"
                // goes on.
                if (temp_boolExpression.Length < 3)
                {
                    return false;
                }

                if (temp_boolExpression[position] == '(')
                {
                    parenthesisCount++;
                }
                else if (temp_boolExpression[position] == ')')
                {
                    parenthesisCount--;
                    // A ')' before its matching '(' is rejected at once.
                    if (parenthesisCount < 0)
                    {
                        return false;
                    }
                }
                // && binds tighter than ||, so a character passes only when it is a letter, '_', a
                // digit from 1 to 5, a parenthesis, | or &. '*' is refused on its own, so "a6" and
                // "a*" both fail. char.IsLetter also accepts non-ASCII letters.
                if (temp_boolExpression[position] != '(' &&
                    temp_boolExpression[position] != ')' &&
                    temp_boolExpression[position] != '|' &&
                    temp_boolExpression[position] != '&' &&
                    !char.IsLetter(temp_boolExpression[position]) &&
                    temp_boolExpression[position] != '_' &&
                    temp_boolExpression[position] != '1' &&
                    temp_boolExpression[position] != '2' &&
                    temp_boolExpression[position] != '3' &&
                    temp_boolExpression[position] != '4' &&
                    temp_boolExpression[position] != '5' ||
                    temp_boolExpression[position] == '*')
                {
                    return false;
                }

                // These substrings are searched in the whole string on every pass, so the first
                // pass already decides them. Doubled operators are refused because
                // calculateBooleanExpression itself doubles each single | and &.
                if (temp_boolExpression.IndexOf("()") != -1 ||
                    temp_boolExpression.IndexOf(")(") != -1 ||
                    temp_boolExpression.IndexOf("(|") != -1 ||
                    temp_boolExpression.IndexOf("(&") != -1 ||
                    temp_boolExpression.IndexOf("|)") != -1 ||
                    temp_boolExpression.IndexOf("&)") != -1 ||
                    temp_boolExpression.IndexOf("||") != -1 ||
                    temp_boolExpression.IndexOf("&&") != -1 ||
                    temp_boolExpression.IndexOf("&|") != -1 ||
                    temp_boolExpression.IndexOf("|&") != -1 ||
                    temp_boolExpression.IndexOf("__") != -1)
                {
                    return false;
                }

                if (position < temp_boolExpression.Length - 1)
                {
                    // A name directly followed by '(' anywhere is treated as a call and rejected;
                    // likewise ')' directly followed by a name at the end.
                    if (char.IsLetterOrDigit(temp_boolExpression[position]) &&
                        temp_boolExpression[position + 1] == '(')
                    {
                        return false;
                    }
                }
                if (position == temp_boolExpression.Length - 1)
                {
                    if (char.IsLetterOrDigit(temp_boolExpression[position]) &&
                        temp_boolExpression[position - 1] == ')')
                    {
                        return false;
                    }
                }
            }
            // Every '(' needs a matching ')'.
            if (parenthesisCount != 0)
            {
                Diagnosis = false;
            }

            #region checkForRules
            double temp;
            // A string that parses as a number, such as "12345", holds no letter and so no
            // condition, and it is refused. The character test has already limited such a string
            // to the digits 1 to 5.
            if (double.TryParse(temp_boolExpression, out temp))
            {
                return false;
            }

            #endregion
            return Diagnosis;
        }

        /// <summary>
        /// splitting the mutiple characters into one string
        /// </summary>
        /// <returns>
        /// return a new string list, saving the splitted result
        /// </returns>
        public List<String> StringToList()
        {
            for (int i = 0; i < temp_boolExpression.Length; i++)
            {
                if (char.IsLetter(temp_boolExpression[i]))
                {
                    // A letter opens a condition token. Unless the next character is |, & or ),
                    // every character up to the next |, & or ) or the end joins it, so
                    // "(a1|b)&c_2" becomes (, a1, |, b, ), &, c_2 with ConditionPosition 1, 3, 6.
                    if (i < temp_boolExpression.Length - 1 &&
                        temp_boolExpression[i + 1] != '|' &&
                        temp_boolExpression[i + 1] != '&' &&
                        temp_boolExpression[i + 1] != ')')
                    {
                        String temp_Str = temp_boolExpression[i].ToString();
                        int temp_n = i + 1;
                        while (temp_n < temp_boolExpression.Length)
                        {
                            if (temp_boolExpression[temp_n] == '|' ||
                                temp_boolExpression[temp_n] == '&' ||
                                temp_boolExpression[temp_n] == ')')
                            {
                                break;
                            }
                            else
                            {
                                temp_Str += temp_boolExpression[temp_n].ToString();
                                temp_n++;
                                
                            }
                        }
                        ListBoolExpression.Add(temp_Str);
                        // Setting i to the last consumed character lets the loop's increment land
                        // on the stopping operator or parenthesis, which is then stored as its own
                        // token.
                        i = temp_n - 1;
                    }
                    else
                    {
                        ListBoolExpression.Add(temp_boolExpression[i].ToString());
                    }

                    ConditionPosition.Add(ListBoolExpression.Count - 1);
                }
                else
                {
                    // Parentheses, operators, and any digit or '_' that does not follow a letter
                    // run each become a single-character token and are never recorded as
                    // conditions.
                    ListBoolExpression.Add(temp_boolExpression[i].ToString());
                }
            }
            return ListBoolExpression;
        }
        public List<int> getConditionPosition()
        {
            // Returns the same list object, so BinaryCombination and any caller see the same
            // entries.
            return ConditionPosition;
        }
    }
}
