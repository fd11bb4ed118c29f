// Stand-in for Excel itself (COM automation through Microsoft.Office.Interop.Excel), which does
// not exist off Windows: only the members Import.aspx.cs calls. The work on the .xlsx file is
// handed to ClosedXML.
using ClosedXML.Excel;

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
            return new Workbook(new XLWorkbook(Filename));
        }
    }

    public class Workbook
    {
        private readonly XLWorkbook book;

        internal Workbook(XLWorkbook book)
        {
            this.book = book;
        }

        public object ActiveSheet
        {
            get { return new Worksheet(book.Worksheet(1)); }
        }

        public void Save()
        {
            book.Save();
        }

        public void Close(object SaveChanges)
        {
            book.Dispose();
        }
    }

    public class Worksheet
    {
        private readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet)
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
        private readonly IXLWorksheet sheet;

        internal Rows(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public object this[int RowIndex]
        {
            get { return new Range(sheet.Row(RowIndex)); }
        }
    }

    public class Range
    {
        private readonly IXLRow row;

        internal Range(IXLRow row)
        {
            this.row = row;
        }

        public object Delete(XlDeleteShiftDirection Shift)
        {
            row.Delete();
            return true;
        }
    }
}
