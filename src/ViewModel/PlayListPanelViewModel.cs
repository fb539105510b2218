/*
 * Keeps the cut page's playlist in two collections: the private list of every clip added and the
 * bound VideoCutModels, which a search rebuilds as a filtered copy of the first. Adding reads the
 * length of each picked file on a worker behind the waiting overlay, and hands each new model to
 * the UI thread before it goes into both lists. Opening and clearing always close the cut player
 * through ControllerPanel.CloseCommandExcuted, while removing closes it only when the removed clip
 * is the open one. CurrentVideoCutModel and MediaHelper.CutMediaElement are shared with the cut
 * controls, so the cut page must have set CutMediaElement before any clip is opened.
 */
using FactoryModel.Model;
using FactoryService.Util;
using FormatFactory.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace FormatFactory.ViewModel
{
    /// <summary>
    /// The cut page's playlist and the clip open in the cut player.
    /// </summary>
    public class PlayListPanelViewModel : ViewModelBase
    {
        /// <summary>
        /// Every clip added; VideoCutModels may hold only those the search matches.
        /// </summary>
        private readonly List<VideoCutModel> allVideoCutModels = new List<VideoCutModel>();
        /// <summary>
        /// The search replaces this collection rather than changing it, so views see the new list
        /// only through the VideoCutModels property, which raises the change.
        /// </summary>
        private ObservableCollection<VideoCutModel> videoCutModels = new ObservableCollection<VideoCutModel>();
        private VideoCutModel currentVideoCutModel;
        private string playlistSearchString;

        public PlayListPanelViewModel()
        {
            AddVideoCommand = new RelayCommand(AddVideoCommandExcuted);
            OpenCommand = new RelayCommand<VideoCutModel>(OpenCommandExcuted);
            RemovePlaylistItemCommand = new RelayCommand<VideoCutModel>(RemovePlaylistItemCommandExcuted);
            RemoveAllCommand = new RelayCommand(RemoveAllCommandExcuted);
        }

        /// <summary>
        /// Reads the length of each clip picked behind the waiting overlay, then lists it.
        /// </summary>
        private void AddVideoCommandExcuted()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // The label is looked up in the current language; the pattern after the bar lists the
            // six extensions accepted.
            dialog.Filter = LanguageHelper.GetValue("VideoFile") + "|*.mp4;*.avi;*.mkv;*.webm;*.flv;*.mov";
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == true)
            {
                // The number 1 shows the waiting overlay, and the worker sends 2 to hide it once
                // every file has been listed.
                Messenger.Default.Send(1, RegisterTokenHelper.OpenWaittingToken);
                Task.Run(() =>
                {
                    // Files are read one at a time, and Invoke waits for the UI thread, so clips
                    // are listed in the order the dialog returned them.
                    for (int i = 0; i < dialog.FileNames.Length; i++)
                    {
                        // Only the length is kept; the other two outputs of GetVideoDuration are
                        // discarded.
                        VideoCmdHelper.GetVideoDuration(dialog.FileNames[i], out TimeSpan duration, out _, out _);
                        var model = new VideoCutModel { Title = dialog.SafeFileNames[i], MediaSource = dialog.FileNames[i], Duration = duration };
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            allVideoCutModels.Add(model);
                            VideoCutModels.Add(model);
                        });
                    }
                    Messenger.Default.Send(2, RegisterTokenHelper.OpenWaittingToken);
                });
            }
        }

        /// <summary>
        /// Plays the clip in the cut player, once the clip before is closed and the range reset.
        /// </summary>
        private void OpenCommandExcuted(VideoCutModel model)
        {
            ControllerPanelViewModel controllerPanel = App.Locator.ControllerPanel;
            controllerPanel.CloseCommandExcuted();
            CurrentVideoCutModel = model;
            controllerPanel.IsMediaOpen = true;
            MediaHelper.CutMediaElement.Background = new SolidColorBrush(Colors.Black);
            // Setting Source loads the clip, and the MediaOpened handler hooked by
            // CutOnApplicationLoaded then tells the cut controls.
            MediaHelper.CutMediaElement.Source = new Uri(model.MediaSource);
        }

        private void RemovePlaylistItemCommandExcuted(VideoCutModel model)
        {
            allVideoCutModels.Remove(model);
            VideoCutModels.Remove(model);
            // A clip that is not the open one is removed without touching playback.
            if (model == CurrentVideoCutModel)
            {
                App.Locator.ControllerPanel.CloseCommandExcuted();
            }
        }

        private void RemoveAllCommandExcuted()
        {
            // Both lists are cleared, so a later search cannot bring the removed clips back.
            allVideoCutModels.Clear();
            VideoCutModels.Clear();
            App.Locator.ControllerPanel.CloseCommandExcuted();
        }

        public RelayCommand AddVideoCommand { get; private set; }

        public RelayCommand<VideoCutModel> OpenCommand { get; private set; }

        public RelayCommand<VideoCutModel> RemovePlaylistItemCommand { get; private set; }

        public RelayCommand RemoveAllCommand { get; private set; }

        public ObservableCollection<VideoCutModel> VideoCutModels
        {
            get => videoCutModels;
            private set => Set(ref videoCutModels, value);
        }

        /// <summary>
        /// The clip open in the cut player, which the cut reads.
        /// </summary>
        public VideoCutModel CurrentVideoCutModel
        {
            get => currentVideoCutModel;
            set => Set(ref currentVideoCutModel, value);
        }

        /// <summary>
        /// Lists only the clips whose title holds this text (case-sensitive); blank lists all.
        /// </summary>
        public string PlaylistSearchString
        {
            get => playlistSearchString;
            set
            {
                Set(ref playlistSearchString, value);
                // The filter runs over allVideoCutModels, not the shown list, so a wider or
                // cleared search brings back clips hidden earlier: with a.mp4 and b.mp4 listed,
                // typing "a" leaves a.mp4 alone, and clearing the text lists both again in the
                // order added.
                VideoCutModels = new ObservableCollection<VideoCutModel>(allVideoCutModels.Where(c => string.IsNullOrWhiteSpace(value) || c.Title.Contains(value)));
            }
        }
    }
}
