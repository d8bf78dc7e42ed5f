/*
 * Buttons in a list of played songs, each carrying its SongPlayed record in Tag. Delete passes the
 * record to MainWindow.Sm. Play queues the record's Song on the engine's play list.
 */
using System.Windows;
using System.Windows.Controls;
using KTVConsole2.Core;

namespace KTVConsole2.UI
{
    /// <summary>
    /// UserControlSongPlayedDisplayBySong.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlSongPlayedDisplayBySong : UserControl
    {
        public UserControlSongPlayedDisplayBySong()
        {
            InitializeComponent();
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            SongPlayed songPlayed = button.Tag as SongPlayed;
            MainWindow.Sm.DeleteSong(songPlayed);
        }

        private void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // After one press the button stays disabled, so this button cannot queue the same song
            // twice.
            button.IsEnabled = false;
            SongPlayed songPlayed = button.Tag as SongPlayed;
            MainWindow.Engine.AddSongToPlayList(songPlayed.Song);
            // Selects the row of the song just queued.
            listView1.SelectedItem = songPlayed;
        }
    }
}
