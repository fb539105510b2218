/*
 * Backs a video cut panel: its commands drive the shared MediaHelper.CutMediaElement for play,
 * pause, stop, range preview and fullscreen, while bound flags decide which buttons show. A cut
 * starts with StartCutCommand, which proposes an output name and shows a CutSetting dialog in the
 * "RootDialog" host. ConfirmCommand then swaps that dialog for a progress dialog and runs the cut
 * on a worker thread, using BeginValue, EndValue, FolderName and FileName. MediaOpended fills
 * EndValue with the media length when it is known. CloseCommandExcuted resets the panel and sets
 * App.Locator.IsPlaylistPanelOpen to true.
 */
using Analytic.Core;
using FactoryService.Util;
using FormatFactory.Controls;
using FormatFactory.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls; 
using MaterialDesignThemes.Wpf;
using System.Threading.Tasks;
using System.IO;
using System.Linq;

namespace FormatFactory.ViewModel {
    public class ControllerPanelViewModel : ViewModelBase
    {
        /// <summary>
        /// These flags back bound properties whose setters raise PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        private bool m_IsMediaOpen;
        private bool m_PlayButtonVisibility;
        private bool m_StopButtonVisibility;
        private bool m_PauseButtonVisibility;
        private bool m_IsLoopingMediaEnabled;
        /// <summary>
        /// PreStartCommand is the only command that takes a parameter. No canExecute is supplied,
        /// so every command is always enabled.
        /// </summary>
        public ControllerPanelViewModel()
        {
            PlayCommand = new RelayCommand(PlayCommandExcuted);
            PauseCommand = new RelayCommand(PauseCommandExcuted);
            StopCommand = new RelayCommand(StopCommandExcuted);
            ToggleFullscreenCommand = new RelayCommand(ToggleFullscreenCommandExcuted);
            StartCutCommand = new RelayCommand(StartCutCommandExcuted);
            CloseCommand = new RelayCommand(CloseCommandExcuted);
            PreStartCommand = new RelayCommand<object>(PreStartCommandExcuted);
            ConfirmCommand = new RelayCommand(ConfirmCommandExcuted);
            CancelCommand = new RelayCommand(CancelCommandExcuted);
            OpenFolderCommand = new RelayCommand(OpenFolderCommandExcuted);
        }

        /// <summary>
        /// FolderName changes only when the picker returns Ok, so a cancelled pick keeps the
        /// earlier folder or the default.
        /// </summary>
        private void OpenFolderCommandExcuted()
        {
            CommonOpenFileDialog dlg = new CommonOpenFileDialog();
            dlg.IsFolderPicker = true;
            if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
            {
                FolderName = dlg.FileName;
            }
        }

        /// <summary>
        /// Only the dialog is closed; FileName and FolderName keep any edits for the next time the
        /// settings open.
        /// </summary>
        private void CancelCommandExcuted()
        {
            DialogHost.CloseDialogCommand.Execute(null, null);
        }

        private void ConfirmCommandExcuted()
        {
            // The settings dialog is closed first, so the progress dialog then opens in the same
            // RootDialog host.
            DialogHost.CloseDialogCommand.Execute(null, null);

            VideoJoinProgress view = new VideoJoinProgress();
            DialogHost.Show(view, "RootDialog", RootDialog.ClosingEventHandler);
            // The cut runs on a thread-pool thread so the dispatcher stays free to redraw
            // progress. BeginValue, EndValue and FolderName are read from this view model while it
            // runs.
            Task.Run(() =>
            {
                // FileName is copied to a local because RunVideoCut takes it by ref and rewrites
                // it, which leaves the bound property unchanged.
                string outputFileName = FileName;
                string error = null;
                try
                {
                    // CreateDirectory also creates any missing parent folders. A bad path throws,
                    // and the catch below reports it.
                    if (!Directory.Exists(FolderName))
                    {
                        Directory.CreateDirectory(FolderName);
                    }
                    // RunVideoCut blocks this worker until the cut finishes and turns the name typed in
                    // CutSetting into the full path written, which the reveal step below depends on.
                    new CmdVideoCutHelper(App.Locator.PlayListPanel.CurrentVideoCutModel, (time) =>
                    {
                        // The callback reports an absolute media position, so progress is measured
                        // from the cut start. With BeginValue 10, EndValue 70 and time 40s: ts is
                        // 30s, and 30 / 60 * 100 gives 50. Equal begin and end values divide by
                        // zero in double arithmetic, which gives infinity or NaN rather than an
                        // exception.
                        TimeSpan ts = time - TimeSpan.FromSeconds(BeginValue);
                        double totalTime = ts.TotalSeconds;
                        double progress = totalTime / (EndValue - BeginValue) * 100;
                        // Invoke blocks the worker until the UI has applied each update.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            view.ProgressUpdate(progress);
                        }));
                    }).RunVideoCut(BeginValue, EndValue, FolderName, ref outputFileName);
                }
                catch (Exception ex)
                {
                    // Only the message is kept. The reveal step is skipped whenever an error was
                    // recorded.
                    error = ex.Message;
                }

