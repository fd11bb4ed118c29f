// Stand-in for Excel itself (COM automation through Microsoft.Office.Interop.Excel), which does
// not exist off Windows: only the members Import.aspx.cs calls. The work on the .xls or .xlsx
// file is handed to NPOI.
using System.IO;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlDeleteShiftDirection
    {
        xlShiftToLeft = -4159,
        xlShiftUp = -4162
    }

    // The property Application lives on this base type: C# does not let Application hold a
    // member of its own name.
    public class _Application
    {
        public Application Application
        {
            get { return (Application)this; }
        }
    }

    public class Application : _Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public bool Visible { get; set; }

        public Workbooks Workbooks { get; private set; }

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename)
        {
            return new Workbook(Filename);
        }
    }

    public class Workbook
    {
        private readonly string fileName;
        private readonly IWorkbook book;

        internal Workbook(string fileName)
        {
            this.fileName = fileName;
            using (FileStream stream = File.OpenRead(fileName))
                book = WorkbookFactory.Create(stream);
        }

        public object ActiveSheet
        {
            get { return new Worksheet(book.GetSheetAt(book.ActiveSheetIndex)); }
        }

        public void Save()
        {
            using (FileStream stream = File.Create(fileName))
                book.Write(stream);
        }

        public void Close(object SaveChanges)
        {
            book.Close();
        }
    }

    public class Worksheet
    {
        private readonly ISheet sheet;

        internal Worksheet(ISheet sheet)
        {
            this.sheet = sheet;
        }

        public Rows Rows
        {
            get { return new Rows(sheet); }
        }
    }

    public class Rows
    {
        private readonly ISheet sheet;

        internal Rows(ISheet sheet)
        {
            this.sheet = sheet;
        }

        // Excel counts rows from 1, NPOI from 0.
        public object this[int RowIndex]
        {
            get { return new Range(sheet, RowIndex - 1); }
        }
    }

    public class Range
    {
        private readonly ISheet sheet;
        private readonly int rowIndex;

        internal Range(ISheet sheet, int rowIndex)
        {
            this.sheet = sheet;
            this.rowIndex = rowIndex;
        }

        // Removes the row and moves the rows below it up by one.
        public object Delete(XlDeleteShiftDirection Shift)
        {
            IRow row = sheet.GetRow(rowIndex);
            if (row != null)
                sheet.RemoveRow(row);
            if (rowIndex < sheet.LastRowNum)
                sheet.ShiftRows(rowIndex + 1, sheet.LastRowNum, -1);
            return true;
        }
    }
}
