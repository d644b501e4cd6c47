// Stand-in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel), which no package
// registry here serves. Excel is a host program and is not rebuilt: these are plain classes with just
// the members the project calls, enough for the project's code to build and run without Excel. They
// read and write no workbook, and they are no COM objects.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform
    {
        xlWindows
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        /// <summary>Gives a new workbook for the file; the file itself is left as it is.</summary>
        public Workbook Open(string fileName, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter,
            object editable, object notify, object converter, object addToMru)
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; } = new Sheets();

        public void Close(object saveChanges, object fileName)
        {
        }
    }

    public class Sheets
    {
    }
}
