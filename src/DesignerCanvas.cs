using System.Windows.Controls;

namespace DiagramDesigner
{
    /// <summary>
    /// The schematic's drawing surface (MyDesigner in Window1.xaml).
    /// </summary>
    public class DesignerCanvas : Canvas
    {
    }
}
