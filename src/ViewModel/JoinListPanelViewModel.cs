/*
 * Keeps a playlist of media files that the player treats as one continuous timeline, for playback
 * and for a join-and-save step. Files picked in a dialog are probed on up to three background
 * workers by JoinVideo, which adds each one to both the visible list and the full list on the UI
 * thread and adds its length to AllDuration under a lock. Each item's Id doubles as its index in
 * JoinListModels and is renumbered after adds, removals and searches. PositionChangeAction,
 * NextSourceAction and the two seek handlers index by that Id. A position over the whole list is
 * built by adding the durations of earlier items, and a seek in seconds is split back into an item
 * and an offset.
 */
using FactoryModel.Model;
using FactoryService.Util;
using FormatFactory.Controls;
using FormatFactory.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unosquare.FFplayDotNet;
using MediaElement = Unosquare.FFplayDotNet.MediaElement;

namespace FormatFactory.ViewModel
{
    public class JoinListPanelViewModel : ViewModelBase
    {
        /// <summary>
        /// Guards AllDuration, because several JoinVideo calls add to it at once from worker
        /// threads.
        /// </summary>
        private readonly object durationLock = new object();
        private ObservableCollection<JoinListModel> joinListModels;
        public RelayCommand AddVideoCommand { get; private set; }
        public RelayCommand RemoveAllCommand { get; private set; }
        public RelayCommand<JoinListModel> OpenCommand { get; private set; }
        public RelayCommand<JoinListModel> RemovePlaylistItemCommand { get; set; }
        public RelayCommand PlayCommand { get; private set; }
        public RelayCommand PauseCommand { get; private set; }
        public RelayCommand PreStartCommand { get; private set; }
        public RelayCommand SaveJoinCommand { get; set; }
        /// <summary>
        /// The visible list, possibly narrowed by the search string. The getter creates it on first
        /// use, so it is never null. The setter raises a change so bound views follow a replaced
        /// collection.
        /// </summary>
        public ObservableCollection<JoinListModel> JoinListModels
        {
            get
            {
                if (joinListModels == null)
                {
                    joinListModels = new ObservableCollection<JoinListModel>();
                }
                return joinListModels;
            }
            private set
            {
                joinListModels = value;
                RaisePropertyChanged("JoinListModels");
            }
        }
        /// <summary>
        /// Every added item regardless of the search filter. A search rebuilds JoinListModels from
        /// this list. Items hold the same model objects as JoinListModels, so changes to Id or
        /// Percent show in both.
        /// </summary>
        private ObservableCollection<JoinListModel> allVideoJoinModels;
        private ObservableCollection<JoinListModel> AllVideoJoinModels
        {
            get
            {
                if (allVideoJoinModels is null)
                {
                    allVideoJoinModels = new ObservableCollection<JoinListModel>();
                }
                return allVideoJoinModels;
            }

            set { Set(ref allVideoJoinModels, value); }
        }
        private JoinListModel currentJoinListModel;
        /// <summary>
        /// Setting this also broadcasts the new item, which may be null, on the CurrentJoinModel
        /// messenger token before raising the property change.
        /// </summary>
        public JoinListModel CurrentJoinListModel
        {
            get => currentJoinListModel; set
            {
                currentJoinListModel = value;
                Messenger.Default.Send<JoinListModel>(currentJoinListModel, MessengerHelper.CurrentJoinModel);
                RaisePropertyChanged("CurrentJoinListModel");
            }
        }
        /// <summary>
        /// Sum of the durations of all probed items, across every add session. A removal subtracts
        /// from it and RemoveAll sets it to zero. It is the denominator for each item's Percent.
        /// </summary>
        private TimeSpan allDuration;
        public TimeSpan AllDuration { get => allDuration; set { Set(ref allDuration, value); } }
        private TimeSpan currentDuration;
        /// <summary>
        /// Position across the whole list, as computed by PositionChangeAction.
        /// </summary>
        public TimeSpan CurrentDuration { get => currentDuration; set { Set(ref currentDuration, value); } }
        private bool isJoinListPanelOpen = true;
        public bool IsJoinListPanelOpen
        {
            get => isJoinListPanelOpen; set
            {
                Set(ref isJoinListPanelOpen, value);
            }
        }
        private bool isShowControOpen;

