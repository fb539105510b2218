using System.Diagnostics;

namespace FormatFactory.Utility
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Opens Explorer on the file's folder with the file selected.
        /// </summary>
        public static void OpenCommandFileExcuted(string file)
        {
            Process.Start("explorer", "/select,\"" + file + "\"").Dispose();
        }
    }
}
