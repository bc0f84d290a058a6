/*
 * Runs the Generate pipeline from a text expression to the saved MCDC_result.xlsx, then opens that
 * workbook and checks cell texts, underlined runs and fill colours by cell reference. Generate
 * checks the expression, PickPairs builds the rule, the truth table and the chosen pairs, and
 * ExportToExcel writes the file. Every test works in a temporary working directory, and messages
 * are read from the static MessageBox.Shown list, which each test clears in its constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;

namespace MCDC_WPF.Tests
{
    /// <summary>
    /// The Generate button's jobs, joined as MainWindow.button1_Click joins them. ExportToExcel
    /// saves to the working directory, so each test runs in a folder of its own; on Linux opening
    /// the saved workbook fails and is reported through MessageBox, which these tests allow.
    /// </summary>
    public class GenerateTests : IDisposable
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Captured before the constructor changes directory, so Dispose can go back to it.
        /// </summary>
        string startFolder = Directory.GetCurrentDirectory();

        public GenerateTests()
        {
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            // Shown is static and so kept from one test to the next; clearing it here means each
            // test sees only its own messages.
            MessageBox.Shown.Clear();
        }

        public void Dispose()
        {
            // The folder is left first, so it is no longer the working directory when it is
            // deleted.
            Directory.SetCurrentDirectory(startFolder);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// StringToList runs first; the rule and the table are built from the ConditionPosition and
        /// ListBoolExpression of verify after it. Null means the table's evaluation failed. The
        /// second, enhanced filter runs only when the first leaves a condition without a pair.
        /// </summary>
        internal static StrongTestCase PickPairs(VerifyBooleanExpression verify)
        {
            verify.StringToList();
            MutualExclusiveRule rule = new MutualExclusiveRule(verify.ConditionPosition, verify.ListBoolExpression);
            rule.setRule();
            BinaryCombination table = new BinaryCombination(verify);
            table.genBinaryCombination();
            table.substituteBoolean();
            table.calculateBooleanExpression();
            if (table.parseFailed)
                return null;
            StrongTestCase strong = new StrongTestCase(table.binaryCombination, table.resultOfCalculation, table.resultOfConversion);
            strong.filterTestCase(rule, verify);
            if (strong.missingCondition.Count != 0)
                strong.enhancedfilterTestCase(rule, verify);
            return strong;
        }

        static void Generate(string expression)
        {
            VerifyBooleanExpression verify = new VerifyBooleanExpression(expression);
            Assert.True(verify.CheckTheExpression());
            StrongTestCase strong = PickPairs(verify);
            if (strong == null)
            {
                MessageBox.Show("Error in parsing input", "Error", MessageBoxButton.OK);
                return;
            }
            // The export is built from the pairs, their outputs, their order and the condition
            // names and positions.
            new ExportToExcel(strong.listOfStrong, strong.o_listOfStrong, strong.orderOfOutput, verify.ListBoolExpression, verify.ConditionPosition).createExcelFile();
        }

        /// <summary>
        /// The stylesheet and cells are deep-cloned because the document is closed when the using
        /// block ends, and the clones stay readable after that.
        /// </summary>
        static Cell[] ReadCells(out Stylesheet styles)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Open("MCDC_result.xlsx", false))
            {
                styles = (Stylesheet)document.WorkbookPart.WorkbookStylesPart.Stylesheet.CloneNode(true);
                return document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>()
                    .Select(c => (Cell)c.CloneNode(true)).ToArray();
            }
        }

        static string Text(Cell[] cells, string reference)
        {
            // Single throws when the reference is missing or repeated, so an absent cell fails the
            // test as well.
            return cells.Single(c => c.CellReference == reference).InlineString.InnerText;
        }

        static string Highlighted(Cell[] cells, string reference)
        {
            // Exactly one run of the cell must be underlined: the value of the condition that the
            // pair changes.
            return cells.Single(c => c.CellReference == reference).InlineString.Elements<Run>()
                .Single(r => r.RunProperties != null && r.RunProperties.GetFirstChild<Underline>() != null).InnerText;
        }

        /// <summary>
        /// Returns null for an unstyled cell. Otherwise it follows StyleIndex into CellFormats and
        /// FillId into Fills, and returns the solid fill's foreground colour as ARGB hex.
        /// </summary>
        static string FillColor(Stylesheet styles, Cell[] cells, string reference)
        {
            Cell cell = cells.Single(c => c.CellReference == reference);
            if (cell.StyleIndex == null)
                return null;
            CellFormat format = (CellFormat)styles.CellFormats.ChildElements[(int)cell.StyleIndex.Value];
            PatternFill fill = ((Fill)styles.Fills.ChildElements[(int)format.FillId.Value]).PatternFill;
            Assert.Equal(PatternValues.Solid, fill.PatternType.Value);
            return fill.ForegroundColor.Rgb;
        }

        [Fact]
        public void GenerateWithoutRulesSavesOnePairPerCondition()
        {
            Generate("a&(b|c)");

            Stylesheet styles;
            Cell[] cells = ReadCells(out styles);
            // Each condition takes a block of three rows: column A holds the label and then the
            // name, column B the pair's two expressions, and column C their results. So condition
            // 2 starts at row 4 and condition 3 at row 7.
            Assert.Equal(new[] { "condition no. 1", "a", "condition no. 2", "b", "condition no. 3", "c" },
                new[] { "A1", "A2", "A4", "A5", "A7", "A8" }.Select(r => Text(cells, r)));
            Assert.Equal("false&&(true||false)", Text(cells, "B1"));
            Assert.Equal("false", Highlighted(cells, "B1"));
            Assert.Equal("true&&(false||true)", Text(cells, "B8"));
            Assert.Equal("true", Highlighted(cells, "B8"));
            Assert.Equal(new[] { "False", "True", "False", "True", "False", "True" },
                new[] { "C1", "C2", "C4", "C5", "C7", "C8" }.Select(r => Text(cells, r)));
            // the same input twice is filled in the same colour
            Assert.Null(FillColor(styles, cells, "B1"));
            Assert.Equal(FillColor(styles, cells, "B2"), FillColor(styles, cells, "B5"));
            Assert.NotEqual(FillColor(styles, cells, "B2"), FillColor(styles, cells, "B4"));

            // Columns E and F hold the second table. Its TRUE part begins at row 1 with conditions
            // in rows 2 to 4, and its FALSE part begins at row 6 with conditions 1 to 3 in rows 7
            // to 9.
            Assert.Equal("Test case for TRUE decision", Text(cells, "F1"));
            Assert.Equal("Condition no. 1", Text(cells, "E2"));
            Assert.Equal("{TRUE, TRUE, TRUE}", Text(cells, "F2"));
            Assert.Equal("Test case for FALSE decision", Text(cells, "F6"));
            Assert.Equal("Condition no. 3", Text(cells, "E9"));
            Assert.Equal("{FALSE, FALSE, FALSE}", Text(cells, "F9"));
        }

        [Fact]
        public void GenerateWithRulesKeepsTheRuleAndFillsTheMissingCondition()
        {
            // x1 and x_1 share rule 1, so no row may have both false: x_1 has no single-condition
            // pair left, and enhancedfilterTestCase adds one in which x1 changes with it.
            Generate("x1|x_1&y");

            Stylesheet styles;
            Cell[] cells = ReadCells(out styles);
            // The blocks follow orderOfOutput, so x_1, condition 2, comes last, after the pair
            // that the enhanced filter added.
            Assert.Equal(new[] { "condition no. 1", "x1", "condition no. 3", "y", "condition no. 2", "x_1" },
                new[] { "A1", "A2", "A4", "A5", "A7", "A8" }.Select(r => Text(cells, r)));
            // In no row are both x1 and x_1 false. In rows 7 and 8 both change, from true||false
            // to false||true.
            Assert.Equal(new[] { "false||true&&false", "true||true&&false", "false||true&&false", "false||true&&true", "true||false&&false", "false||true&&false" },
                new[] { "B1", "B2", "B4", "B5", "B7", "B8" }.Select(r => Text(cells, r)));
            // The underlined value is the x_1 slot of row 7, and the row evaluates to True.
            Assert.Equal("false", Highlighted(cells, "B7"));
            Assert.Equal("True", Text(cells, "C7"));
        }

        [Fact]
        public void InputThatDoesNotEvaluateShowsTheParsingError()
        {
            // This input passes CheckTheExpression, as Generate asserts, but fails when evaluated.
            // The first message comes from evaluation and the last from Generate, and no workbook
            // is written.
            Generate("(a|b)c&d");

            Assert.Equal("Syntax Error or Invalid Character in Input String", MessageBox.Shown[0]);
            Assert.Equal("Error in parsing input", MessageBox.Shown.Last());
            Assert.False(File.Exists("MCDC_result.xlsx"));
        }

        [Fact]
        public void ResultFileInUseIsNotOverwritten()
        {
            File.WriteAllText("MCDC_result.xlsx", "held open");
            // FileShare.None keeps the file locked until the using block ends, so the export runs
            // against a file that cannot be opened.
            using (new FileStream("MCDC_result.xlsx", FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(ExportToExcel.IsFileInUse("MCDC_result.xlsx"));
                Generate("a&b");
            }

            // Exactly one message means neither a parsing error nor a failed open was reported,
            // and the old content shows that nothing was written.
            Assert.Equal(new[] { "Close Excel File before saving" }, MessageBox.Shown);
            Assert.Equal("held open", File.ReadAllText("MCDC_result.xlsx"));
        }
    }
}