        public bool IsShowControOpen
        {
            get => isShowControOpen; set
            {
                Set(ref isShowControOpen, value);
            }
        }

        private MediaElement m_JoinMediaElement;
        /// <summary>
        /// Assigned from outside. The commands call it without a null check, so it must be set
        /// before any of them run.
        /// </summary>
        public MediaElement JoinMediaElement
        {
            get
            {
                return m_JoinMediaElement;
            }
            set
            {
                m_JoinMediaElement = value;
                RaisePropertyChanged("JoinMediaElement");
            }
        }
        private bool m_IsMediaOpen = false;
        public bool IsMediaOpen
        {
            get { return m_IsMediaOpen; }
            set
            {
                m_IsMediaOpen = value;
                RaisePropertyChanged("IsMediaOpen");
            }
        }
        private bool m_PlayButtonVisibility = true;
        public bool PlayButtonVisibility
        {
            get => m_PlayButtonVisibility;
            set
            {
                m_PlayButtonVisibility = value;
                RaisePropertyChanged("PlayButtonVisibility");
            }
        }
        private bool m_PauseButtonVisibility;
        public bool PauseButtonVisibility
        {
            get => m_PauseButtonVisibility;
            set
            {
                m_PauseButtonVisibility = value;
                RaisePropertyChanged("PauseButtonVisibility");
            }
        }
        private string m_PlaylistSearchString;
        public string PlaylistSearchString
        {
            get => m_PlaylistSearchString;
            // Each change replaces JoinListModels with a new collection instead of filtering in
            // place, so views rebind through the property change, and renumbers the Ids to match
            // it. The match is a case-sensitive substring of the full file path, not only the title.
            set
            {
                m_PlaylistSearchString = value;
                if (!string.IsNullOrWhiteSpace(m_PlaylistSearchString))
                {
                    JoinListModels = new ObservableCollection<JoinListModel>(AllVideoJoinModels.Where(c => c.FileSource.Contains(m_PlaylistSearchString)));
                }
                else
                {
                    JoinListModels = new ObservableCollection<JoinListModel>(AllVideoJoinModels);
                }
                // Renumbers so that Id matches the index in the new visible list. Example: if a
                // search keeps full-list items 0, 2 and 5, their Ids become 0, 1 and 2.
                for (int i = 0; i < JoinListModels.Count; i++)
                {
                    JoinListModels[i].Id = i;
                }
                RaisePropertyChanged("PlaylistSearchString");
            }
        }

        /// <summary>
        /// Wires each command to its handler and listens for two seek messages. Each message
        /// carries a position in seconds over the whole list.
        /// </summary>
        public JoinListPanelViewModel()
        {
            AddVideoCommand = new RelayCommand(AddVideoCommandExcuted);
            RemovePlaylistItemCommand = new RelayCommand<JoinListModel>(RemovePlaylistItemCommandExcuted);
            OpenCommand = new RelayCommand<JoinListModel>(OpenCommandExcuted);
            RemoveAllCommand = new RelayCommand(RemoveAllCommandExcuted);
            PlayCommand = new RelayCommand(PlayCommandExcuted);
            PauseCommand = new RelayCommand(PauseCommandExcuted);
            PreStartCommand = new RelayCommand(PreStartCommandExcuted);
            SaveJoinCommand = new RelayCommand(SaveJoinCommandExcuted);
            Messenger.Default.Register<double>(this, MessengerHelper.JoinListResetPlay, JoinListResetPlay);
            Messenger.Default.Register<double>(this, MessengerHelper.JoinListResetPause, JoinListResetPause);
        }

