/*
 * Shows the play history held by MainWindow.Sm in the embedded list view of
 * userControlSongPlayedDisplayBySong1. Escape closes the window, and Window_Closing writes that
 * history back to XML.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace KTVConsole2.UI
{
    /// <summary>
    /// WindowSongPlayed.xaml 的交互逻辑
    /// </summary>
    public partial class WindowSongPlayed : Window
    {
        public WindowSongPlayed()
        {
            InitializeComponent();
            userControlSongPlayedDisplayBySong1.listView1.ItemsSource = MainWindow.Sm.GetAll();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    Close();
                    break;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Keeps the deletes made here.
            MainWindow.Sm.SaveToXml();
        }
    }
}
