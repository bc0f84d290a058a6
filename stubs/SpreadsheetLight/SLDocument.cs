// Small replacement for the SpreadsheetLight library, which no package registry here serves. It
// holds only the members that ExportToExcel calls and writes a real .xlsx workbook with one
// worksheet through DocumentFormat.OpenXml: cell texts, rich-text runs, solid cell fills and
// column widths worked out from the cells' text. Rows and columns count from 1.
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Color = System.Drawing.Color;

namespace SpreadsheetLight
{
    /// <summary>
    /// AutoFitColumn sets each width from the count of characters plus 2 in the stored text only;
    /// SpreadsheetLight measures the text as drawn in the cell's font.
    /// </summary>
    public class SLDocument : IDisposable
    {
        class SLCell
        {
            public InlineString Value;
            public SLStyle Style;
        }

        // row -> column -> cell, both sorted as the worksheet needs them
        SortedDictionary<int, SortedDictionary<int, SLCell>> cells = new SortedDictionary<int, SortedDictionary<int, SLCell>>();
        SortedDictionary<int, double> columnWidths = new SortedDictionary<int, double>();

        public SLFont CreateFont()
        {
            return new SLFont();
        }

        public SLRstType CreateRstType()
        {
            return new SLRstType();
        }

        public SLStyle CreateStyle()
        {
            return new SLStyle();
        }

        SLCell GetCell(int row, int column)
        {
            SortedDictionary<int, SLCell> cellsOfRow;
            if (!cells.TryGetValue(row, out cellsOfRow))
            {
                cellsOfRow = new SortedDictionary<int, SLCell>();
                cells.Add(row, cellsOfRow);
            }
            SLCell cell;
            if (!cellsOfRow.TryGetValue(column, out cell))
            {
                cell = new SLCell();
                cellsOfRow.Add(column, cell);
            }
            return cell;
        }

        public void SetCellStyle(int row, int column, SLStyle style)
        {
            // Only the style's fill is kept and written; SpreadsheetLight's SLStyle also carries
            // font, border, alignment and number format.
            GetCell(row, column).Style = style.Clone();
        }

        /// <summary>
        /// Text goes into the cell as an inline string; SpreadsheetLight writes plain strings to
        /// the workbook's shared string table.
        /// </summary>
        public void SetCellValue(int row, int column, string value)
        {
            GetCell(row, column).Value = new InlineString(new Text(value) { Space = SpaceProcessingModeValues.Preserve });
        }

        public void SetCellValue(int row, int column, InlineString value)
        {
            GetCell(row, column).Value = value;
        }

        /// <summary>
        /// Sets each column from startColumn to endColumn as wide as its longest text, in
        /// characters; a column without text keeps the default width.
        /// </summary>
        public void AutoFitColumn(int startColumn, int endColumn)
        {
            for (int column = startColumn; column <= endColumn; column++)
            {
                int longest = cells.Values
                    .Where(r => r.ContainsKey(column) && r[column].Value != null)
                    .Select(r => r[column].Value.InnerText.Length)
                    .DefaultIfEmpty(0).Max();
                if (longest > 0)
                    columnWidths[column] = longest + 2;
            }
        }

        public void SaveAs(string path)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();

                // Fill 0 and 1 are the two that every workbook must start with; cell format 0 is
                // the default one.
                Fills fills = new Fills(
                    new Fill(new PatternFill { PatternType = PatternValues.None }),
                    new Fill(new PatternFill { PatternType = PatternValues.Gray125 }));
                CellFormats cellFormats = new CellFormats(new CellFormat { FontId = 0, FillId = 0, BorderId = 0, FormatId = 0 });

                SheetData sheetData = new SheetData();
                foreach (KeyValuePair<int, SortedDictionary<int, SLCell>> row in cells)
                {
                    Row sheetRow = new Row { RowIndex = (uint)row.Key };
                    foreach (KeyValuePair<int, SLCell> entry in row.Value)
                    {
                        Cell cell = new Cell { CellReference = ColumnName(entry.Key) + row.Key };
                        if (entry.Value.Value != null)
                        {
                            cell.DataType = CellValues.InlineString;
                            cell.Append(entry.Value.Value.CloneNode(true));
                        }
                        if (entry.Value.Style != null)
                        {
                            fills.Append(entry.Value.Style.Fill.ToFill());
                            cellFormats.Append(new CellFormat { FontId = 0, FillId = (uint)fills.ChildElements.Count - 1, BorderId = 0, FormatId = 0, ApplyFill = true });
                            cell.StyleIndex = (uint)cellFormats.ChildElements.Count - 1;
                        }
                        sheetRow.Append(cell);
                    }
                    sheetData.Append(sheetRow);
                }

