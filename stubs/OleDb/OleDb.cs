// Stand-in for the ACE OLE DB provider reading Excel workbooks, which does not exist off Windows
// (and Mono's System.Data.OleDb throws NotImplementedException). Compiled into the web project in
// the same namespace, so Import.aspx.cs uses it unchanged. Reads .xls and .xlsx files through
// NPOI: first row = column names (HDR=Yes), every cell as text (IMEX=1).
using System.Data.Common;
using NPOI.SS.UserModel;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public class OleDbConnection : IDisposable
    {
        internal string DataSource;
        internal IWorkbook Workbook;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            DataSource = builder["Data Source"].ToString();
        }

        public void Open()
        {
            if (!IO.File.Exists(DataSource))
                throw new IO.FileNotFoundException("Could not find file '" + DataSource + "'.");
            using (IO.FileStream stream = IO.File.OpenRead(DataSource))
                Workbook = WorkbookFactory.Create(stream);
        }

        /// <summary>
        /// Close and Dispose do nothing here, unlike OleDbConnection, which closes the connection;
        /// the workbook read by Open stays loaded.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The schema Guid and restrictions are ignored and only a TABLE_NAME column is filled, one
        /// row per sheet, while the ACE provider returns the full tables schema with more columns.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable tables = new DataTable();
            tables.Columns.Add("TABLE_NAME");
            for (int i = 0; i < Workbook.NumberOfSheets; i++)
                tables.Rows.Add(Workbook.GetSheetName(i) + "$");
            return tables;
        }
    }

    public class OleDbDataAdapter
    {
        private readonly string selectCommandText;
        private readonly OleDbConnection connection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            this.selectCommandText = selectCommandText;
            connection = selectConnection;
        }

        public int Fill(DataTable dataTable)
        {
            // Only the sheet name between the first square brackets is used; the rest of the
            // SELECT is ignored.
            int start = selectCommandText.IndexOf('[') + 1;
            string sheetName = selectCommandText.Substring(start, selectCommandText.IndexOf(']', start) - start).TrimEnd('$');
            ISheet sheet = connection.Workbook.GetSheet(sheetName);
            // The used range: rows and columns that hold cells.
            int firstRow = -1, lastRow = -1, firstColumn = int.MaxValue, lastColumn = -1;
            foreach (IRow cells in sheet)
            {
                if (cells.FirstCellNum < 0)
                    continue;
                if (firstRow < 0)
                    firstRow = cells.RowNum;
                lastRow = cells.RowNum;
                firstColumn = Math.Min(firstColumn, cells.FirstCellNum);
                lastColumn = Math.Max(lastColumn, cells.LastCellNum - 1);
            }
            if (lastColumn < 0)
                return 0;
            DataFormatter formatter = new DataFormatter();
            IRow header = sheet.GetRow(firstRow);
            for (int c = firstColumn; c <= lastColumn; c++)
            {
                string name = formatter.FormatCellValue(header.GetCell(c)).Trim();
                dataTable.Columns.Add(name == "" || dataTable.Columns.Contains(name) ? "F" + (c - firstColumn + 1) : name);
            }
            for (int r = firstRow + 1; r <= lastRow; r++)
            {
                DataRow row = dataTable.NewRow();
                IRow cells = sheet.GetRow(r);
                for (int c = firstColumn; cells != null && c <= lastColumn; c++)
                {
                    ICell cell = cells.GetCell(c);
                    if (cell != null && cell.CellType != CellType.Blank)
                        row[c - firstColumn] = cell.CellType == CellType.Numeric && DateUtil.IsCellDateFormatted(cell) ? cell.DateCellValue.ToString() : formatter.FormatCellValue(cell);
                }
                dataTable.Rows.Add(row);
            }
            return lastRow - firstRow;
        }
    }
}
