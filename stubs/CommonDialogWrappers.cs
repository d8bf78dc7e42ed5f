// Replacement for the CommonDialogWrappers library, which no registry here serves: a folder
// picker over Windows Forms' FolderBrowserDialog.
using System.Windows.Forms;

namespace CommonDialogWrappers
{
    public class BrowseForFolderDialog
    {
        public string Title { get; set; }

        public string SelectedFolder { get; set; }

        /// <summary>
        /// True when a folder was chosen, false on cancel.
        /// </summary>
        public bool? ShowDialog()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = Title;
                dialog.SelectedPath = SelectedFolder ?? "";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                SelectedFolder = dialog.SelectedPath;
                return true;
            }
        }
    }
}
