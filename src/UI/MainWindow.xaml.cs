/*
 * Main console window of a song-request (KTV) player, wired to the shared KtvEngine play and
 * search lists and the SongPlayedManager history. Search-box edits rerun Engine.SearchSong and
 * refill the result list; double-click or Enter queues results, and playlist keys reorder or
 * delete queued songs. Play starts the head of Engine.PlayList and stamps playStartTickCount;
 * PlayNext drops the head first, and the PLAY and PLAYNEXT commands log the head to the history
 * before playing. A 5-second timer keeps calling SetForegroundWindow on this window unless the
 * "can change to other window" box is checked. Dialogs, commands and the exit prompt switch that
 * timer off while they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;

using KTVConsole2.Util;
using KTVConsole2.Core;
using System.ComponentModel;
using System.Timers;
using System.Threading;
using WindowsInput;
using WindowsInput.Native;

namespace KTVConsole2.UI
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set to the constructed window so other code can reach it statically; the last
        /// constructed window wins.
        /// </summary>
        public static MainWindow Instance;
        public static KtvEngine Engine;
        public static SongPlayedManager Sm;
        /// <summary>
        /// Mirrors cbCanChangeToOtherWindow.IsChecked and is read from the timer thread; null is
        /// treated as false, so the timer keeps refocusing.
        /// </summary>
        public static bool? CanChangeToOthers;
        /// <summary>
        /// Created disabled in the constructor and first enabled in Window_Loaded; every enable or
        /// disable elsewhere goes through this one shared instance.
        /// </summary>
        public static System.Timers.Timer timer;
        public Process currentProcess;
        /// <summary>
        /// Environment.TickCount in milliseconds, taken right after each Play; the PLAYNEXT command
        /// compares against it to decide whether the current song counts as played.
        /// </summary>
        private int playStartTickCount;

        /// <summary>
        /// Read only for IsDebugEnabled in Play, which switches how the title's duration is
        /// obtained.
        /// </summary>
        NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Gets both singletons before InitializeComponent so that handlers fired during XAML
        /// loading find Engine set.
        /// </summary>
        public MainWindow()
        {
            currentProcess = Process.GetCurrentProcess();
            Instance = this;
            Engine = KtvEngine.GetInstance();
            Sm = SongPlayedManager.GetInstance();

            InitializeComponent();

            // bind to global.
            lvPlayList.ItemsSource = Engine.PlayList;
            lvSearch.ItemsSource = Engine.SearchList;

            // Starts the search results sorted by StarPinYin descending;
            // GridViewColumnHeader_Click flips direction from whatever description is first here.
            SortDescriptionCollection sdc = lvSearch.Items.SortDescriptions;
            SortDescription sd = new SortDescription("StarPinYin", ListSortDirection.Descending);
            sdc.Add(sd);
            // related event.
            Engine.PlayedRaised += new EventHandler<PlayedRaisedEventArgs>(Engine_PlayedRaised);
            CanChangeToOthers = cbCanChangeToOtherWindow.IsChecked;

            // Fires every 5000 ms with AutoReset; Elapsed runs on a thread-pool thread, not the UI
            // thread.
            timer = new System.Timers.Timer(5000);
            timer.Enabled = false;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.AutoReset = true;

        }

        /// <summary>
        /// Turns itself off as soon as it sees CanChangeToOthers true, so checking the box stops
        /// refocusing even if the Click handler did not.
        /// </summary>
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (CanChangeToOthers??false)
            {
                timer.Enabled=false;
                return;
            }

            WINAPI.SetForegroundWindow(currentProcess.MainWindowHandle);
        }

        /// <summary>
        /// With fewer than two queued songs it returns quietly instead of letting PlayNext show its
        /// "order more songs" prompt.
        /// </summary>
        void Engine_PlayedRaised(object sender, PlayedRaisedEventArgs e)
        {
            if (Engine.PlayList.Count < 2)
            {
                return;
            }
            PlayNext();
        }

        private void btnReadList_Click(object sender, RoutedEventArgs e)
        {
            ReadPlayList form = new ReadPlayList();
            OpenSubForm(form);

        }


        /// <summary>
        /// ShowDialog blocks until the dialog closes, and the timer is off for that whole time, so
        /// no foreground call runs while the dialog is open. It is re-enabled afterwards only when
        /// the checkbox is not checked.
        /// </summary>
        private void OpenSubForm(Window form)
        {
            timer.Enabled = false;

            form.ShowDialog();
            if (!cbCanChangeToOtherWindow.IsChecked??false)
            {
                timer.Enabled = true;
                
            }
          
        }
        private void btnSaveList_Click(object sender, RoutedEventArgs e)
        {
            SavePlayList form = new SavePlayList();

            OpenSubForm(form);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtSearch.Focus();
            timer.Enabled=true;
            
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Engine.Close();



        }

        /// <summary>
        /// Same effect as PlayNext but with its own message, and it never writes the skipped song
        /// to the played history.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (Engine.PlayList.Count < 2)
            {
                Util.Util.TellUser("多点儿点歌。歌太少，没有下首歌了！");
                return;

            }
            Engine.PlayList.RemoveAt(0);
            Play();
        }




        /// <summary>
        /// Also called directly with null arguments from the checkbox handlers; the lvSearch null
        /// check covers calls that arrive before the list exists.
        /// </summary>
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (lvSearch == null)
            {
                return;
            }
            Engine.SearchSong(txtSearch.Text, cbPlayer.IsChecked, cbSong.IsChecked);
            // Reassigned after every search so the list shows the SearchList the engine has just
            // built.
            lvSearch.ItemsSource = Engine.SearchList;
            lblTotalCount.Content = "搜索结果: " + Engine.SearchList.Count;
            if (lvSearch.HasItems)
            {
                // Preselecting the first hit gives Enter and the Up/Down keys in
                // txtSearch_PreviewKeyDown a selection to act on; they do nothing while
                // SelectedIndex is -1.
                lvSearch.SelectedIndex = 0;

            }
        }


        /// <summary>
        /// Both checkboxes must exist before a search can read their IsChecked values.
        /// </summary>
        private void cbPlayer_Checked(object sender, RoutedEventArgs e)
        {
            if (cbPlayer != null && cbSong != null)
            {
                txtSearch_TextChanged(null, null);
            }

        }

        private void cbSong_Checked(object sender, RoutedEventArgs e)
        {

            cbPlayer_Checked(null, null);
        }

        private void btnConfig_Click(object sender, RoutedEventArgs e)
        {

            Config form = new Config();
            OpenSubForm(form);

            // Runs after the Config dialog has closed, so the results are rebuilt with whatever
            // the dialog changed.
            Engine.SearchSong(txtSearch.Text, cbPlayer.IsChecked, cbSong.IsChecked);
            lvSearch.ItemsSource = Engine.SearchList;
        }

        /// <summary>
        /// Row 0 replays the current song and row 1 becomes current through PlayNext. Any other row
        /// is moved to index 1 to play next; e.g. selecting index 4 of [A,B,C,D,E] gives
        /// [A,E,B,C,D].
        /// </summary>
        private void lvPlayList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lvPlayList.SelectedItem == null)
            {
                return;
            }

            int index = lvPlayList.SelectedIndex;


            if (index == -1)
            {
                return;
            }
            if (index == 0)
            {
                Play();
                return;
            }

            if (index == 1)
            {
                PlayNext();
                return;
            }

            int newIndex = 1;
            Song song = lvPlayList.SelectedItem as Song;
            Engine.PlayList.RemoveAt(index);
            Engine.PlayList.Insert(newIndex, song);
            lvPlayList.SelectedIndex = newIndex;
            lvPlayList.ScrollIntoView(lvPlayList.SelectedItem);
        }

        private void lvPlayList_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    e.Handled = true;
                    // Walks SelectedItems from the end because each Remove from PlayList also
                    // drops the song from the live selection collection.
                    for (int index = lvPlayList.SelectedItems.Count - 1; index >= 0; index--)
                    {
                        Song song = lvPlayList.SelectedItems[index] as Song;
                        Engine.PlayList.Remove(song);
                    }

                    break;
            }

        }

        private void lvSearch_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lvSearch.SelectedItem == null)
            {
                return;
            }

            Song song = lvSearch.SelectedItem as Song;

            Engine.AddSongToPlayList(song);
        }

        private void lvPlayList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        private void btnIncreaseVolumn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The command parameter is matched without regard to case. The timer is paused while the
        /// command runs and resumed afterwards only if the checkbox is clear.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string key = e.Parameter as string;

            if (key == null)
            {
                return;
            }
            key = key.ToUpper();
            timer.Enabled = false;

            switch (key)
            {
                case "PLAY":
                    // PLAY records the head in the history and saves the XML every time, with no
                    // minimum play time.
                    if (Engine.PlayList.Count > 0)
                    {
                        Sm.AddSong(Engine.PlayList[0]);
                        Sm.SaveToXml();
                    }
                    Play();
                    break;
                case "PLAYNEXT":
                    int tickCountNew = Environment.TickCount;

                    // The current head is recorded as played only if more than 30 s have passed
                    // since Play last set playStartTickCount. Int subtraction of TickCount values
                    // still gives the right gap when TickCount wraps.
                    if (tickCountNew - playStartTickCount > 30000 && Engine.PlayList.Count > 0)
                    {
                        Sm.AddSong(Engine.PlayList[0]);
                        Sm.SaveToXml();
                    }

                    PlayNext();
                    break;
                case "FULLSCREEN":
                    // Waits 2 s on the calling thread before toggling, the same as TOGGLETRACK
                    // below.
                    Thread.Sleep(2000);
                    FullScreen();
                    break;
                case "TOGGLETRACK":
                    Thread.Sleep(2000);
                    ToggleTrack();
                    break;
                case "INPUTSEARCH":
                    txtSearch.Focus();
                    break;

                case "SELECTALL":
                    SelectAll();
                    break;
            }
            if (!cbCanChangeToOtherWindow.IsChecked ?? false)
            {
                timer.Enabled = true;

            }

        }

        /// <summary>
        /// Queues search results in their displayed (sorted) order and stops after 200. count is
        /// checked before it is incremented, so items 0 to 199 are added and the return fires when
        /// count reaches 200.
        /// </summary>
        void SelectAll()
        {
            if (!lvSearch.HasItems)
            {
                return;
            }

            int count=0;
            foreach (Song song in lvSearch.Items)
            {
                if (count++ >= 200)
                {
                    return;
                }
                Engine.AddSongToPlayList(song);
            
            }
        }

        void ToggleTrack()
        {
            Engine.ToggleTrack();
        }

        void FullScreen()
        {

            Engine.ToggleFullScreen();
        }

        /// <summary>
        /// Needs a second song to move to; removing index 0 makes that song the head, which Play
        /// then starts.
        /// </summary>
        void PlayNext()
        {
            if (Engine.PlayList.Count < 2)
            {
                Util.Util.TellUser("多点点儿歌！");
                return;

            }
            Engine.PlayList.RemoveAt(0);            
            Play();
        }
        /// <summary>
        /// Plays Engine.PlayList[0] and builds the window title from it; a list that is empty shows
        /// a prompt and changes nothing.
        /// </summary>
        void Play()
        {
            if (Engine.PlayList.Count == 0)
            {
                Util.Util.TellUser("请先点播歌曲！");
                return;
            }
            long adjust;
            // In debug logging mode the duration is fixed at 30000 ms and Engine.Play's return
            // value is ignored.
            if (logger.IsDebugEnabled)
            {
                adjust = 30000;
                Engine.Play();
            }
            else
            {
                adjust = Engine.Play();

            }


            playStartTickCount = Environment.TickCount;

            // adjust is in milliseconds and TimeSpan counts 100 ns ticks, hence ×10000; e.g.
            // 245000 ms gives 4 minutes 5 seconds in the title.
            TimeSpan sp = new TimeSpan(adjust * 10000);


            Song song = Engine.PlayList[0];
            Title = string.Format("点歌台 - {0}分{1}秒 - {2} - {3} - {4} - {5}音轨", sp.Minutes, sp.Seconds, song.Star, song.SongName,song.Path,song.AudioCount);


        }
        /// <summary>
        /// Escape asks for confirmation with the timer off, so the window is not pulled forward
        /// during the prompt. It closes only on OK.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    timer.Enabled = false;

                    MessageBoxResult ret;
                    ret = Util.Util.TellUser("退出，没按错吧？");
                    if (!cbCanChangeToOtherWindow.IsChecked ?? false)
                    {
                        timer.Enabled = true;

                    }
                    if (ret == MessageBoxResult.OK)
                    {
                        Close();
                    }
                    break;

            }
        }

        /// <summary>
        /// Sorts on the clicked column's binding path; SongName and Star switch to their PinYin
        /// properties so that Chinese text sorts by pinyin.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader)
            { //点击的是列标题   
                GridViewColumn gvc = (e.OriginalSource as GridViewColumnHeader).Column;
                if (gvc == null)
                {
                    return;
                }

                Binding bind = gvc.DisplayMemberBinding as Binding;
                string loc = bind.Path.Path;
                if (loc == "SongName")
                {
                    loc = "SongNamePinYin";
                }
                if (loc == "Star")
                {
                    loc = "StarPinYin";
                }


                //得到ListView的SortDescriptionCollection对象，该对象管理所有的排序方式，以及默认排序方式等  
                SortDescriptionCollection sdc = lvSearch.Items.SortDescriptions;
                ListSortDirection lsd = ListSortDirection.Ascending;

                if (sdc.Count > 0)
                {
                    // Ascending is 0 and Descending is 1, so (value + 1) % 2 flips the direction
                    // of the current first sort. The flip comes from that sort even when the new
                    // column differs; the startup StarPinYin descending makes the first header
                    // click ascending.
                    lsd = (ListSortDirection)(((int)sdc[0].Direction + 1) % 2);
                    sdc.Clear();
                }
                //为lsv.Items添加不同的排序方式，排序方式通过sdc参数指定  
                sdc.Add(new SortDescription(loc, lsd));
            }
        }

        /// <summary>
        /// Enter queues the selected result; with nothing selected it does nothing.
        /// </summary>
        private void lvSearch_KeyDown(object sender, KeyEventArgs e)
        {

            switch (e.Key)
            {
                case Key.Return:
                    Song song = lvSearch.SelectedItem as Song;
                    if (song == null)
                    {
                        return;
                    }
                    Engine.AddSongToPlayList(song);
                    break;
                default:
                    break;

            }
        }




        /// <summary>
        /// Enter repeats the double-click rules. E and D move the selected song one row up or down,
        /// with boundary checks at the top and bottom. Handled stops the letter from being typed
        /// anywhere else.
        /// </summary>
        private void lvPlayList_KeyDown_1(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    if (lvPlayList.SelectedItem == null)
                    {
                        return;
                    }

                    int index = lvPlayList.SelectedIndex;


                    if (index == -1)
                    {
                        return;
                    }
                    if (index == 0)
                    {
                        Play();
                        return;
                    }

                    if (index == 1)
                    {
                        PlayNext();
                        return;
                    }

                    int newIndex = 1;
                    Song song = lvPlayList.SelectedItem as Song;
                    Engine.PlayList.RemoveAt(index);
                    Engine.PlayList.Insert(newIndex, song);
                    lvPlayList.SelectedIndex = newIndex;
                    lvPlayList.ScrollIntoView(lvPlayList.SelectedItem);

                    break;
                case Key.E:
                    int index1 = lvPlayList.SelectedIndex;

                    if (index1 == -1)
                    {
                        return;
                    }
                    if (index1 == 0)
                    {
                        return;
                    }

                    int newIndex1 = index1 - 1;
                    Song song1 = lvPlayList.SelectedItem as Song;
                    Engine.PlayList.RemoveAt(index1);
                    Engine.PlayList.Insert(newIndex1, song1);
                    lvPlayList.SelectedIndex = newIndex1;
                    lvPlayList.ScrollIntoView(lvPlayList.SelectedItem);

                    e.Handled = true;
                    break;
                case Key.D:
                    int index2 = lvPlayList.SelectedIndex;

                    if (index2 == -1)
                    {
                        return;
                    }
                    // The last row cannot move down; inserting at index2 + 1 after the removal
                    // puts the song just after its old next neighbour.
                    if (index2 == Engine.PlayList.Count - 1)
                    {
                        return;
                    }

                    int newIndex2 = index2 + 1;
                    Song song2 = lvPlayList.SelectedItem as Song;
                    Engine.PlayList.RemoveAt(index2);
                    Engine.PlayList.Insert(newIndex2, song2);
                    lvPlayList.SelectedIndex = newIndex2;
                    lvPlayList.ScrollIntoView(lvPlayList.SelectedItem);

                    e.Handled = true;
                    break;

                case Key.Delete:

                    IList list = lvPlayList.SelectedItems;
                    // The selection is copied first because removing from PlayList changes
                    // SelectedItems while the loop runs.
                    ArrayList al = new ArrayList(list);
                    foreach (Song song3 in al)
                    {
                        Engine.PlayList.Remove(song3);
                    }

                    break;
            }

        }

        /// <summary>
        /// Preview lets Up, Down and Enter drive the result list while focus stays in the search
        /// box. Setting Handled also keeps the caret from moving, but the boundary returns leave
        /// the key unhandled.
        /// </summary>
        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // The first Escape clears the text, which fires TextChanged and reruns the
                    // search. A second Escape on the empty box moves focus to btnPlay.
                    if (txtSearch.Text == "")
                    {

                        btnPlay.Focus();
                    }
                    else
                    {

                        txtSearch.Text = "";

                    }
                    e.Handled = true;

                    break;
                case Key.Return:
                    if (lvSearch.HasItems)
                    {
                        Song song = lvSearch.SelectedItem as Song;
                        Engine.AddSongToPlayList(song);
                    }
                    e.Handled = true;

                    break;
                case Key.Down:
                    int index = lvSearch.SelectedIndex;
                    if (index == -1)
                    {
                        return;
                    }

                    if (index == lvSearch.Items.Count - 1)
                    {
                        return;
                    }

                    index++;
                    lvSearch.SelectedIndex = index;
                    lvSearch.ScrollIntoView(lvSearch.SelectedItem);
                    e.Handled = true;

                    break;
                case Key.Up:
                    int index1 = lvSearch.SelectedIndex;
                    if (index1 == -1)
                    {
                        return;
                    }

                    if (index1 == 0)
                    {
                        return;
                    }

                    index1--;
                    lvSearch.SelectedIndex = index1;
                    lvSearch.ScrollIntoView(lvSearch.SelectedItem);
                    e.Handled = true;

                    break;
                default:
                    break;

            }

        }

        /// <summary>
        /// Each time the window is activated, including after the timer brings it forward, the
        /// search box gets the keyboard focus.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            txtSearch.Focus();
        }



        /// <summary>
        /// Keeps the static flag and the timer in step with the checkbox: checked stops the refocus
        /// timer, unchecked restarts it.
        /// </summary>
        private void cbCanChangeToOtherWindow_Click(object sender, RoutedEventArgs e)
        {
            CanChangeToOthers = cbCanChangeToOtherWindow.IsChecked;

            if (CanChangeToOthers??false)
            {
                timer.Enabled = false;
            }
            else
            {
                
                timer.Enabled = true;
                
            }
        }

        private void BtnSongPlayed_Click(object sender, RoutedEventArgs e)
        {
            WindowSongPlayed form  = new WindowSongPlayed();
            OpenSubForm(form);
        }

        private void BtnVolumnUp_Click(object sender, RoutedEventArgs e)
        {
            // Sends a simulated VOLUME_UP key press through WindowsInput, which changes the system
            // volume, not the player's own.
            WindowsInput.KeyboardSimulator InputSim = new WindowsInput.KeyboardSimulator();
            InputSim.KeyPress(WindowsInput.Native.VirtualKeyCode.VOLUME_UP);// volume up


        }
        private void BtnVolumnDown_Click(object sender, RoutedEventArgs e)
        {


            WindowsInput.KeyboardSimulator InputSim = new WindowsInput.KeyboardSimulator();
            InputSim.KeyPress(WindowsInput.Native.VirtualKeyCode.VOLUME_DOWN);// volume down
        }

     
        private void BtnMute_Click_1(object sender, RoutedEventArgs e)
        {

            WindowsInput.KeyboardSimulator InputSim = new WindowsInput.KeyboardSimulator();
            InputSim.KeyPress(WindowsInput.Native.VirtualKeyCode.VOLUME_MUTE);// mute

        }

    }


}