                // Closing the dialog and opening the result or showing the error touch UI state,
                // so they run back on the dispatcher after the cut returns or fails.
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
                        // The output is opened only when ValueBase.IsSend is set; a successful cut
                        // otherwise ends silently.
                        ProcessHelper.OpenCommandFileExcuted(outputFileName);
                    }
                }));
            });
        }

        private void PreStartCommandExcuted(object obj)
        {
            // The parameter must be an object[] or null; any other type makes this cast throw
            // InvalidCastException.
            object[] values = (object[])obj;
            // Null arrays and arrays without exactly two entries are ignored. Both entries must be
            // boxed doubles holding begin and end in seconds, or unboxing throws.
            if (values != null && values.Count() == 2)
            {
                double beginValue = (double)values[0];
                double endValue = (double)values[1];
                // The element seeks to the range start and plays, then gets a preview pause
                // position at the range end. For example, values of 12.5 and 30 give positions of
                // 00:00:12.5 and 00:00:30.
                MediaHelper.CutMediaElement.Position = TimeSpan.FromSeconds(beginValue);
                MediaHelper.CutMediaElement.Play();
                MediaHelper.CutMediaElement.IsPreView = true;
                MediaHelper.CutMediaElement.PreViewPausePosition = TimeSpan.FromSeconds(endValue);
            }
        }

        /// <summary>
        /// FileName is reset each time a cut is started, so a name edited for an earlier cut does
        /// not carry over.
        /// </summary>
        private void StartCutCommandExcuted()
        {
            // The name is cut at the last dot, so "clip.v2.mp4" becomes "clip.v2_cut"; a title
            // without a dot is kept whole.
            FileName = Path.GetFileNameWithoutExtension(App.Locator.PlayListPanel.CurrentVideoCutModel.Title) + "_cut";
            DialogHost.Show(new CutSetting(), "RootDialog", RootDialog.ClosingEventHandler);
        }

        private void ToggleFullscreenCommandExcuted()
        {
            Window window = Application.Current.MainWindow;

            // Fullscreen is detected only by a borderless style, so a window already borderless
            // for any other reason is treated as fullscreen and restored.
            if (window.WindowStyle == WindowStyle.None) // Restoring
            {
                // Restore previous status
                App.PreviousWindowStatus.Apply(window);

                // Re-enable the display turn-off timeout
                WindowStatus.EnableDisplayTimeout();
            }
            else // Maximizing 
            {
                // Save window status
                App.PreviousWindowStatus.Capture(window);

                // Make it fullscreen
                window.WindowStyle = WindowStyle.None;
                window.ResizeMode = ResizeMode.NoResize;
                window.Topmost = true;
                // Passing through Normal makes the Maximized assignment a real state change even
                // when the window was already maximized, so it is maximized again under the
                // borderless, non-resizable style.
                window.WindowState = WindowState.Normal;
                window.WindowState = WindowState.Maximized;

                // Disable the display turn-off timeout
                WindowStatus.DisableDisplayTimeout();
            }
        }

        /// <summary>
        /// Pause and stop set the same button flags, and the stop button stays visible after both.
        /// </summary>
        private void PauseCommandExcuted()
        {
            PlayButtonVisibility = true;
            PauseButtonVisibility = false;
            MediaHelper.CutMediaElement.Pause();
        }

        private void StopCommandExcuted()
        {
            PlayButtonVisibility = true;
            PauseButtonVisibility = false;
            MediaHelper.CutMediaElement.Stop();
        }

        /// <summary>
        /// The buttons switch to the playing state before playback starts or the source loads.
        /// </summary>
        private void PlayCommandExcuted()
        {
            PlayButtonVisibility = false;
            PauseButtonVisibility = true;
            // After the media is closed or has reached its end, Play is not called. The Source is
            // assigned again and the method returns.
            if (MediaHelper.CutMediaElement.MediaState == MediaState.Close || MediaHelper.CutMediaElement.Position == MediaHelper.CutMediaElement.NaturalDuration)
            {
                MediaHelper.CutMediaElement.Source = new Uri(App.Locator.PlayListPanel.CurrentVideoCutModel.MediaSource);
                return;
            }
            MediaHelper.CutMediaElement.Play();
        }

        /// <summary>
        /// Invoke lets this run from any thread, since every step touches UI-bound state.
        /// </summary>
        public void CloseCommandExcuted()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (MediaHelper.CutMediaElement != null)
                {
                    MediaHelper.CutMediaElement.Background = new SolidColorBrush(Colors.White);
                    // Close is called only on media that is not already closed.
                    if (MediaHelper.CutMediaElement.MediaState != MediaState.Close)
                    {
                        MediaHelper.CutMediaElement.Close();
                    }
                }
                StopButtonVisibility = false;
                PlayButtonVisibility = false;
                PauseButtonVisibility = false;
                IsMediaOpen = false;
                App.Locator.IsPlaylistPanelOpen = true;
                // BeginValue returns to 0, but EndValue keeps the old length until MediaOpended
                // sets a new one.
                BeginValue = 0;
            }));
        }

        internal void MediaOpended(object sender, RoutedEventArgs e)
        {
            PlayButtonVisibility = false;
            PauseButtonVisibility = true;
            StopButtonVisibility = true;
            // Media without a known length leaves EndValue at its previous value. A 95.5-second
            // clip sets it to 95.5.
            if (MediaHelper.CutMediaElement.NaturalDuration.HasTimeSpan)
            {
                EndValue = MediaHelper.CutMediaElement.NaturalDuration.TimeSpan.TotalSeconds;
            }
        }

        /// <summary>
        /// Begin and end are positions in seconds from the start of the media.
        /// </summary>
        private double endValue;
        private double beginValue;
        private string fileName;
        private string folderName;

        public RelayCommand PlayCommand { get; private set; }

        public RelayCommand PauseCommand { get; private set; }

        public RelayCommand StopCommand { get; private set; }

        public RelayCommand ToggleFullscreenCommand { get; private set; }

        public RelayCommand CloseCommand { get; private set; }

        public RelayCommand StartCutCommand { get; private set; }

        public RelayCommand<object> PreStartCommand { get; set; }

        public RelayCommand ConfirmCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }

        public RelayCommand OpenFolderCommand { get; set; }

        public bool IsMediaOpen
        {
            get { return m_IsMediaOpen; }
            set
            {
                m_IsMediaOpen = value;
                RaisePropertyChanged("IsMediaOpen");
            }
        }

        public bool PlayButtonVisibility
        {
            get { return m_PlayButtonVisibility; }
            set
            {
                m_PlayButtonVisibility = value;
                RaisePropertyChanged("PlayButtonVisibility");
            }
        }

        public bool StopButtonVisibility
        {
            get { return m_StopButtonVisibility; }
            set
            {
                m_StopButtonVisibility = value;
                RaisePropertyChanged("StopButtonVisibility");
            }
        }

        public bool PauseButtonVisibility
        {
            get { return m_PauseButtonVisibility; }
            set
            {
                m_PauseButtonVisibility = value;
                RaisePropertyChanged("PauseButtonVisibility");
            }
        }

        public bool IsLoopingMediaEnabled
        {
            get { return m_IsLoopingMediaEnabled; }
            set
            {
                m_IsLoopingMediaEnabled = value;
                RaisePropertyChanged("IsLoopingMediaEnabled");
            }
        }

        public double EndValue
        {
            get
            {
                return endValue;
            }

            set
            {
                endValue = value;
                RaisePropertyChanged("EndValue");
            }
        }

        public double BeginValue
        {
            get
            {
                return beginValue;
            }

            set
            {
                beginValue = value;
                RaisePropertyChanged("BeginValue");
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }

            set
            {
                fileName = value;
                RaisePropertyChanged("FileName");
            }
        }

        /// <summary>
        /// A null, empty or whitespace folder falls back to ValueBase.CutVideoDirectory. The getter
        /// stores that value without raising a change notification.
        /// </summary>
        public string FolderName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(folderName))
                {
                    folderName = ValueBase.CutVideoDirectory;
                }
                return folderName;
            }
            set
            {
                // Set raises PropertyChanged only when the value actually changes, unlike the
                // other setters here.
                Set(ref folderName, value);
            }
        }
    }
}