        /// <summary>
        /// Seeks to a position over the whole list. It walks the items, subtracting each duration
        /// until the rest fits inside one item. Example: durations 10, 20 and 30 s with value 25
        /// gives 25 &gt; 10, so 15 remains; 15 &lt;= 20 picks item 1 at 15 s. If value exceeds the
        /// total, id stays 0 and the leftover past the total becomes the offset. The list must not
        /// be empty, because it indexes [0] when nothing is current.
        /// </summary>
        private void JoinListResetPause(double value)
        {
            if (CurrentJoinListModel == null)
            {
                CurrentJoinListModel = JoinListModels[0];
            }
            int id = 0;
            TimeSpan targetTimeSpan = TimeSpan.FromSeconds(value);
            TimeSpan oritimespan = TimeSpan.Zero;
            for (int i = 0; i < JoinListModels.Count; i++)
            {
                oritimespan = JoinListModels[i].Duration;
                if (targetTimeSpan <= oritimespan)
                {
                    id = i;
                    break;
                }
                targetTimeSpan -= oritimespan;
            }
            // Switching items closes the player and loads the other source. Staying on the same
            // item only pauses it. Either way the offset is applied and playback resumes.
            if (id != CurrentJoinListModel.Id)
            {
                JoinMediaElement.Close();
                JoinMediaElement.Source = new Uri(JoinListModels[id].FileSource);
                CurrentJoinListModel = JoinListModels[id];
            }
            else
            {
                JoinMediaElement.Pause();
            }
            JoinMediaElement.Position = targetTimeSpan;
            JoinMediaElement.Play();
        }