                WorkbookStylesPart stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
                stylesPart.Stylesheet = new Stylesheet(
                    new Fonts(new Font(new FontSize { Val = 11 }, new FontName { Val = "Calibri" })),
                    fills,
                    new Borders(new Border()),
                    new CellStyleFormats(new CellFormat { FontId = 0, FillId = 0, BorderId = 0 }),
                    cellFormats);

                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                Worksheet worksheet = new Worksheet();
                if (columnWidths.Count != 0)
                {
                    worksheet.Append(new Columns(columnWidths.Select(w =>
                        new Column { Min = (uint)w.Key, Max = (uint)w.Key, Width = w.Value, CustomWidth = true })));
                }
                worksheet.Append(sheetData);
                worksheetPart.Worksheet = worksheet;

                workbookPart.Workbook = new Workbook(new Sheets(
                    new Sheet { Name = "Sheet1", SheetId = 1, Id = workbookPart.GetIdOfPart(worksheetPart) }));
            }
        }

        static string ColumnName(int column)
        {
            string name = "";
            for (; column > 0; column = (column - 1) / 26)
            {
                name = (char)('A' + (column - 1) % 26) + name;
            }
            return name;
        }

        internal static string ToHex(Color color)
        {
            return color.A.ToString("X2") + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        public void Dispose()
        {
            cells.Clear();
            columnWidths.Clear();
        }
    }

    public class SLFont
    {
        FontSchemeValues? scheme;
        double? size;

        public Color FontColor { get; set; }
        public UnderlineValues? Underline { get; set; }

        public void SetFont(FontSchemeValues fontScheme, double fontSize)
        {
            scheme = fontScheme;
            size = fontSize;
        }

        internal RunProperties ToRunProperties()
        {
            RunProperties properties = new RunProperties();
            if (scheme.HasValue)
                properties.Append(new FontScheme { Val = scheme.Value });
            if (size.HasValue)
                properties.Append(new FontSize { Val = size.Value });
            if (!FontColor.IsEmpty)
                properties.Append(new DocumentFormat.OpenXml.Spreadsheet.Color { Rgb = SLDocument.ToHex(FontColor) });
            if (Underline.HasValue)
                properties.Append(new Underline { Val = Underline.Value });
            return properties;
        }
    }

    /// <summary>
    /// Rich text: a list of runs, each with its own font or the cell's.
    /// </summary>
    public class SLRstType
    {
        List<Run> runs = new List<Run>();

        public void AppendText(string text)
        {
            runs.Add(new Run(new Text(text) { Space = SpaceProcessingModeValues.Preserve }));
        }

        public void AppendText(string text, SLFont font)
        {
            runs.Add(new Run(font.ToRunProperties(), new Text(text) { Space = SpaceProcessingModeValues.Preserve }));
        }

        public InlineString ToInlineString()
        {
            return new InlineString(runs.Select(r => r.CloneNode(true)));
        }
    }

    public class SLStyle
    {
        public SLFill Fill { get; private set; } = new SLFill();

        internal SLStyle Clone()
        {
            return new SLStyle { Fill = Fill.Clone() };
        }
    }

    public class SLFill
    {
        PatternValues pattern = PatternValues.None;
        Color foreground, background;

        public void SetPattern(PatternValues patternType, Color foregroundColor, Color backgroundColor)
        {
            pattern = patternType;
            foreground = foregroundColor;
            background = backgroundColor;
        }

        internal SLFill Clone()
        {
            return (SLFill)MemberwiseClone();
        }

        internal Fill ToFill()
        {
            PatternFill patternFill = new PatternFill { PatternType = pattern };
            if (pattern != PatternValues.None)
            {
                patternFill.Append(new ForegroundColor { Rgb = SLDocument.ToHex(foreground) });
                patternFill.Append(new BackgroundColor { Rgb = SLDocument.ToHex(background) });
            }
            return new Fill(patternFill);
        }
    }
}
