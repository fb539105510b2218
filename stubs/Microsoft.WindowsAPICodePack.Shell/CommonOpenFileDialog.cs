// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (Windows API Code Pack), which no registry here
// serves: the open dialog that FormatFactory uses to pick folders, over .NET's own dialogs.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        /// <summary>
        /// True: a folder is picked; false: a file.
        /// </summary>
        public bool IsFolderPicker { get; set; }

        /// <summary>
        /// The path picked.
        /// </summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    FileName = dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
                }
            }
            else
            {
                using (var dialog = new OpenFileDialog())
                {
                    FileName = dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
                }
            }
            return FileName == null ? CommonFileDialogResult.Cancel : CommonFileDialogResult.Ok;
        }
    }
}
