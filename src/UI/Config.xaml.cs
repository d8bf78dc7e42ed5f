/*
 * A window where the user picks a folder of karaoke files and either scans its songs into the
 * engine or renames them with RenameSongsByKsc and then rescans. Both actions read the folder and
 * the subdirectory choice through GetKtvLibDir and stop if that returns null. A scan first sets
 * the progress bar's Maximum to the engine's song count for the folder. It then hands the bar's
 * SetValue to the engine to report progress. ProgressBar1_ValueChanged turns each value into a
 * percentage and announces completion when the value reaches Maximum. Escape or the close button
 * closes the window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using CommonDialogWrappers;
using KTVConsole2.Core;
using NLog;
using KTVConsole2.Util;

namespace KTVConsole2.UI
{
    public partial class Config : Window
    {

        public Config()
        {
            InitializeComponent();
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape is handled; every other key falls through unhandled.
            switch (e.Key)
            {
                case Key.Escape:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// The folder in the box and the 包含子目录 option, or null after telling the user that the
        /// folder doesn't exist.
        /// </summary>
        private DirectoryInfo GetKtvLibDir(out SearchOption option)
        {
            // An unchecked box and an indeterminate (null) one both mean the top folder only.
            option = (cbIncludeSubDirs.IsChecked ?? false) 
                ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            String ktvLibPath = txtKtvLibPath.Text;
            // A path that doesn't exist is reported here, so callers only need to check for null
            // and return.
            if (!Directory.Exists(ktvLibPath))
            {
                KTVConsole2.Util.Util.TellUser("目录不存在！");
                return null;
            }
            return new DirectoryInfo(ktvLibPath);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnRescan_Click(object sender, RoutedEventArgs e)
        {
            SearchOption option;
            DirectoryInfo dir = GetKtvLibDir(out option);
            if (dir == null)
            {
                return;
            }
            
            ProgressBar1.Minimum = 0;
            // Reset before the new total, so that a smaller total can't clamp the old value and
            // raise ProgressBar1_ValueChanged: with a total of 0 that divides 0 by 0.
            ProgressBar1.Value = 0;
            ProgressBar1.Maximum = MainWindow.Engine.GetTotalSongsInDir(dir, option);

            // The bar's own SetValue becomes the engine's progress callback during ScanSongs.
            UpdateProgressBarDelegate updatePbDelegate = new UpdateProgressBarDelegate(ProgressBar1.SetValue);
            MainWindow.Engine.ScanSongs(dir, option, updatePbDelegate);
            // With no songs the value never changes, so ProgressBar1_ValueChanged can't report it.
            if (ProgressBar1.Maximum == 0)
            {
                KTVConsole2.Util.Util.TellUser("扫描完成！");
            }
        }

        private void btnRenameFileByKsc_Click(object sender, RoutedEventArgs e)
        {
            SearchOption option;
            DirectoryInfo dir = GetKtvLibDir(out option);
            if (dir == null)
            {
                return;
            }
            // The returned count is only shown to the user; the rescan below doesn't depend on it.
            int renamed = MainWindow.Engine.RenameSongsByKsc(dir, option);
            KTVConsole2.Util.Util.TellUser(String.Format("已重命名 {0} 首歌曲", renamed));
            // The library then holds the new paths.
            btnRescan_Click(sender, e);
        }

        private void btnExplorer_Click(object sender, RoutedEventArgs e)
        {
            BrowseForFolderDialog dialog = new BrowseForFolderDialog();
            dialog.Title = "请选择卡拉OK文件所在目录";
            // ShowDialog gives a nullable bool, and null is treated like cancel, leaving the text
            // box as it was.
            if (dialog.ShowDialog()??false)
            {
                txtKtvLibPath.Text = dialog.SelectedFolder;
            }
        }


        private void ProgressBar1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The ratio is scaled to 100 and truncated by the cast: a value of 37 out of 200 gives
            // 18.5, shown as 18%.
            int i = (int)((ProgressBar1.Value) / ProgressBar1.Maximum* 100);
            label1.Content = String.Format("扫描进度：{0}%", i);

            // Reaching Maximum means the engine has reported its last song, so this is where a
            // non-empty scan announces it is done.
            if (ProgressBar1.Value == ProgressBar1.Maximum)
            {
                KTVConsole2.Util.Util.TellUser("扫描完成！");
            }
           
        }
    }
}
