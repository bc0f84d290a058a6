/*
 * Groups the conditions of a tokenized expression under five numbered rules. Two conditions share
 * rule k when their tokens begin with the same character and both contain the digit k. Each group
 * lists token positions, not condition indexes. setRule visits every pair of conditions once and,
 * for each outer condition, collects the not-yet-grouped members of each rule into RuleNo1 to
 * RuleNo5. For rule 5 it also marks each paired condition as weighted or normal. The constructor
 * keeps the caller's lists rather than copies, so their contents at the time setRule runs are what
 * count.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SpreadsheetLight;

namespace MCDC_WPF
{
    class MutualExclusiveRule
    {
        /// <summary>
        /// One entry per condition, indexed like ConditionPosition: 'w' when the token holds "5*",
        /// 'n' for any other rule-5 member, and '-' when the condition is in no rule-5 pair.
        /// </summary>
        public char[] isWeightedCondition;

        /// <summary>
        /// Row k-1 marks, per condition index, whether that condition already sits in some group of
        /// rule k, so a condition joins at most one group per rule.
        /// </summary>
        private bool[,] isRuleChecked;
        public List<int> posOfSameRuleCondition = new List<int>();
        public List<List<int>> RuleNo1 = new List<List<int>>();
        public List<List<int>> RuleNo2 = new List<List<int>>();
        public List<List<int>> RuleNo3 = new List<List<int>>();
        public List<List<int>> RuleNo4 = new List<List<int>>();
        public List<List<int>> RuleNo5 = new List<List<int>>();

        private List<int> tempConditionPos = new List<int>();
        private List<String> tempListBoolExp = new List<String>();

        /// <summary>
        /// temp_conditionPosition holds indexes into temp_listBoolExpression of the condition
        /// tokens; every entry must point at a non-empty token, because the first character is
        /// read.
        /// </summary>
        public MutualExclusiveRule(List<int> temp_conditionPosition, List<String> temp_listBoolExpression)
        {
            tempConditionPos = temp_conditionPosition;
            tempListBoolExp = temp_listBoolExpression;

            isRuleChecked = new bool[5, temp_conditionPosition.Count];

            // initialization
            isWeightedCondition = new char[temp_conditionPosition.Count];
            for (int i = 0; i < isWeightedCondition.Length; i++)
            {
                isWeightedCondition[i] = '-';
            }
        }

        public void setRule()
        {
            int outter, inner;
            // The outer loop stops one short because every inner partner has a higher index, so
            // each pair is visited once; with fewer than two conditions nothing is grouped.
            for (int n = 0; n < tempConditionPos.Count - 1; n++)
            {
                outter = tempConditionPos[n];

                List<int> tempRule_One       = new List<int>();
                List<int> tempRule_Two       = new List<int>();
                List<int> tempRule_Three     = new List<int>();
                List<int> tempRule_Four      = new List<int>();
                List<int> tempRule_Five      = new List<int>();
                for (int i = n + 1; i < tempConditionPos.Count; i++)
                {
                    inner = tempConditionPos[i];
                    // Only the first character is compared. For "a1&b|a12", a1 at position 0 and
                    // a12 at position 4 match on 'a' and both contain '1', giving RuleNo1 the
                    // group [0, 4]; the '2' in a12 alone forms nothing. Three a1 tokens at
                    // positions 0, 2 and 4 give a single group [0, 2, 4]: the outer pass at 0
                    // takes all three, and later outer passes find every member already marked and
                    // add no list.
                    if (tempListBoolExp[outter][0] == tempListBoolExp[inner][0])
                    {
                        // Rule No.1
                        if (tempListBoolExp[outter].IndexOf('1') != -1 && tempListBoolExp[inner].IndexOf('1') != -1)
                        {
                            // The flag alone guards each add, so a condition already placed in an
                            // earlier group for this rule is skipped even when it pairs with a new
                            // partner.
                            if (!isRuleChecked[0, n])
                            {
                                tempRule_One.Add(outter);
                                isRuleChecked[0, n] = true;
                            }
                            if (!isRuleChecked[0, i])
                            {
                                tempRule_One.Add(inner);
                                isRuleChecked[0, i] = true;
                            }
                        }

                        // Rule No.2
                        if (tempListBoolExp[outter].IndexOf('2') != -1 && tempListBoolExp[inner].IndexOf('2') != -1)
                        {
                            if (!isRuleChecked[1, n])
                            {
                                tempRule_Two.Add(outter);
                                isRuleChecked[1, n] = true;
                            }
                            if (!isRuleChecked[1, i])
                            {
                                tempRule_Two.Add(inner);
                                isRuleChecked[1, i] = true;
                            }
                        }

                        // Rule No.3
                        if (tempListBoolExp[outter].IndexOf('3') != -1 && tempListBoolExp[inner].IndexOf('3') != -1)
                        {
                            if (!isRuleChecked[2, n])
                            {
                                tempRule_Three.Add(outter);
                                isRuleChecked[2, n] = true;
                            }
                            if (!isRuleChecked[2, i])
                            {
                                tempRule_Three.Add(inner);
                                isRuleChecked[2, i] = true;
                            }
                        }

                        // Rule No.4
                        if (tempListBoolExp[outter].IndexOf('4') != -1 && tempListBoolExp[inner].IndexOf('4') != -1)
                        {
                            if (!isRuleChecked[3, n])
                            {
                                tempRule_Four.Add(outter);
                                isRuleChecked[3, n] = true;
                            }
                            if (!isRuleChecked[3, i])
                            {
                                tempRule_Four.Add(inner);
                                isRuleChecked[3, i] = true;
                            }
                        }

                        // Rule No.5
                        if (tempListBoolExp[outter].IndexOf('5') != -1 && tempListBoolExp[inner].IndexOf('5') != -1)
                        {
                            if (!isRuleChecked[4, n])
                            {
                                tempRule_Five.Add(outter);
                                isRuleChecked[4, n] = true;
                            }
                            if (!isRuleChecked[4, i])
                            {
                                tempRule_Five.Add(inner);
                                isRuleChecked[4, i] = true;
                            }

                            // set weighted or normal condition
                            if (tempListBoolExp[outter].IndexOf("5*") != -1)
                            {
                                isWeightedCondition[n] = 'w';
                            }
                            else
                            {
                                isWeightedCondition[n] = 'n';
                            }

                            if (tempListBoolExp[inner].IndexOf("5*") != -1)
                            {
                                isWeightedCondition[i] = 'w';
                            }
                            else
                            {
                                isWeightedCondition[i] = 'n';
                            }

                        }
                        

                    }
                }
                // Empty lists are dropped, so RuleNoK holds only outer conditions that opened a
                // group, and a list's place in RuleNoK does not match its outer condition index.
                if (tempRule_One.Count != 0)
                {
                    RuleNo1.Add(tempRule_One);
                }

                if (tempRule_Two.Count != 0)
                {
                    RuleNo2.Add(tempRule_Two);
                }

                if (tempRule_Three.Count != 0)
                {
                    RuleNo3.Add(tempRule_Three);
                }

                if (tempRule_Four.Count != 0)
                {
                    RuleNo4.Add(tempRule_Four);
                }

                if (tempRule_Five.Count != 0)
                {
                    RuleNo5.Add(tempRule_Five);
                }
            }
        }
    }
}
