using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using MIDSCalculatorGUI;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace DiagramDesigner
{
    /// <summary>
    /// Interaction logic for WindowOpenExcelFile.xaml
    /// </summary>
    public partial class WindowOpenExcelFile : System.Windows.Window
    {
        public WindowOpenExcelFile()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole application, not just this window.
            System.Windows.Application.Current.Shutdown();
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog fileDialog = new Microsoft.Win32.SaveFileDialog();
            // The template is an Excel 97-2003 workbook, so a new project is saved only as .xls.
            fileDialog.Filter = "Excel 97-2003 (*.xls)|*.xls";
            fileDialog.Title = "Please select where new MIDS Calculator Project should be saved.";
            fileDialog.ShowDialog();
            string strNewMIDSCalcExcelFile = fileDialog.FileName;

            // FileName stays empty when the dialog is cancelled, so this check skips creation in
            // that case.
            if (strNewMIDSCalcExcelFile != string.Empty)
            {
                BMPPropertiesApp.GlobalVariables.strExcelMIDSPath = strNewMIDSCalcExcelFile;
                
                // The overwrite flag replaces any existing file at the chosen path. The copy must
                // finish before Open so Excel works on the user's copy, not the bundled template.
                File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\MIDSCalculatorFile\BetaMIDS ver9 03-21-2013_unhidden_10BMPs.xls", strNewMIDSCalcExcelFile, true);
                
                openProject(strNewMIDSCalcExcelFile);
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Filter = "Excel 97-2003 (*.xls)|*.xls|Excel files (*.xlsx)|*.xlsx";
            fileDialog.Title = "Please select the MIDS Calculator Project to open.";

            // On Cancel nothing is set and the chooser stays open. The project is opened where it
            // is; nothing is copied.
            if (fileDialog.ShowDialog() == true)
            {
                BMPPropertiesApp.GlobalVariables.strExcelMIDSPath = fileDialog.FileName;
                openProject(fileDialog.FileName);
            }
        }

        /// <summary>
        /// Opens the project workbook in Excel for both Create and Open, keeps the shared
        /// references to it and closes the chooser.
        /// </summary>
        private void openProject(string strMIDSCalcExcelFile)
        {
            Microsoft.Office.Interop.Excel.Application excelapp = new Microsoft.Office.Interop.Excel.Application();
            var workbooks = excelapp.Workbooks;
            Workbook workbook;
            try
            {
                // ReadOnly is false so edits can be saved into the project file.
                workbook = workbooks.Open(strMIDSCalcExcelFile, 0, false, 5, "", "", false, XlPlatform.xlWindows, "", true, false, 0, true);
            }
            catch
            {
                // Quit the Excel started above so no hidden instance is left running.
                excelapp.Quit();
                throw;
            }

            Sheets excelSheets = workbook.Worksheets;

            // The application is not quit here. It stays running so the rest of the tool can
            // use this workbook through these shared references.
            GlobalVariables.MIDexcelApp = excelapp;
            GlobalVariables.MIDexcelWorkbook = workbook;
            GlobalVariables.MIDexcelSheets = excelSheets;
            BMPPropertiesApp.GlobalVariables.MIDexcelSheets = excelSheets;

            this.Close();
        }

        private void checkFirstWorkSheet()
        {
            
        }

        private void releaseObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                MessageBox.Show("Unable to release the Object " + ex.ToString());
            }
            finally
            {
                GC.Collect();
            }
        }
    }
}
