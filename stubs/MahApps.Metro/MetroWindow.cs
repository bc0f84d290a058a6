// Stand-in for the MahApps.Metro window library, which no package registry here serves. It holds
// only MetroWindow, the base class of MainWindow, as a plain WPF Window: the library's theme and
// window chrome are not rebuilt.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
