using FactoryService.Util;
using FormatFactory.Controls;
using FormatFactory.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MaterialDesignThemes.Wpf;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace FormatFactory.ViewModel
{
    /// <summary>
    /// The choices of SaveWindow, and the join they start.
    /// </summary>
    public class JoinSaveViewModel : ViewModelBase
    {
        private string fileName;
        private string folderName;
        private bool isCustomResolutionRate;
        private string fileStyle;
        private string videoStyle;
        private string frameRate;
        private string resolutionRate;
        private string widthRate;
        private string heightRate;

        public JoinSaveViewModel()
        {
            OpenFolderCommand = new RelayCommand(OpenFolderCommandExcuted);
            ConfirmCommand = new RelayCommand(ConfirmCommandExcuted);
            CancelCommand = new RelayCommand(CancelCommandExcuted);
        }

        private void OpenFolderCommandExcuted()
        {
            CommonOpenFileDialog dlg = new CommonOpenFileDialog();
            dlg.IsFolderPicker = true;
            if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
            {
                FolderName = dlg.FileName;
            }
        }

        private void CancelCommandExcuted()
        {
            PageNavigateHelper.SaveWindow.Close();
        }

        /// <summary>
        /// Closes SaveWindow and joins the listed clips in order on a worker, showing the progress
        /// as the share of the whole length written.
        /// </summary>
        private void ConfirmCommandExcuted()
        {
            PageNavigateHelper.SaveWindow.Close();
            // A preset size is its key, "WxH"; the original and custom sizes are in the two boxes.
            string[] size = (ResolutionRate.Contains("x") ? ResolutionRate : WidthRate + "x" + HeightRate).Split('x');
            int.TryParse(size[0], out int width);
            int.TryParse(size[1], out int height);
            var models = App.Locator.JoinListPanel.JoinListModels.ToList();
            TimeSpan allDuration = App.Locator.JoinListPanel.AllDuration;

            VideoJoinProgress view = new VideoJoinProgress();
            DialogHost.Show(view, "RootDialog", RootDialog.ClosingEventHandler);
            Task.Run(() =>
            {
                string outFilePath = null;
                string error = null;
                try
                {
                    Directory.CreateDirectory(FolderName);
                    new CmdVideoJoinHelper(models, (time) =>
                    {
                        view.ProgressUpdate(time.TotalSeconds / allDuration.TotalSeconds * 100);
                    }).RunVideoJoin(FolderName, FileName, FileStyle, VideoStyle, FrameRate, width, height, out outFilePath);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                }

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    view.Close();
                    DialogHost.CloseDialogCommand.Execute(null, view);
                    if (error != null)
                    {
                        MessageBox.Show(error);
                    }
                    else if (ValueBase.IsSend)
                    {
                        ProcessHelper.OpenCommandFileExcuted(outFilePath);
                    }
                }));
            });
        }

        public RelayCommand OpenFolderCommand { get; private set; }

        public RelayCommand ConfirmCommand { get; private set; }

        public RelayCommand CancelCommand { get; private set; }

        /// <summary>
        /// Name of the joined file, without extension.
        /// </summary>
        public string FileName
        {
            get => fileName;
            set => Set(ref fileName, value);
        }

        /// <summary>
        /// Folder of the joined file; blank gives the project folder.
        /// </summary>
        public string FolderName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(folderName))
                {
                    folderName = ValueBase.ProjectFileFolder;
                }
                return folderName;
            }
            set => Set(ref folderName, value);
        }

        /// <summary>
        /// True while the custom size is chosen, the only one whose width and height can be typed.
        /// </summary>
        public bool IsCustomResolutionRate
        {
            get => isCustomResolutionRate;
            set => Set(ref isCustomResolutionRate, value);
        }

        /// <summary>
        /// Container: mp4, MKV, AVI or WEBM.
        /// </summary>
        public string FileStyle
        {
            get => fileStyle;
            set => Set(ref fileStyle, value);
        }

        /// <summary>
        /// Video codec: H264, Mpeg4 or Motion JPEG.
        /// </summary>
        public string VideoStyle
        {
            get => videoStyle;
            set => Set(ref videoStyle, value);
        }

        /// <summary>
        /// Frames a second.
        /// </summary>
        public string FrameRate
        {
            get => frameRate;
            set => Set(ref frameRate, value);
        }

        /// <summary>
        /// Key of the size chosen: a preset "WxH", the original size or the custom one.
        /// </summary>
        public string ResolutionRate
        {
            get => resolutionRate;
            set => Set(ref resolutionRate, value);
        }

        public string WidthRate
        {
            get => widthRate;
            set => Set(ref widthRate, value);
        }

        public string HeightRate
        {
            get => heightRate;
            set => Set(ref heightRate, value);
        }
    }
}
