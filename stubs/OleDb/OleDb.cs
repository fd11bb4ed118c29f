// Stand-in for the ACE OLE DB provider reading Excel workbooks, which does not exist off Windows
// (and Mono's System.Data.OleDb throws NotImplementedException). Compiled into the web project in
// the same namespace, so Import.aspx.cs uses it unchanged. Reads .xlsx files through ClosedXML:
// first row = column names (HDR=Yes), every cell as text (IMEX=1).
using System.Data.Common;
using ClosedXML.Excel;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public class OleDbConnection : IDisposable
    {
        internal string DataSource;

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
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }

        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable tables = new DataTable();
            tables.Columns.Add("TABLE_NAME");
            using (XLWorkbook book = new XLWorkbook(DataSource))
            {
                foreach (IXLWorksheet sheet in book.Worksheets)
                    tables.Rows.Add(sheet.Name + "$");
            }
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
            int start = selectCommandText.IndexOf('[') + 1;
            string sheetName = selectCommandText.Substring(start, selectCommandText.IndexOf(']', start) - start).TrimEnd('$');
            using (XLWorkbook book = new XLWorkbook(connection.DataSource))
            {
                IXLWorksheet sheet = book.Worksheet(sheetName);
                IXLRange used = sheet.RangeUsed();
                if (used == null)
                    return 0;
                int firstColumn = used.FirstColumn().ColumnNumber(), lastColumn = used.LastColumn().ColumnNumber();
                int firstRow = used.FirstRow().RowNumber(), lastRow = used.LastRow().RowNumber();
                for (int c = firstColumn; c <= lastColumn; c++)
                {
                    string name = sheet.Cell(firstRow, c).GetFormattedString().Trim();
                    dataTable.Columns.Add(name == "" || dataTable.Columns.Contains(name) ? "F" + (c - firstColumn + 1) : name);
                }
                for (int r = firstRow + 1; r <= lastRow; r++)
                {
                    DataRow row = dataTable.NewRow();
                    for (int c = firstColumn; c <= lastColumn; c++)
                    {
                        IXLCell cell = sheet.Cell(r, c);
                        if (!cell.IsEmpty())
                            row[c - firstColumn] = cell.DataType == XLDataType.DateTime ? cell.GetDateTime().ToString() : cell.GetFormattedString();
                    }
                    dataTable.Rows.Add(row);
                }
                return lastRow - firstRow;
            }
        }
    }
}