        /// <summary>
        /// Closes the player and resets the buttons on the calling thread. The dispatcher block
        /// then repeats this on the UI thread, restores the white background, closes the
        /// MediaHelper element if it is not already closed and hides the controls.
        /// </summary>
        internal void CloseCommandExcuted()
        {
            JoinMediaElement.Close();
            PlayButtonVisibility = true;
            PauseButtonVisibility = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                JoinMediaElement.Close();
                PlayButtonVisibility = true;
                PauseButtonVisibility = false;
                if (MediaHelper.JoinMediaElement != null)
                {
                    MediaHelper.JoinMediaElement.Background = new SolidColorBrush(Colors.White);
                    if (MediaHelper.JoinMediaElement.MediaState != MediaState.Close)
                    {
                        MediaHelper.JoinMediaElement.Close();
                    }
                }
                IsShowControOpen = false;
            });
        }

        /// <summary>
        /// Uses the same walk as JoinListResetPause but keeps only the offset. It never changes the
        /// loaded source, so the offset is applied to whatever item is already playing. Example:
        /// with 10, 20 and 30 s items, value 25 seeks the current source to 15 s.
        /// </summary>
        private void JoinListResetPlay(double value)
        {
            TimeSpan targetTimeSpan = TimeSpan.FromSeconds(value);
            TimeSpan oritimespan = TimeSpan.Zero;
            for (int i = 0; i < JoinListModels.Count; i++)
            {
                oritimespan = JoinListModels[i].Duration;
                if (targetTimeSpan <= oritimespan)
                {
                    break;
                }
                targetTimeSpan -= oritimespan;
            }
            JoinMediaElement.Position = targetTimeSpan;
            JoinMediaElement.Play();
        }
        /// <summary>
        /// Does nothing for an empty list. Otherwise it builds a fresh save window, fills it
        /// through SaveParamInit and then sets a default output name. Example: first title
        /// "clip.mp4" with three items gives "clip_Join3". The window is modal, so this returns
        /// after it closes.
        /// </summary>
        private void SaveJoinCommandExcuted()
        {
            if (JoinListModels.Count == 0)
            {
                return;
            }
            PageNavigateHelper.SaveWindow = new View.SaveWindow();
            SaveParamInit();
            int widthRate = 0;
            int heightRate = 0;
            GetRate(ref widthRate, ref heightRate);
            PageNavigateHelper.SaveWindow.SetRate(widthRate.ToString(), heightRate.ToString());
            string fileUtilName = System.IO.Path.GetFileNameWithoutExtension(JoinListModels[0].Title);
            App.Locator.JoinSave.FileName = string.Format("{0}_Join{1}", fileUtilName, JoinListModels.Count);
            PageNavigateHelper.SaveWindow.ShowDialog();
        }

        /// <summary>
        /// SaveWindow must already be created and the list must be non-empty, because it reads
        /// JoinListModels[0].
        /// </summary>
        private void SaveParamInit()
        {
            PageNavigateHelper.SaveWindow.SetFileName(JoinListModels[0].Title);
            int widthRate = 0;
            int heightRate = 0;
            GetRate(ref widthRate, ref heightRate);
            PageNavigateHelper.SaveWindow.SetRate(widthRate.ToString(), heightRate.ToString());
        }
        /// <summary>
        /// Returns the largest width and, separately, the largest height among the items' Rate
        /// strings, split on a lowercase 'x'. Example: "1920x1080" and "1280x1440" give 1920 and
        /// 1440, which can come from different items. Rates without an 'x' throw inside the try and
        /// are skipped. Non-numeric parts fail TryParse and are skipped too. With no usable rate
        /// both stay 0.
        /// </summary>
        public void GetRate(ref int widthRate, ref int heightRate)
        {
            widthRate = 0;
            heightRate = 0;
            foreach (JoinListModel model in JoinListModels)
            {
                if (!string.IsNullOrWhiteSpace(model.Rate))
                {
                    try
                    {
                        if (int.TryParse(model.Rate.Split('x')[0], out int width) && int.TryParse(model.Rate.Split('x')[1], out int height))
                        {
                            widthRate = width > widthRate ? width : widthRate;
                            heightRate = height > heightRate ? height : heightRate;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Loads the first item as the current source without calling Play. Does nothing when the
        /// list is empty.
        /// </summary>
        private void PreStartCommandExcuted()
        {
            if (JoinListModels.Count == 0)
            {
                return;
            }
            CurrentJoinListModel = JoinListModels[0];
            JoinMediaElement.Source = new Uri(CurrentJoinListModel.FileSource);
        }

        private void PauseCommandExcuted()
        {
            PlayButtonVisibility = true;
            PauseButtonVisibility = false;
            JoinMediaElement.Pause();
        }

        /// <summary>
        /// Shows the pause button before starting, whichever branch runs.
        /// </summary>
        private void PlayCommandExcuted()
        {
            PlayButtonVisibility = false;
            PauseButtonVisibility = true;
            // A closed element is reopened at the first item, made the current one, by setting its
            // Source. Otherwise playback resumes where it paused.
            if (JoinMediaElement.MediaState == MediaState.Close && JoinListModels.Count > 0)
            {
                CurrentJoinListModel = JoinListModels[0];
                JoinMediaElement.Source = new Uri(JoinListModels[0].FileSource);
            }
            else
            {
                JoinMediaElement.Play();
            }
        }

        /// <summary>
        /// Makes the chosen item current and loads it, then darkens the shared player background.
        /// The controls show only while the list has items.
        /// </summary>
        private void OpenCommandExcuted(JoinListModel obj)
        {
            PlayButtonVisibility = false;
            PauseButtonVisibility = true;
            CurrentJoinListModel = obj;
            JoinMediaElement.Source = new Uri(obj.FileSource);
            MediaHelper.JoinMediaElement.Background = new SolidColorBrush(Colors.Black);
            IsShowControOpen = joinListModels.Count > 0;
        }

        /// <summary>
        /// Empties both lists, zeroes the total and clears the current item. Reset then closes the
        /// player and restores the white background.
        /// </summary>
        private void RemoveAllCommandExcuted()
        {
            JoinListModels.Clear();
            AllVideoJoinModels.Clear();
            AllDuration = TimeSpan.Zero;
            CurrentJoinListModel = null;
            Reset();
        }

        /// <summary>
        /// Closes the player first, whether or not the removed item was playing. The model leaves
        /// both lists, but the Id renumbering covers only the visible list.
        /// </summary>
        private void RemovePlaylistItemCommandExcuted(JoinListModel model)
        {
            JoinMediaElement.Close();
            JoinListModels.Remove(model);
            AllVideoJoinModels.Remove(model);
            // The player is closed, so a removed current item leaves none current.
            if (model == CurrentJoinListModel)
            {
                CurrentJoinListModel = null;
            }
            // Percent is each remaining item's share of the new total. Example: removing the 30 s
            // item from 10, 20 and 30 s leaves a 30 s total, so Percent is about 0.333 and 0.667.
            // When the last item goes, the loop is skipped and Reset runs.
            AllDuration -= model.Duration;
            for (int i = 0; i < joinListModels.Count; i++)
            {
                TimeSpan singleDuration = joinListModels[i].Duration;
                double singlePercent = (singleDuration.TotalSeconds / AllDuration.TotalSeconds);
                joinListModels[i].Percent = singlePercent;
                joinListModels[i].Id = i;
            }
            IsShowControOpen = joinListModels.Count > 0;
            if (!isShowControOpen)
            {
                Reset();
            }
        }


        /// <summary>
        /// Opens a multi-select file dialog. On OK it sends 1 on the waiting token and does the
        /// rest on a background task, so the dialog thread is not held while files are probed.
        /// </summary>
        private void AddVideoCommandExcuted()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "视频文件|*.mp3;*.mp4;*.wma;*.aac;*.midi;*.wav;*.avi;*.mkv";
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == true)
            {
                Messenger.Default.Send(1, RegisterTokenHelper.OpenWaittingToken);
                Task.Run(() =>
               {
                   List<JoinListModel> models = new List<JoinListModel>();
                   for (int i = 0; i < dialog.FileNames.Length; i++)
                   {
                       // The initial Id is the selection index. It is overwritten after probing,
                       // because items are added in the order they finish.
                       models.Add(new JoinListModel()
                       {
                           Id = i,
                           Title = dialog.SafeFileNames[i],
                           FileSource = dialog.FileNames[i],
                       });
                   }
                   ConcurrentQueue<JoinListModel> queue = new ConcurrentQueue<JoinListModel>(models);
                   // The workers share this queue, and at most three tasks run at once.
                   int maxConcurrency = 3;
                   // One countdown signal is expected per selected file, even one JoinVideo fails
                   // on. The loop below finishes only after every file has been through JoinVideo.
                   int tasksToRun = dialog.FileNames.Length;
                   CountdownEvent tasksRemaining = new CountdownEvent(tasksToRun);
                   var tasks = new Task[maxConcurrency];
                   // Starts three tasks, and each one processes at most one file. A task that
                   // finds the queue empty ends without signalling.
                   for (int taskNum = 0; taskNum < maxConcurrency; ++taskNum)
                   {
                       tasks[taskNum] = Task.Factory.StartNew(() =>
                       {
                           JoinListModel currentSource;
                           if (!queue.IsEmpty && queue.TryDequeue(out currentSource))
                           {
                               try
                               {
                                   JoinVideo(currentSource);
                               }
                               finally
                               {
                                   tasksRemaining.Signal();
                               }
                           }
                       });
                   }
                   // Each time any task ends, its slot gets a new task that tries to take another
                   // file. The loop stops once the countdown reaches zero. Example: with five
                   // files the first three are taken at once, and the other two follow as slots
                   // free up.
                   do
                   {
                       var index = Task.WaitAny(tasks);
                       tasks[index] = Task.Factory.StartNew(() =>
                       {
                           JoinListModel currentSource;
                           if (!queue.IsEmpty && queue.TryDequeue(out currentSource))
                           {
                               try
                               {
                                   JoinVideo(currentSource);
                               }
                               finally
                               {
                                   tasksRemaining.Signal();
                               }
                           }
                       });
                       Thread.Sleep(100);
                   } while (!tasksRemaining.Wait(0));
                   // Runs on the background task after all files are done. Example: durations 10
                   // and 30 s give Percent 0.25 and 0.75. Because AllDuration spans every earlier
                   // add too, shares are relative to the whole list. If the total is zero, 0/0
                   // gives NaN.
                   for (int i = 0; i < JoinListModels.Count; i++)
                   {
                       TimeSpan singleDuration = JoinListModels[i].Duration;
                       double singlePercent = (singleDuration.TotalSeconds / AllDuration.TotalSeconds);
                       JoinListModels[i].Percent = singlePercent;
                       JoinListModels[i].Id = i;
                   }
                   IsShowControOpen = joinListModels.Count > 0;
                   // On the UI thread it darkens the player and rewinds it when the list has
                   // items. It then sends 2 on the same waiting token that got 1 before the work
                   // began.
                   Application.Current.Dispatcher.Invoke(() =>
                   {
                       if (isShowControOpen)
                       {
                           MediaHelper.JoinMediaElement.Background = new SolidColorBrush(Colors.Black);
                           MediaHelper.JoinMediaElement.Position = TimeSpan.Zero;
                       }
                       Messenger.Default.Send(2, RegisterTokenHelper.OpenWaittingToken);
                   });
               });
            }
        }

        /// <summary>
        /// Runs on a worker thread for one file. The probe returns whether the file has audio, and
        /// fills in its duration, rate and format. The duration is added to AllDuration under
        /// durationLock.
        /// </summary>
        private void JoinVideo(JoinListModel model)
        {
            int picSize = 256;
            TimeSpan singleTimeSpan = TimeSpan.Zero;
            string rate = string.Empty;
            string codecLongName = string.Empty;
            string format = string.Empty;
            model.HasAudio = VideoCmdHelper.GetVideoAllDuration(model.FileSource, out singleTimeSpan, out rate, out codecLongName, out format);
            model.Foramt = format;
            model.Duration = singleTimeSpan;
            lock (durationLock)
            {
                AllDuration += singleTimeSpan;
            }
            // The thumbnail is 256 wide and 256 * 9 / 16 = 144 high. Its file path becomes the
            // item's image source.
            WindowsThumbnailProvider.BitmapToBitmapImage(model.FileSource, picSize, picSize * 9 / 16, ThumbnailOptions.None, out string imagePath);
            model.ImageSource = imagePath;
            model.CreateTime = DateTime.Now;
            model.CodeTitle = Guid.NewGuid().ToString();
            model.Rate = rate;
            // The collections are bound to views, so the adds are marshalled to the UI thread. The
            // item's position follows the order in which workers finish.
            Application.Current.Dispatcher.Invoke(() =>
            {
                JoinListModels.Add(model);
                AllVideoJoinModels.Add(model);

            });
        }

        /// <summary>
        /// Hides the controls, closes the player, restores the play button and sets the shared
        /// player background back to white.
        /// </summary>
        private void Reset()
        {
            IsShowControOpen = false;
            JoinMediaElement.Close();
            PlayButtonVisibility = true;
            PauseButtonVisibility = false;
            MediaHelper.JoinMediaElement.Background = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Sets CurrentDuration to the player position plus the durations of every item whose index
        /// is below the current Id. Example: with 10, 20 and 30 s items, current Id 2 and position
        /// 5 s, the result is 35 s. With an empty list nothing changes.
        /// </summary>
        internal void PositionChangeAction()
        {
            if (JoinListModels.Count > 0)
            {
                TimeSpan currentDuration = JoinMediaElement.Position;
                if (CurrentJoinListModel == null)
                {
                    CurrentJoinListModel = JoinListModels[0];
                }
                for (int i = 0; i < CurrentJoinListModel.Id; i++)
                {
                    currentDuration += JoinListModels[i].Duration;
                }
                CurrentDuration = currentDuration;
            }
        }
        /// <summary>
        /// Moves to the next item when one exists and does nothing on the last one.
        /// CurrentJoinListModel must be non-null. Both lines read the old Id, so the source is
        /// loaded before the current item changes. Swapping them would make the second line skip
        /// ahead by one more.
        /// </summary>
        internal void NextSourceAction()
        {
            if (JoinListModels.Count > CurrentJoinListModel.Id + 1)
            {
                MediaHelper.JoinMediaElement.Source = new Uri(JoinListModels[CurrentJoinListModel.Id + 1].FileSource);
                CurrentJoinListModel = JoinListModels[CurrentJoinListModel.Id + 1];
            }
        }
    }
}
