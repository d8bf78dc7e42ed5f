/*
 * Dialog that lists the engine's saved playlists in a combo box and lets the user queue, delete or
 * edit one. Read appends every song of the chosen list to the engine's play list, and Delete
 * removes the list and saves. Double-clicking a song in listView1 removes it from the bound
 * collection and saves. Escape closes the window.
 */
using System.Collections.ObjectModel;
using KTVConsole2.Core;
using System.Windows;
using System.Windows.Controls;

namespace KTVConsole2.UI
{
    /// <summary>
    /// Interaction logic for ReadPlayList.xaml
    /// </summary>
    public partial class ReadPlayList : Window
    {
        /// <summary>
        /// Takes MainWindow's engine, so every change here acts on the same lists the main window
        /// uses.
        /// </summary>
        KtvEngine engine = MainWindow.Engine;

        #region Constructor
        public ReadPlayList()
        {
            InitializeComponent();
            comboBox1.ItemsSource = engine.MyPlayList;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Selects the last list on load; with no lists this sets -1, meaning no selection.
            comboBox1.SelectedIndex = comboBox1.Items.Count - 1;
        }
        #endregion //constructor

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    e.Handled = true;
                    Close();
                    return;
            }
        }

        #region UI events
        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, Read just closes the dialog.
            if (comboBox1.SelectedIndex == -1)
            {
                this.Close();
                return;
            }
            ObservableCollection<Song> songs = engine.MyPlayList[comboBox1.SelectedIndex].Songs;
            foreach (Song song in songs) engine.AddSongToPlayList(song);
            Close();
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (comboBox1.SelectedIndex == -1) return;
            engine.MyPlayList.RemoveAt(comboBox1.SelectedIndex);
            engine.SaveToXML();
            // After removal, selection moves to the first remaining list, if any.
            if (comboBox1.HasItems) comboBox1.SelectedIndex = 0;
        }
        #endregion //UI events

        private void listView1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (listView1.SelectedItem == null) return;
            // Removes the chosen song in place from whatever collection listView1 is bound to,
            // then saves.
            ObservableCollection<Song> songs = (ObservableCollection<Song>)listView1.ItemsSource;
            songs.RemoveAt(listView1.SelectedIndex);
            engine.SaveToXML();
        }

    }
}
