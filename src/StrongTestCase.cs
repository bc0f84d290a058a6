/*
 * Picks, from a truth table, pairs of test cases that show one condition alone flipping the
 * outcome. The constructor takes the table, the outcome of each row and a display form of each
 * row. filterTestCase finds pairs of rows that differ in exactly one column and have different
 * outcomes. When rule groups exist, it drops pairs whose rows break a group, records the first
 * remaining pair for each column, and notes the columns left without one. enhancedfilterTestCase
 * runs only after filterTestCase and only for those missing columns; it searches any
 * outcome-changing pair in which only the missing condition and its rule partners change. Results
 * are appended to public lists that nothing clears, so a second call on the same instance adds
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MCDC_WPF
{
    class StrongTestCase
    {
        /// <summary>
        /// Row indexes of accepted single-column pairs, stored flat: an even position holds the
        /// earlier row and the next odd position its partner. isPairTcOfCon holds the differing
        /// column at the same positions, written twice so the two lists stay aligned.
        /// </summary>
        public List<int> indexOfStrong = new List<int>();
        public List<int> isPairTcOfCon = new List<int>();

        /// <summary>
        /// Holds the pairs, in the same flat layout with the same parallel column list, whose two
        /// rows both satisfy every rule group. It is filled only when a rule exists.
        /// </summary>
        public List<int> indexOfStrongRule = new List<int>();
        public List<int> isPairTcOfConRule = new List<int>();

        /// <summary>
        /// Output for export. listOfStrong and o_listOfStrong get two entries per chosen pair: the
        /// display form and the outcome of each row. orderOfOutput gets one 1-based column number
        /// per pair, so entry n of orderOfOutput matches entries 2n and 2n+1 of the other two
        /// lists.
        /// </summary>
        public List<string> listOfStrong = new List<string>();
        public List<string> o_listOfStrong = new List<string>();
        public List<int> orderOfOutput = new List<int>();

        /// <summary>
        /// Every row pair i&lt;j with different outcomes, however many columns differ, stored flat
        /// in pairs. toggledOuputListRule keeps the pairs whose rows pass the rules.
        /// </summary>
        public List<int> toggledOuputList = new List<int>();
        public List<int> toggledOuputListRule = new List<int>();
        /// <summary>
        /// Columns that got no rule-passing single-column pair. It is filled only on the rule path,
        /// and a non-empty list is what sends MainWindow on to enhancedfilterTestCase.
        /// </summary>
        public List<int> missingCondition = new List<int>();
        /// <summary>
        /// One row per test case and one column per condition; the row indexes are what all the
        /// index lists above refer to.
        /// </summary>
        bool[,] binaryCombination;
        /// <summary>
        /// Set when filterTestCase sees any group in RuleNo1 to RuleNo4; it decides which pair
        /// lists feed the output.
        /// </summary>
        bool ruleExists = false;
        List<string> resultOfCalculation;
        List<string> resultOfConversion;

        /// <summary>
        /// temp_binaryCombination holds one row per test case and one column per condition;
        /// temp_resultOfCalculation is compared row by row to decide whether the outcome toggled,
        /// and temp_resultOfConversion is the matching display form copied into the output.
        /// </summary>
        public StrongTestCase(bool[,] temp_binaryCombination, List<string> temp_resultOfCalculation, List<string> temp_resultOfConversion)
        {
            // The table and the lists are kept by reference, so any later change the caller makes
            // to them is seen here.
            this.binaryCombination = temp_binaryCombination;
            this.resultOfCalculation = temp_resultOfCalculation;
            this.resultOfConversion = temp_resultOfConversion;
        }
        /// <summary>
        /// Compares every pair of rows, so the work grows with the square of the row count times
        /// the column count. This method must run before enhancedfilterTestCase, because it fills
        /// toggledOuputList and missingCondition.
        /// </summary>
        public void filterTestCase(MutualExclusiveRule temp_myRule, VerifyBooleanExpression temp_myVerifyBoolean)
        {
            // The outer loop stops one row short because j always starts at i+1, so each unordered
            // pair is visited exactly once.
            for (int i = 0; i < binaryCombination.GetLength(0) - 1; i++)
            {
                for (int j = i + 1; j < binaryCombination.GetLength(0); j++)
                {
                    // count tracks the columns that differ, and flag makes diffInColumn keep only
                    // the first difference. The column scan stops at a second difference because
                    // the pair can no longer qualify.
                    int count = 0;
                    int diffInColumn = 0;
                    bool flag = true;
                    for (int k = 0; k < binaryCombination.GetLength(1); k++)
                    {

                        if (binaryCombination[i, k] != binaryCombination[j, k])
                        {
                            count++;
                        }
                        if (count == 1 && flag)
                        {
                            diffInColumn = k;
                            flag = false;
                        }
                        if (count > 1)
                        {
                            break;
                        }

                    }
                    // Example: if the rows are 00, 01, 10 and 11 for A and B, with outcomes false,
                    // false, false and true, then pair (1,3) differs only in column 0 and flips
                    // the outcome, and pair (2,3) does the same for column 1. That gives
                    // indexOfStrong [1,3,2,3] and isPairTcOfCon [0,0,1,1]. Pairs (0,1) and (0,2)
                    // are dropped because their outcomes are the same.
                    if (count == 1)
                    {
                        if (resultOfCalculation[i] != resultOfCalculation[j])
                        {
                            indexOfStrong.Add(i);
                            indexOfStrong.Add(j);
                            isPairTcOfCon.Add(diffInColumn);
                            isPairTcOfCon.Add(diffInColumn);
                        }
                    }
                    // This check does not look at count, so multi-column pairs are kept too. In
                    // the example above, (0,3), (1,3) and (2,3) all go into toggledOuputList.
                    if (resultOfCalculation[i] != resultOfCalculation[j])
                    {
                        toggledOuputList.Add(i);
                        toggledOuputList.Add(j);
                    }
                }
            }
            // Rule filtering runs only if one of the first four rule lists has a group; once it
            // runs, RuleNo5 groups are checked as well.
            if (temp_myRule.RuleNo1.Count != 0 || temp_myRule.RuleNo2.Count != 0 || temp_myRule.RuleNo3.Count != 0 || temp_myRule.RuleNo4.Count != 0 )
            {
                ruleExists = true;
                // Checks the flat pair list one row at a time, and keeps a pair only when its odd
                // row passes after its even partner did. If an even row fails, i is bumped so that
                // the loop's own increment skips the partner; a failing odd row is simply not
                // added.
                for (int i = 0; i < indexOfStrong.Count; i++)
                {
                    bool flagForRules = true;
                    // RuleNo1 allows at most one false condition in each group, so a second false
                    // rejects the row. Group members are condition positions, turned into column
                    // indexes through ConditionPosition.IndexOf.
                    for (int j = 0; j < temp_myRule.RuleNo1.Count; j++)
                    {
                        int onCount = 0;
                        for (int k = 0; k < temp_myRule.RuleNo1[j].Count; k++)
                        {
                            int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo1[j][k]);
                            if (!binaryCombination[indexOfStrong[i], findValue])
                            {
                                onCount++;
                            }
                            if (onCount > 1)
                            {
                                flagForRules = false;
                                if (i % 2 == 0)
                                {
                                    i++;
                                }
                                break;
                            }
                        }
                        if (onCount > 1)
                        {
                            break;
                        }
                    }
                    // RuleNo2 allows at most one true condition in each group. For example, a
                    // group of three with two true members is rejected.
                    for (int j = 0; j < temp_myRule.RuleNo2.Count && flagForRules; j++)
                    {
                        int offCount = 0;
                        for (int k = 0; k < temp_myRule.RuleNo2[j].Count; k++)
                        {
                            int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo2[j][k]);
                            if (binaryCombination[indexOfStrong[i], findValue])
                            {
                                offCount++;
                            }
                            if (offCount > 1)
                            {
                                flagForRules = false;
                                if (i % 2 == 0)
                                {
                                    i++;
                                }
                                break;
                            }
                        }
                        if (offCount > 1)
                        {
                            break;
                        }
                    }
                    // Adds 1 for each true member and subtracts 1 for each false one. Only an
                    // all-true or all-false group reaches an absolute value equal to the group
                    // size. For example, true, true, false sums to 1, which is not 3, so the row
                    // is rejected.
                    for (int j = 0; j < temp_myRule.RuleNo3.Count && flagForRules; j++)
                    {
                        int posInRule3 = 0;
                        for (int k = 0; k < temp_myRule.RuleNo3[j].Count; k++)
                        {
                            int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo3[j][k]);
                            if (binaryCombination[indexOfStrong[i], findValue])
                            {
                                posInRule3++;
                            }
                            else if (!binaryCombination[indexOfStrong[i], findValue])
                            {
                                posInRule3--;
                            }
                            if (k == temp_myRule.RuleNo3[j].Count - 1 && Math.Abs(posInRule3) != temp_myRule.RuleNo3[j].Count)
                            {
                                flagForRules = false;
                                if (i % 2 == 0)
                                {
                                    i++;
                                }
                                break;
                            }
                        }
                        if (!flagForRules)
                        {
                            break;
                        }
                    }
                    // At the last member, the row passes only if exactly one member is true or
                    // exactly one is false. A group of four with two true and two false gives on=2
                    // and off=2 and is rejected; a group of two passes only when its values
                    // differ.
                    for (int j = 0; j < temp_myRule.RuleNo4.Count && flagForRules; j++)
                    {
                        int on = 0, off = 0;
                        for (int k = 0; k < temp_myRule.RuleNo4[j].Count; k++)
                        {

                            int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo4[j][k]);
                            if (binaryCombination[indexOfStrong[i], findValue])
                            {
                                on++;
                            }
                            else if (!binaryCombination[indexOfStrong[i], findValue])
                            {
                                off++;
                            }
                            if (k == temp_myRule.RuleNo4[j].Count - 1 && (on != 1 && off != 1))
                            {
                                flagForRules = false;
                                if (i % 2 == 0)
                                {
                                    i++;
                                }
                                break;
                            }
                        }
                        if (!flagForRules)
                        {
                            break;
                        }
                    }
                    // isWeightedCondition is indexed by column. If any 'w' member is true, every
                    // 'n' member must also be true, otherwise the row is rejected. When no 'w'
                    // member is true, the group places no demand on the row.
                    for (int j = 0; j < temp_myRule.RuleNo5.Count && flagForRules; j++)
                    {
                        bool wp = false;
                        bool nwp = true;
                        for (int k = 0; k < temp_myRule.RuleNo5[j].Count; k++)
                        {

                            int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo5[j][k]);
                            if (temp_myRule.isWeightedCondition[findValue] == 'w' && binaryCombination[indexOfStrong[i], findValue])
                            {
                                wp = true;
                            }
                            else if (temp_myRule.isWeightedCondition[findValue] == 'n')
                            {
                                nwp &= binaryCombination[indexOfStrong[i], findValue];
                            }
                            if (k == temp_myRule.RuleNo5[j].Count - 1 && wp)
                            {
                                if (!nwp)
                                {
                                    flagForRules = false;
                                    if (i % 2 == 0)
                                    {
                                        i++;
                                    }
                                    break;
                                }
                            }
                        }
                        if (!flagForRules)
                        {
                            break;
                        }
                    }

                    // Reaching this point with an odd i means both rows of the pair passed, and
                    // i-1 is the partner.
                    if (flagForRules && (i % 2 != 0))
                    {
                        indexOfStrongRule.Add(indexOfStrong[i - 1]);
                        indexOfStrongRule.Add(indexOfStrong[i]);
                        isPairTcOfConRule.Add(isPairTcOfCon[i - 1]);
                        isPairTcOfConRule.Add(isPairTcOfCon[i]);
                    }
                }
            }
            // For each column the first matching entry is taken. Each column was written twice in
            // a row, so IndexOf lands on an even position, and index and index+1 are the two rows
            // of one pair.
            if (ruleExists)
            {
                for (int column = 0; column < binaryCombination.GetLength(1); column++)
                {
                    int index = isPairTcOfConRule.IndexOf(column);
                    if (index != -1)
                    {
                        listOfStrong.Add(resultOfConversion[indexOfStrongRule[index]]); listOfStrong.Add(resultOfConversion[indexOfStrongRule[index + 1]]);
                        o_listOfStrong.Add(resultOfCalculation[indexOfStrongRule[index]]); o_listOfStrong.Add(resultOfCalculation[indexOfStrongRule[index + 1]]);
                        // The column number is stored 1-based.
                        orderOfOutput.Add(column + 1);
                    }
                    else
                    {
                        // This column has no rule-passing pair and is left for
                        // enhancedfilterTestCase.
                        missingCondition.Add(column);
                    }
                }
            }
            else
            {
                // Without rules, unpaired columns are not recorded, so missingCondition stays
                // empty and MainWindow's count check does not start the enhanced search.
                for (int column = 0; column < binaryCombination.GetLength(1); column++)
                {
                    int index = isPairTcOfCon.IndexOf(column);
                    if (index != -1)
                    {
                        listOfStrong.Add(resultOfConversion[indexOfStrong[index]]); listOfStrong.Add(resultOfConversion[indexOfStrong[index + 1]]);
                        o_listOfStrong.Add(resultOfCalculation[indexOfStrong[index]]); o_listOfStrong.Add(resultOfCalculation[indexOfStrong[index + 1]]);
                        orderOfOutput.Add(column + 1);
                    }
                }
            }
        }
        /// <summary>
        /// Reads toggledOuputList and missingCondition from filterTestCase. It filters the
        /// outcome-changing pairs by the rules, works out for each missing column which columns
        /// must stay fixed, and then appends the first usable pair for each missing column to the
        /// same output lists.
        /// </summary>
        public void enhancedfilterTestCase(MutualExclusiveRule temp_myRule, VerifyBooleanExpression temp_myVerifyBoolean)
        {
            // Applies the same five rule checks and the same even/odd pair skipping as
            // filterTestCase, but to every outcome-changing pair instead of only the single-column
            // ones.
            for (int i = 0; i < toggledOuputList.Count; i++)
            {
                bool flagForRules = true;
                for (int j = 0; j < temp_myRule.RuleNo1.Count; j++)
                {
                    int onCount = 0;
                    for (int k = 0; k < temp_myRule.RuleNo1[j].Count; k++)
                    {
                        int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo1[j][k]);
                        if (!binaryCombination[toggledOuputList[i], findValue])
                        {
                            onCount++;
                        }
                        if (onCount > 1)
                        {
                            flagForRules = false;
                            if (i % 2 == 0)
                            {
                                i++;
                            }
                            break;
                        }
                    }
                    if (onCount > 1)
                    {
                        break;
                    }
                }
                for (int j = 0; j < temp_myRule.RuleNo2.Count && flagForRules; j++)
                {
                    int offCount = 0;
                    for (int k = 0; k < temp_myRule.RuleNo2[j].Count; k++)
                    {
                        int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo2[j][k]);
                        if (binaryCombination[toggledOuputList[i], findValue])
                        {
                            offCount++;
                        }
                        if (offCount > 1)
                        {
                            flagForRules = false;
                            if (i % 2 == 0)
                            {
                                i++;
                            }
                            break;
                        }
                    }
                    if (offCount > 1)
                    {
                        break;
                    }
                }
                for (int j = 0; j < temp_myRule.RuleNo3.Count && flagForRules; j++)
                {
                    int posInRule3 = 0;
                    for (int k = 0; k < temp_myRule.RuleNo3[j].Count; k++)
                    {
                        int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo3[j][k]);
                        if (binaryCombination[toggledOuputList[i], findValue])
                        {
                            posInRule3++;
                        }
                        else if (!binaryCombination[toggledOuputList[i], findValue])
                        {
                            posInRule3--;
                        }
                        if (k == temp_myRule.RuleNo3[j].Count - 1 && Math.Abs(posInRule3) != temp_myRule.RuleNo3[j].Count)
                        {
                            flagForRules = false;
                            if (i % 2 == 0)
                            {
                                i++;
                            }
                            break;
                        }
                    }
                    if (!flagForRules) { break; }
                }
                for (int j = 0; j < temp_myRule.RuleNo4.Count && flagForRules; j++)
                {
                    int on = 0, off = 0;
                    for (int k = 0; k < temp_myRule.RuleNo4[j].Count; k++)
                    {

                        int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo4[j][k]);
                        if (binaryCombination[toggledOuputList[i], findValue])
                        {
                            on++;
                        }
                        else if (!binaryCombination[toggledOuputList[i], findValue])
                        {
                            off++;
                        }
                        if (k == temp_myRule.RuleNo4[j].Count - 1 && (on != 1 && off != 1))
                        {
                            flagForRules = false;
                            if (i % 2 == 0)
                            {
                                i++;
                            }
                            break;
                        }
                    }
                    if (!flagForRules)
                    {
                        break;
                    }
                }
                for (int j = 0; j < temp_myRule.RuleNo5.Count && flagForRules; j++)
                {
                    bool wp = false;
                    bool nwp = true;
                    for (int k = 0; k < temp_myRule.RuleNo5[j].Count; k++)
                    {

                        int findValue = temp_myVerifyBoolean.ConditionPosition.IndexOf(temp_myRule.RuleNo5[j][k]);
                        if (temp_myRule.isWeightedCondition[findValue] == 'w' && binaryCombination[toggledOuputList[i], findValue])
                        {
                            wp = true;
                        }
                        else if (temp_myRule.isWeightedCondition[findValue] == 'n')
                        {
                            nwp &= binaryCombination[toggledOuputList[i], findValue];
                        }
                        if (k == temp_myRule.RuleNo5[j].Count - 1 && wp)
                        {
                            if (!nwp)
                            {
                                flagForRules = false;
                                if (i % 2 == 0)
                                {
                                    i++;
                                }
                                break;
                            }
                        }
                    }
                    if (!flagForRules) { break; }
                }

                if (flagForRules && (i % 2 != 0))
                {
                    toggledOuputListRule.Add(toggledOuputList[i - 1]);
                    toggledOuputListRule.Add(toggledOuputList[i]);
                }
            }
            // reqList[i] belongs to missingCondition[i] and lists the columns that must hold the
            // same value in both rows of a pair.
            List<List<int>> reqList = new List<List<int>>();
            for (int i = 0; i < missingCondition.Count; i++)
            {
                List<int> sameRuleColumns = new List<int>();
                List<int> reqColumns = new List<int>();
                // missingPos is the condition's position value, which is how rule groups store
                // their members.
                int missingPos = temp_myVerifyBoolean.ConditionPosition[missingCondition[i]];
                // Every group in any rule list that contains the missing condition adds the
                // columns of all its members to the columns allowed to change, including the
                // missing column itself.
                for (int j = 0; j < temp_myRule.RuleNo1.Count; j++)
                {
                    if (temp_myRule.RuleNo1[j].IndexOf(missingPos) != -1)
                    {
                        foreach (int pos in temp_myRule.RuleNo1[j])
                        {
                            sameRuleColumns.Add(temp_myVerifyBoolean.ConditionPosition.IndexOf(pos));
                        }
                    }
                }
                for (int j = 0; j < temp_myRule.RuleNo2.Count; j++)
                {
                    if (temp_myRule.RuleNo2[j].IndexOf(missingPos) != -1)
                    {
                        foreach (int pos in temp_myRule.RuleNo2[j])
                        {
                            sameRuleColumns.Add(temp_myVerifyBoolean.ConditionPosition.IndexOf(pos));
                        }
                    }
                }
                for (int j = 0; j < temp_myRule.RuleNo3.Count; j++)
                {
                    if (temp_myRule.RuleNo3[j].IndexOf(missingPos) != -1)
                    {
                        foreach (int pos in temp_myRule.RuleNo3[j])
                        {
                            sameRuleColumns.Add(temp_myVerifyBoolean.ConditionPosition.IndexOf(pos));
                        }
                    }
                }
                for (int j = 0; j < temp_myRule.RuleNo4.Count; j++)
                {
                    if (temp_myRule.RuleNo4[j].IndexOf(missingPos) != -1)
                    {
                        foreach (int pos in temp_myRule.RuleNo4[j])
                        {
                            sameRuleColumns.Add(temp_myVerifyBoolean.ConditionPosition.IndexOf(pos));
                        }
                    }
                }
                for (int j = 0; j < temp_myRule.RuleNo5.Count; j++)
                {
                    if (temp_myRule.RuleNo5[j].IndexOf(missingPos) != -1)
                    {
                        foreach (int pos in temp_myRule.RuleNo5[j])
                        {
                            sameRuleColumns.Add(temp_myVerifyBoolean.ConditionPosition.IndexOf(pos));
                        }
                    }
                }
                // A condition can belong to several groups, so duplicates are removed before the
                // complement is taken.
                sameRuleColumns = sameRuleColumns.Distinct().ToList();
                // Example: with columns 0 to 3, and missing column 1 sharing one group with column
                // 2, sameRuleColumns is [1,2] and reqColumns is [0,3].
                for (int column = 0; column < temp_myVerifyBoolean.ConditionPosition.Count; column++)
                {
                    if (sameRuleColumns.IndexOf(column) == -1)
                    {
                        reqColumns.Add(column);
                    }
                }
                reqList.Add(reqColumns);
            }
            // For each missing column, scans the rule-passing outcome-changing pairs in order and
            // takes the first pair whose rows differ in that column and agree on every required
            // column.
            for (int i = 0; i < missingCondition.Count; i++)
            {
                for (int j = 0; j < toggledOuputListRule.Count - 1; j++)
                {
                    int o1 = toggledOuputListRule[j];
                    int o2 = toggledOuputListRule[j + 1];
                    bool reqColumnChanged = false;
                    bool pairUsable = true;
                    int miss = missingCondition[i];
                    // The missing condition itself must change within the pair, otherwise both
                    // rows are skipped. Bumping an even j lets the loop's increment land on the
                    // next pair.
                    if (binaryCombination[o1, miss] == binaryCombination[o2, miss])
                    {
                        if (j % 2 == 0)
                        {
                            j++;
                        }
                        pairUsable = false;
                        continue;
                    }
                    else
                    {
                        // A difference in any required column means something other than the
                        // missing condition and its rule partners changed, so the pair is
                        // rejected.
                        foreach (int k in reqList[i])
                        {
                            if (binaryCombination[o1, k] != binaryCombination[o2, k])
                            {
                                reqColumnChanged = true;
                                break;
                            }
                        }
                    }
                    if (reqColumnChanged)
                    {
                        if (j % 2 == 0)
                        {
                            j++;
                        }
                        pairUsable = false;
                        continue;
                    }
                    // At most one pair is taken for each missing column, because the loop breaks
                    // after adding it. A column with no usable pair gets no output at all.
                    if (pairUsable && (j % 2 == 0))
                    {
                        listOfStrong.Add(resultOfConversion[o1]); listOfStrong.Add(resultOfConversion[o2]);
                        o_listOfStrong.Add(resultOfCalculation[o1]); o_listOfStrong.Add(resultOfCalculation[o2]);
                        // These entries are appended after filterTestCase's own, so orderOfOutput
                        // is not sorted by column number.
                        orderOfOutput.Add(miss + 1);
                        break;
                    }
                }
            }
        }
    }
}
