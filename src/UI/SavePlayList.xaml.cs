/*
 * Saves the engine's current play list as a named favorite list. The name box is prefilled with
 * today's short date, and Return in it acts as OK. OK copies the songs into a new FavoriteSongs
 * entry, appends it to MyPlayList, writes everything with SaveToXML and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using KTVConsole2.Core;
using System.Collections.ObjectModel;

namespace KTVConsole2.UI
{
    /// <summary>
    /// Interaction logic for SavePlayList.xaml
    /// </summary>
    public partial class SavePlayList : Window
    {
        public SavePlayList()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtPlayListName.Focus();
            txtPlayListName.Text = DateTime.Now.ToShortDateString();
        }

        private void txtPlayListName_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Raising Click sends Return through the same empty-name check and save as
                    // clicking OK.
                    btnOk.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
            }
        }



        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string playListName = txtPlayListName.Text.Trim();
            // A name that is blank or only whitespace keeps the dialog open with focus back in the
            // box.
            if (playListName.Length == 0)
            {
                txtPlayListName.Focus();
                return;
            }

            KtvEngine engine = MainWindow.Engine;
            FavoriteSongs fs = new FavoriteSongs();
            fs.Title = playListName;
            // A separate collection holding the same Song objects, so later adds or removals on
            // PlayList leave the saved list unchanged.
            fs.Songs = new ObservableCollection<Song>(engine.PlayList);
            engine.MyPlayList.Add(fs);
            engine.SaveToXML();

            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
