/*
 * Lists the favourite stars from MainWindow.Sm and, when one is selected, fills the nested song
 * list with that star's songs. Each star row has two buttons acting on all of that star's songs:
 * one queues them in the engine's playlist and the other deletes them. Each button's Tag holds a
 * SongPlayed, which is passed to GetSongsOfFavoriteStar to find the star's songs.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using KTVConsole2.Core;
using KTVConsole2.Util;

namespace KTVConsole2.UI
{
    /// <summary>
    /// UserControlSongPlayedDisplayByStar.xaml 的交互逻辑
    /// </summary>
    /// 
    public partial class UserControlSongPlayedDisplayByStar : UserControl
    {
        public UserControlSongPlayedDisplayByStar()
        {
            InitializeComponent();
        }

        private void PlayAll_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (sender as Button);
            // The button stays disabled afterwards, since nothing here enables it again, so each
            // row can queue its star's songs only once.
            btn.IsEnabled = false;
            var item = btn.Tag as SongPlayed;
            ObservableCollection<SongPlayed> list = MainWindow.Sm.GetSongsOfFavoriteStar(item);

            foreach (var song in list)
            {
                MainWindow.Engine.AddSongToPlayList(song.Song);
            }
        }

        private void DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (sender as Button);
            // As with PlayAll, the button is left disabled after one use.
            btn.IsEnabled = false;
            var item = btn.Tag as SongPlayed;
            ObservableCollection<SongPlayed> list = MainWindow.Sm.GetSongsOfFavoriteStar(item);

            foreach (var song in list)
            {
                MainWindow.Sm.DeleteSong(song);
            }
        }

        private void lvStarList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the lookup when the list is empty or has no current item, for example after
            // the selection is cleared.
            if (lvStarList.Items.IsCurrentAfterLast
                || lvStarList.Items.IsEmpty
                || lvStarList.Items.IsCurrentBeforeFirst)
            {
                return;
            }
            var item = lvStarList.SelectedItem as SongPlayed;
            userControlSongPlayedDisplayBySong1.listView1.ItemsSource  
                = MainWindow.Sm.GetSongsOfFavoriteStar(item);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The star list is loaded once, when the control is loaded.
            lvStarList.ItemsSource = MainWindow.Sm.GetFavoriteStars();
        }
    }
    //end of class UserControlSongPlayedDisplayByStar
}
