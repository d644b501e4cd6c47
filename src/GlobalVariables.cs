using Microsoft.Office.Interop.Excel;

namespace MIDSCalculatorGUI
{
    /// <summary>
    /// The program's version and the Excel objects of the open project, shared by all windows.
    /// </summary>
    public static class GlobalVariables
    {
        public static string Version = typeof(GlobalVariables).Assembly.GetName().Version.ToString();
        public static Application MIDexcelApp;
        public static Workbook MIDexcelWorkbook;
        public static Sheets MIDexcelSheets;
    }
}

namespace BMPPropertiesApp
{
    /// <summary>
    /// The path of the open project workbook (null until one is chosen) and its sheets.
    /// </summary>
    public static class GlobalVariables
    {
        public static string strExcelMIDSPath;
        public static Sheets MIDexcelSheets;
    }
}
