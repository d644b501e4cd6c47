using System.Windows;

namespace DiagramDesigner
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Shows the main window, then the project chooser over it. The chooser's Close ends the
        /// program; once a project is chosen the tabs and the summary column replace the main image.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Window1 mainWindow = new Window1();
            MainWindow = mainWindow;
            mainWindow.Show();

            WindowOpenExcelFile openExcelFile = new WindowOpenExcelFile();
            openExcelFile.Owner = mainWindow;
            openExcelFile.ShowDialog();

            if (BMPPropertiesApp.GlobalVariables.strExcelMIDSPath != null)
            {
                Window1.PTabControl1.Visibility = Visibility.Visible;
                Window1.PLeftColumn.Visibility = Visibility.Visible;
                Window1.PMainImage.Visibility = Visibility.Hidden;
            }
        }
    }
}
