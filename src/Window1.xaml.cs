/*
 * Runs the calculator's main WPF window. On load it copies its named controls into static fields,
 * so that static methods and other classes can read and write them, and it sets the start view
 * with only the main image shown. Lost-focus handlers check that soil, area, zip code and goal
 * entries are non-negative numbers. Each soil or area check also refreshes the forest, turf and
 * total area sums, and each goal check shows a notice when the value differs from its default.
 * Selecting the Results tab rebuilds that tab's text from the static boxes, and leaving the
 * Schematic tab saves a bitmap of the designer. Printing resizes the shared results document to
 * the printer page and then restores it; the mouse wheel zooms the designer about the cursor; and
 * closing asks first, then releases the spreadsheet objects held in global variables.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MIDSCalculatorGUI;
using BMPPropertiesApp;

namespace DiagramDesigner
{
    /// <summary>
    /// Interaction logic for Window1.xaml.
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Static handles to window controls. Until Window_Loaded points them at the real XAML
        /// elements, each one is a new control attached to nothing, so anything read from it before
        /// load is empty.
        /// </summary>
        public static System.Windows.Controls.TextBox txtFileName = new System.Windows.Controls.TextBox();

        /// <summary>
        /// Window_Loaded replaces this with the window's ConstPermit combo box, so outside code can
        /// read the chosen value.
        /// </summary>
        public static System.Windows.Controls.ComboBox PConstPermit = new System.Windows.Controls.ComboBox();

        /// <summary>
        /// In this file these two are only read: their text goes into the Results summary with "
        /// acres" appended.
        /// </summary>
        public static System.Windows.Controls.TextBox ImperNotRouted = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PervNotRouted = new System.Windows.Controls.TextBox();

        /// <summary>
        /// Holds one name and five groups of values. Each group has four double properties and one
        /// decimal property. The class only stores what it is given, with no checks or derived
        /// values.
        /// </summary>
        public class BMPItems
        {
            private string _BMPname;
            private double _PGcap, _PGrec, _PGret, _PGout;
            private decimal _PGper;
            private double _AVDws, _AVUSws, _AVret, _AVout;
            private decimal _AVper;
            private double _PPDws, _PPUSws, _PPret, _PPout;
            private decimal _PPper;
            private double _DPDws, _DPUSws, _DPret, _DPout;
            private decimal _DPper;
            private double _TSSDws, _TSSUSws, _TSSret, _TSSout;
            private decimal _TSSper;

            public string BMPname
            {
                get { return _BMPname;}
                set { _BMPname = value;}
            }  
            public double PGcap
            {
                get { return _PGcap;}
                set { _PGcap = value;}
            }
            public double PGrec
            {
                get { return _PGrec;}
                set { _PGrec = value;}
            }
            public double PGret
            {
                get { return _PGret;}
                set { _PGret = value;}
            }
            public double PGout
            {
                get { return _PGout;}
                set { _PGout = value;}
            }
            public decimal PGper
            {
                get { return _PGper;}
                set { _PGper = value;}
            }
            public double AVDws
            {
                get { return _AVDws;}
                set { _AVDws = value;}
            }
            public double AVUSws
            {
                get { return _AVUSws;}
                set { _AVUSws = value;}
            }
            public double AVret
            {
                get { return _AVret;}
                set { _AVret = value;}
            }
            public double AVout
            {
                get { return _AVout;}
                set { _AVout = value;}
            }
            public decimal AVper
            {
                get { return _AVper;}
                set { _AVper = value;}
            }
            public double PPDws
            {
                get { return _PPDws;}
                set { _PPDws = value;}
            }
            public double PPUSws
            {
                get { return _PPUSws;}
                set { _PPUSws = value;}
            }
            public double PPret
            {
                get { return _PPret;}
                set { _PPret = value;}
            }
            public double PPout
            {
                get { return _PPout;}
                set { _PPout = value;}
            }
            public decimal PPper
            {
                get { return _PPper;}
                set { _PPper = value;}
            }
            public double DPDws
            {
                get { return _DPDws;}
                set { _DPDws = value;}
            }
            public double DPUSws
            {
                get { return _DPUSws;}
                set { _DPUSws = value;}
            }
            public double DPret
            {
                get { return _DPret;}
                set { _DPret = value;}
            }
            public double DPout
            {
                get { return _DPout;}
                set { _DPout = value;}
            }
            public decimal DPper
            {
                get { return _DPper;}
                set { _DPper = value;}
            }
            public double TSSDws
            {
                get { return _TSSDws;}
                set { _TSSDws = value;}
            }
            public double TSSUSws
            {
                get { return _TSSUSws;}
                set { _TSSUSws = value;}
            }
            public double TSSret
            {
                get { return _TSSret;}
                set { _TSSret = value;}
            }
            public double TSSout
            {
                get { return _TSSout;}
                set { _TSSout = value;}
            }
            public decimal TSSper
            {
                get { return _TSSper;}
                set { _TSSper = value;}
            }
        }
        /// <summary>
        /// Window_Loaded points these at the result boxes; tabControl1_SelectionChanged reads their
        /// text into the Results summary with units appended.
        /// </summary>
        public static System.Windows.Controls.TextBox PerformanceGoalRequirement = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PerformanceGoalReductionAchieved = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox txtPerTPRed = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox txtPerTSSRed = new System.Windows.Controls.TextBox();
        /// <summary>
        /// Defaults compared as text by PerfGoalChange after it strips trailing zeros from the
        /// entry. They must be written in that stripped form: "1.100" is stripped to "1.1", which
        /// matches here.
        /// </summary>
        public static string Performance_Goal = "1.1";
        public static string TSS_EMC = "54.5";
        public static string TP_EMC = "0.3";

        /// <summary>
        /// Site entries; the three goal boxes are checked by PerfGoalChange and the zip code by
        /// Pos_Num_Error.
        /// </summary>
        public static System.Windows.Controls.TextBox PtxtSiteZipcode = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PtxtVolumeRetentionRequirement = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PtxtAnnualRainfall = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PtxtPhosphorusEMC = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PtxtTSSEMC = new System.Windows.Controls.TextBox();
        
        /// <summary>
        /// Soil area boxes. Pos_Num_Error parses the A–D boxes of each group and writes their sums
        /// into the matching Total box and into PTotal_Area.
        /// </summary>
        public static System.Windows.Controls.TextBox PForest_Asoil = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PForest_Bsoil = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PForest_Csoil = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PForest_Dsoil = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PForest_Total = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PTurf_Asoil = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PTurf_Bsoil = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PTurf_Csoil = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PTurf_Dsoil = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PTurf_Total = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PImperv_Area = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PTotal_Area = new System.Windows.Controls.TextBox();
        
        public static System.Windows.Controls.TextBox PtxtPName = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PtxtUserName = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox PtxtDate = new System.Windows.Controls.TextBox();
        public static System.Windows.Controls.TextBox Ptxtdiscription = new System.Windows.Controls.TextBox();
        /// <summary>
        /// Notice labels that PerfGoalChange shows, with the default value, when an entry differs
        /// from it.
        /// </summary>
        public static System.Windows.Controls.Label PChange_PGR = new System.Windows.Controls.Label();
        public static System.Windows.Controls.Label PChange_TSS_EMC = new System.Windows.Controls.Label();
        public static System.Windows.Controls.Label PChange_TP_EMC = new System.Windows.Controls.Label();

        /// <summary>
        /// Tab control and left column start hidden after load, with only PMainImage visible.
        /// </summary>
        public static System.Windows.Controls.TabControl PTabControl1 = new System.Windows.Controls.TabControl();


        public static System.Windows.Controls.Border PLeftColumn = new System.Windows.Controls.Border();
        public static System.Windows.Controls.Image PMainImage = new System.Windows.Controls.Image();
        public static System.Windows.Controls.ContentControl pfile_menu = new System.Windows.Controls.ContentControl();

        /// <summary>
        /// After load this refers to the same document the Results view shows, not a copy, so
        /// printing resizes the on-screen document while the job is built.
        /// </summary>
        public static System.Windows.Documents.FlowDocument gflowDocumentResultsPrint = new System.Windows.Documents.FlowDocument();

        /// <summary>
        /// XAML controls exist only after InitializeComponent; the static fields are linked to them
        /// later, in Window_Loaded.
        /// </summary>
        public Window1(){ InitializeComponent(); }

        #region printall
        /// <summary>
        /// Prints the shared results document. If the dialog is cancelled, nothing is changed.
        /// Otherwise the page and column settings are saved, set to fit the chosen printer, used
        /// for the print job, and put back so the on-screen layout looks as before.
        /// </summary>
        public static void PrintSummary()
        {
            // open the printing dialog
            var printDialog = new System.Windows.Controls.PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                //store original scale
                var originalPageHeight = gflowDocumentResultsPrint.PageHeight;
                var originalPageWidth = gflowDocumentResultsPrint.PageWidth;
                double columnGap = gflowDocumentResultsPrint.ColumnGap;
                double columnWidth = gflowDocumentResultsPrint.ColumnWidth;
                Thickness pagePadding = gflowDocumentResultsPrint.PagePadding;
                
                // grab the current printable size
                gflowDocumentResultsPrint.PageHeight = printDialog.PrintableAreaHeight;
                gflowDocumentResultsPrint.PageWidth = printDialog.PrintableAreaWidth;
                // A zero gap and a column as wide as the printable area force one column per page;
                // otherwise the document could lay its text out in several columns.
                gflowDocumentResultsPrint.ColumnGap = 0;
                gflowDocumentResultsPrint.ColumnWidth = printDialog.PrintableAreaWidth;
                // 50 device-independent units (1/96 inch each) of margin on every side, inside the
                // printable area.
                gflowDocumentResultsPrint.PagePadding = new Thickness(50);

                // send it to printing
                IDocumentPaginatorSource idpSource = gflowDocumentResultsPrint;
                printDialog.PrintDocument(idpSource.DocumentPaginator, "MIDS Calculator Results");

                //restore original scale
                gflowDocumentResultsPrint.PageHeight = originalPageHeight;
                gflowDocumentResultsPrint.PageWidth = originalPageWidth;
                gflowDocumentResultsPrint.ColumnGap = columnGap;
                gflowDocumentResultsPrint.ColumnWidth = columnWidth;
                gflowDocumentResultsPrint.PagePadding = pagePadding;
            }
        }

        /// <summary>
        /// Same static method; the button handler adds nothing else.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            PrintSummary();
        }
        #endregion

        /// <summary>
        /// Must run before any handler that uses the static fields. For example, Pos_Num_Error
        /// reads the soil boxes through them, and before this point it would sum empty, unattached
        /// boxes. Only the main image is left visible at the end.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Setting up textbox unique names for access
            ImperNotRouted = txtImperviousNotRouted;
            PervNotRouted = txtPerviousNotRouted;
            PerformanceGoalRequirement = txtPerformanceGoalRequirement;
            PerformanceGoalReductionAchieved = txtPerformanceGoalReductionAchieved;
            txtPerTPRed = PerTPRed;
            txtPerTSSRed = PerTSSRed;

            //Setting up SiteInformation textbox unique names for access            
            pfile_menu = File_Menu;
            PtxtSiteZipcode = txtSiteZipcode;
            PtxtVolumeRetentionRequirement = txtVolumeRetentionRequirement;
            PtxtAnnualRainfall = txtAnnualRainfall;
            PtxtPhosphorusEMC = txtPhosphorusEMC;
            PtxtTSSEMC = txtTSSEMC;
            PConstPermit = ConstPermit;

            PForest_Asoil = Forest_Asoil;
            PForest_Bsoil = Forest_Bsoil;
            PForest_Csoil = Forest_Csoil;
            PForest_Dsoil = Forest_Dsoil;
            PForest_Total = Forest_Total;

            PTurf_Asoil = Turf_Asoil;
            PTurf_Bsoil = Turf_Bsoil;
            PTurf_Csoil = Turf_Csoil;
            PTurf_Dsoil = Turf_Dsoil;
            PTurf_Total = Turf_Total;

            PImperv_Area = Imperv_Area;
            PTotal_Area = Total_Area;

            PChange_PGR = Changed_PGR;
            PChange_TP_EMC = Changed_TP_EMC;
            PChange_TSS_EMC = Changed_TSS_EMC;

            PtxtPName = txtProjectName;
            PtxtUserName = txtUserNameCompanyName;
            PtxtDate = txtDate;
            Ptxtdiscription = txtProjectDescription;

            PTabControl1 = tcMain;
            PTabControl1.Visibility = Visibility.Hidden;
            
            PLeftColumn = LeftColumn;
            PLeftColumn.Visibility = Visibility.Hidden;

            PMainImage = MainImage;
            PMainImage.Visibility = Visibility.Visible;

            //Printing
            gflowDocumentResultsPrint = flowDocumentResultst; //text to print sets _print same as flowDocumentResult text
            
            //placing GUI version on title bar
            MIDSMainWindow.Title = "MIDS Calculator ( " + MIDSCalculatorGUI.GlobalVariables.Version + " )";
        }

        #region Numerical Soil Error Checker
        /// <summary>
        /// Checks one box, then always recomputes every area sum, whether the check passed or not.
        /// Empty text is accepted without a message. Text that fails to parse counts as 0 in the
        /// sums, and a negative number gets the message but is still added. Example: forest A "2",
        /// B "abc", C "", D "1.5" gives a forest total of 3.5.
        /// </summary>
        private void Pos_Num_Error(System.Windows.Controls.TextBox reftextbox)
        {
            string cmptxt = reftextbox.Text;
            float refFloatValue;
            bool IsNum = float.TryParse(cmptxt, out refFloatValue);

            // The empty-string exception lets a user leave a soil box blank without being warned.
            if ((IsNum == false || refFloatValue < 0)  && cmptxt != "")
            {
                // The format string has no placeholder, so the message is the first argument
                // alone.
                string Message = string.Format("This field requires a positive number to be entered", "Type Error");
                MessageBox.Show(Message);
                // Sends focus back and selects the text so the user can retype it at once; this
                // runs while the box is losing focus.
                reftextbox.Focus();
                reftextbox.SelectAll();
            }

            float ForestA, ForestB, ForestC, ForestD;
            float.TryParse(PForest_Asoil.Text.Trim(), out ForestA);
            float.TryParse(PForest_Bsoil.Text.Trim(), out ForestB);
            float.TryParse(PForest_Csoil.Text.Trim(), out ForestC);
            float.TryParse(PForest_Dsoil.Text.Trim(), out ForestD);
            // Totals are shown with float ToString, so sums such as 0.1 + 0.2 may show float
            // rounding digits.
            float ForestTotal = ForestA + ForestB + ForestC + ForestD;
            PForest_Total.Text = ForestTotal.ToString();

            float TurfA, TurfB, TurfC, TurfD;
            float.TryParse(PTurf_Asoil.Text.Trim(), out TurfA);
            float.TryParse(PTurf_Bsoil.Text.Trim(), out TurfB);
            float.TryParse(PTurf_Csoil.Text.Trim(), out TurfC);
            float.TryParse(PTurf_Dsoil.Text.Trim(), out TurfD);
            float TurfTotal = TurfA + TurfB + TurfC + TurfD;
            PTurf_Total.Text = TurfTotal.ToString();

            float Impervious;
            float.TryParse(Imperv_Area.Text.Trim(), out Impervious);
            // Total site area is impervious plus turf plus forest. Example: impervious 1, turf
            // 2.5, forest 3.5 gives 7.
            float TotArea = Impervious + TurfTotal + ForestTotal;
            PTotal_Area.Text = TotArea.ToString();
        }
        
        /// <summary>
        /// Each soil and area handler passes its own box; Pos_Num_Error then refreshes every sum,
        /// not just that group's.
        /// </summary>
        private void Forest_Asoil_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PForest_Asoil);
        }
        
        private void Forest_Bsoil_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PForest_Bsoil);
        }

        private void Forest_Csoil_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PForest_Csoil);
        }

        private void Forest_Dsoil_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PForest_Dsoil);
        }

        private void Turf_Asoil_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PTurf_Asoil);
        }

        private void Turf_Bsoil_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PTurf_Bsoil);
        }

        private void Turf_Csoil_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PTurf_Csoil);
        }

        private void Turf_Dsoil_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PTurf_Dsoil);
        }
        
        private void Imperv_Area_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PImperv_Area);
        }

        /// <summary>
        /// The zip code gets the same non-negative number check, and leaving it also refreshes the
        /// area sums.
        /// </summary>
        private void txtSiteZipcode_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            Pos_Num_Error(PtxtSiteZipcode);
        }

        private void ConstPermit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A choice of Yes or No can't be wrong, so there is nothing to check; it stays in
            // the combo box for the code that reads PConstPermit.
        }

        #endregion

        #region Closing Event - warn
        /// <summary>
        /// Asks on every close attempt. OK releases the spreadsheet objects and lets the window
        /// close; Cancel sets e.Cancel, which keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            MessageBoxButton button = MessageBoxButton.OKCancel;
            MessageBoxImage icon = MessageBoxImage.Exclamation;

            string messageBoxText = "Are you sure you want to exit the program without saving?";
            string caption = "Exit Program?";
            MessageBoxResult result = MessageBox.Show(messageBoxText, caption, button, icon);

            switch (result)
            {
                case MessageBoxResult.OK:
                    closeoutExcel();
                    
                    break;
                    
                case MessageBoxResult.Cancel:
                    e.Cancel = true;
                    break;
            }
        }
        

        /// <summary>
        /// Does nothing unless a workbook path has been set. The order is: sheets released,
        /// workbook closed and released, application told to quit and released. Each step is
        /// skipped when its object is null, and the global variables keep their references
        /// afterwards.
        /// </summary>
        public static void closeoutExcel()
        {
            if (BMPPropertiesApp.GlobalVariables.strExcelMIDSPath != null)
            {
                //next lines need to be there or excel will not close
                GC.Collect();
                GC.WaitForPendingFinalizers();
                if (MIDSCalculatorGUI.GlobalVariables.MIDexcelSheets != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(MIDSCalculatorGUI.GlobalVariables.MIDexcelSheets);
                }
                if (MIDSCalculatorGUI.GlobalVariables.MIDexcelWorkbook != null)
                {
                    // The false first argument closes the workbook without saving changes.
                    MIDSCalculatorGUI.GlobalVariables.MIDexcelWorkbook.Close(false, BMPPropertiesApp.GlobalVariables.strExcelMIDSPath);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(MIDSCalculatorGUI.GlobalVariables.MIDexcelWorkbook);
                }
                if (MIDSCalculatorGUI.GlobalVariables.MIDexcelApp != null)
                {
                    // Quit is called before the release, while the reference is still valid.
                    MIDSCalculatorGUI.GlobalVariables.MIDexcelApp.Quit();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(MIDSCalculatorGUI.GlobalVariables.MIDexcelApp);
                }
            }
        }
        
        #endregion


        #region Mouse Wheel perform zoom in & out
        //Mouse Wheels Zoom in and Zoom Out
        private void Window_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The cursor position in the designer's own coordinates is the fixed point, so the
            // content under the cursor stays put while the scale changes.
            Point point = e.MouseDevice.GetPosition(MyDesigner);
            Matrix matrix = MyDesigner.RenderTransform.Value;
            // Each wheel notch scales by 1.1 or by 1/1.1, so one step in and one out cancel. Three
            // steps in give 1.1³ ≈ 1.331. A Delta of 0 falls into the zoom-out branch.
            if (e.Delta > 0)
                matrix.ScaleAtPrepend(1.1, 1.1, point.X, point.Y);
            else
                matrix.ScaleAtPrepend(1 / 1.1, 1 / 1.1, point.X, point.Y);
            // Matrix is a struct, so the scaled copy only takes effect when it is set back as a
            // new transform.
            MyDesigner.RenderTransform = new MatrixTransform(matrix);
        }
        #endregion


        #region Performance Goal Change Notification

        /// <summary>
        /// Unlike Pos_Num_Error, empty text is rejected here, because parsing "" fails. A valid
        /// entry has trailing zeros after the point removed and written back into the box. The
        /// result is then compared as text with the default, and the label is shown or hidden to
        /// match.
        /// </summary>
        private void PerfGoalChange(System.Windows.Controls.TextBox reftextbox, string defaultval, string defaultunits, System.Windows.Controls.Label reflabel)
        {
            string cmptxt = reftextbox.Text;
            float refFloatValue;
            bool IsNum = float.TryParse(cmptxt, out refFloatValue);

            if (IsNum == false || refFloatValue < 0)
            {
                string Message = string.Format("This field requires a positive number to be entered", "Type Error");
                MessageBox.Show(Message);
                reftextbox.Focus();
                reftextbox.SelectAll();
            }
            else
            {
                if (reftextbox.Text.Contains("."))
                {
                    string NewEnteredValue;
                    // TryParse succeeded, so the text holds at most one point and words has two
                    // entries. Example: "0.300" splits into "0" and "300", and becomes "0" + "." +
                    // "3" = "0.3".
                    string[] words = reftextbox.Text.Split('.');
                    words[1] = words[1].TrimEnd('0');
                    NewEnteredValue = words[0] + "." + words[1];
                    reftextbox.Text = NewEnteredValue;
                }
                // A plain string comparison: after stripping, "54.50" equals TSS_EMC and hides the
                // notice, while "55" shows it.
                if (reftextbox.Text != defaultval)
                {
                    reflabel.Visibility = Visibility.Visible;
                    reflabel.Content = "This value has been changed from the recommended value of " + defaultval + " " + defaultunits;
                }
                else
                {
                    // Hidden labels get a blank content, so no old notice remains if the label is
                    // shown again.
                    reflabel.Visibility = Visibility.Hidden;
                    reflabel.Content = " ";
                }
            }
        }


        /// <summary>
        /// Each goal handler pairs its box with its own default, units and notice label.
        /// </summary>
        private void txtVolumeRetentionRequirement_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            PerfGoalChange(txtVolumeRetentionRequirement, Performance_Goal, "inches", Changed_PGR);
        }


        private void txtPhosphorusEMC_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            PerfGoalChange(txtPhosphorusEMC, TP_EMC, "mg/l", Changed_TP_EMC);
        }

        private void txtTSSEMC_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            PerfGoalChange(txtTSSEMC, TSS_EMC, "mg/l", Changed_TSS_EMC);
        }
        #endregion

        #region Results
        /// <summary>
        /// Acts only on the tab control's own changes, not on those that bubble up from the combo
        /// box and grids inside the tabs. The schematic is taken as its tab is left, while it still
        /// has a size; the Results text is written anew each time its tab is selected.
        /// </summary>
        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != tcMain)
            {
                return;
            }

            // RemovedItems holds the tab being left. At 96 dpi the bitmap's pixel size equals the
            // designer's bounds in device-independent units.
            if (e.RemovedItems.Contains(tabSchematic))
            {
                BMPSchematic.Source = CaptureScreen(MyDesigner, 96, 96);
            }

            // Checked after the capture, so one selection change can both store the schematic and
            // rebuild the results. Each box gets its own new document, since a FlowDocument can be
            // hosted by only one RichTextBox at a time.
            if (tabResults.IsSelected)
            {
                ProjDescRichTxt.Document = ResultsText(
                    "Project name: " + PtxtPName.Text,
                    "User name / company name: " + PtxtUserName.Text,
                    "Date: " + PtxtDate.Text,
                    "Project description: " + Ptxtdiscription.Text);
                // Units are added to the text as it stands, so an empty box gives "Impervious area
                // not routed:  acres".
                SummaryInfoTxt.Document = ResultsText(
                    "Impervious area not routed: " + ImperNotRouted.Text + " acres",
                    "Pervious area not routed: " + PervNotRouted.Text + " acres",
                    "Performance goal requirement: " + PerformanceGoalRequirement.Text + " ft3",
                    "Performance goal reduction achieved (volume reduction): " + PerformanceGoalReductionAchieved.Text + " ft3",
                    "Percent TP reduction achieved: " + txtPerTPRed.Text + " %",
                    "Percent TSS reduction achieved: " + txtPerTSSRed.Text + " %");
            }
        }

        /// <summary>
        /// A new document with one paragraph per line.
        /// </summary>
        private static FlowDocument ResultsText(params string[] lines)
        {
            // Lines keep their order; calling with no lines gives an empty document.
            FlowDocument document = new FlowDocument();
            foreach (string line in lines)
            {
                document.Blocks.Add(new Paragraph(new Run(line)));
            }
            return document;
        }
        #endregion

        #region Printing
        /// <summary>
        /// Returns null for a null target, which clears an image it is assigned to. The size comes
        /// from the bounds of the target and all its descendants, scaled by dpi/96 and cut to whole
        /// pixels. Example: 800.6 × 600 at 96 dpi gives 800 × 600 pixels, and at 192 dpi gives 1601
        /// × 1200.
        /// </summary>
        private static BitmapSource CaptureScreen(Visual target, double dpiX, double dpiY)
        {
            if (target == null)
            {
                return null;
            }

            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);

            // Pbgra32 has an alpha channel, so areas the target does not paint stay transparent.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)(bounds.Width * dpiX / 96.0), (int)(bounds.Height * dpiY / 96.0), dpiX, dpiY, PixelFormats.Pbgra32);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                // Painting the target through a VisualBrush into a rectangle at the origin draws
                // its content from the bitmap's top-left corner, wherever the target sits in the
                // window.
                VisualBrush vb = new VisualBrush(target);
                dc.DrawRectangle(vb, null, new Rect(new Point(), bounds.Size));
            }

            // The bitmap renders the drawing visual holding the brush, not the target itself; it
            // is returned as a BitmapSource for use as an image source.
            rtb.Render(dv);
            return rtb;

        }
        #endregion
    }
}
