using System;
using MahApps.Metro.Controls;
using System.Windows;
using System.IO;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Threading;

namespace MCDC_WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
        private void help_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("source.html");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButton.OK);

            }
        }

        /// <summary>
        /// Runs the whole pipeline on the UI thread, so the button is disabled and relabelled until
        /// it finishes.
        /// </summary>
        private async void button1_Click(object sender, RoutedEventArgs e)
        {
            button1.IsEnabled = false;
            button1.Content = "Waiting...";
            // Lets the new label render before the pipeline blocks the UI thread.
            await Dispatcher.Yield(DispatcherPriority.Background);
            bool TestCaseGenerated = true;
            bool checkBoolExpr = false;
            //Check if File is writeable or not
            if (File.Exists("MCDC_result.xlsx") && ExportToExcel.IsFileInUse("MCDC_result.xlsx"))
            {
                TestCaseGenerated = false;
                MessageBox.Show("Close Excel File before saving", "Error", MessageBoxButton.OK);
            }

            VerifyBooleanExpression myVerifyBoolean = new VerifyBooleanExpression(textBox1.Text);

            checkBoolExpr = myVerifyBoolean.CheckTheExpression();
            // TestCaseGenerated is false only because of the locked file; that case already showed
            // its message, hence the else-if on checkBoolExpr alone.
            if (checkBoolExpr && TestCaseGenerated)  //If the Expression is Legal
            {
                myVerifyBoolean.StringToList(); //Decompose the IP String
                // Rules are built from the parsed condition list, so StringToList must run first.
                MutualExclusiveRule myRule = new MutualExclusiveRule(myVerifyBoolean.ConditionPosition, myVerifyBoolean.ListBoolExpression);
                myRule.setRule();

                //Generate Binary Combinations for all conditions defined
                BinaryCombination myCase = new BinaryCombination(myVerifyBoolean); 
                //Call Function to Generated Binary combinations
                myCase.genBinaryCombination();

                //Now substitute the Binary Combinations in Boolean Expression
                myCase.substituteBoolean();

                //Calculate the Boolean Expressions
                myCase.calculateBooleanExpression();

                if (myCase.parseFailed == false)
                {
                    StrongTestCase myStrong = new StrongTestCase(myCase.binaryCombination, myCase.resultOfCalculation, myCase.resultOfConversion); //constructor
                    myStrong.filterTestCase(myRule, myVerifyBoolean);
                    // Gap filling runs only when rule filtering left some condition without a
                    // pair; without rules missingCondition stays empty.
                    if (myStrong.missingCondition.Count != 0)
                    {
                        myStrong.enhancedfilterTestCase(myRule, myVerifyBoolean);
                    }

                    ExportToExcel myExcel = new ExportToExcel(myStrong.listOfStrong, myStrong.o_listOfStrong, myStrong.orderOfOutput, myVerifyBoolean.ListBoolExpression, myVerifyBoolean.ConditionPosition);
                    myExcel.createExcelFile();
                }
                else
                {
                    MessageBox.Show("Error in parsing input", "Error", MessageBoxButton.OK);
                }
            }
            else if(!checkBoolExpr)  //Identify whether Syntax is illegal or not, Illegal Character etc. and display error
            {
                MessageBox.Show("Syntax Error or Invalid Character in Input String", "Error", MessageBoxButton.OK);
            }
            // Clicks queued during the run reach the still disabled button first and are dropped.
            await Dispatcher.Yield(DispatcherPriority.Background);
            // Restored on every path so a failed run does not leave the button disabled.
            button1.Content = "Generate";
            button1.IsEnabled = true;
        }

    }
}
