// Test double of System.Windows.MessageBox: only the Show forms that the program's logic calls,
// recording each text instead of showing a window.
using System.Collections.Generic;

namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK
    }

    public static class MessageBox
    {
        public static List<string> Shown = new List<string>();

        public static void Show(string messageBoxText)
        {
            Shown.Add(messageBoxText);
        }

        public static void Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Shown.Add(messageBoxText);
        }
    }
}
