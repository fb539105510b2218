/*
 * Manages a list of video files to be converted to a chosen target format. OpenVideo shows a file
 * dialog filtered by the target. A background task then probes each chosen file through
 * AddFormatVideo, using at most three concurrent workers, and adds it to VideoFormats on the UI
 * dispatcher. StartForamtCommand converts every item not yet converted with the same three-worker
 * pattern, and FormatCommand converts a single item. Both go through ProcessVideo, which runs
 * CmdVideoFormatHelper into FilePath and pushes progress back through the dispatcher. Messenger
 * tokens announce when formatting starts and stops. OpenWaittingToken values 1 and 2 bracket the
 * loading phase.
 */
using FactoryModel.Model;
using FormatFactory.Utility;
using FormatFactory.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using FactoryService.Util;

namespace FormatFactory.ViewModel
{
    public class VideoForamtViewModel : ViewModelBase
    {


        public VideoForamtViewModel()
        {
     
            // Each target-format command only calls OpenVideo with its FormatEnum value. The item
            // commands take the clicked VideoFormatModel as parameter.
            MP4Command = new RelayCommand(MP4CommandExcuted);
            MKVCommand = new RelayCommand(MKVCommandExcuted);
            GIFCommand = new RelayCommand(GIFCommandExcuted);
            WebMCommand = new RelayCommand(WebMCommandExcuted);
            AVICommand = new RelayCommand(AVICommandExcuted);
            FLVCommand = new RelayCommand(FLVCommandExcuted);
            MOVCommand = new RelayCommand(MOVCommandExcuted);
            VOBCommand = new RelayCommand(VOBCommandExcuted);
            OutPutFolderCommand = new RelayCommand(OutPutFolderCommandExcuted);
            StartForamtCommand = new RelayCommand(StartForamtCommandExcuted);
            ClearCommand = new RelayCommand(ClearCommandExcuted);
            DeleteItemCommand = new RelayCommand<VideoFormatModel>(DeleteItemCommandExcuted);
            OpenCommand = new RelayCommand<VideoFormatModel>(OpenCommandExcuted);
            OpenFolderCommand = new RelayCommand<VideoFormatModel>(OpenFolderCommandExcuted);
            OpenOriginFileCommand = new RelayCommand<VideoFormatModel>(OpenOriginFileCommandeExcuted);
            FormatCommand = new RelayCommand<VideoFormatModel>(FormatCommandExcuted);
        }

        /// <summary>
        /// Converts one item on a background task. The item is disabled and false is broadcast on
        /// NoCanFormatModelToken before the work starts. Unlike the batch path, CanFormat is left
        /// untouched.
        /// </summary>
        private void FormatCommandExcuted(VideoFormatModel obj)
        {
            obj.Enable = false;
            Messenger.Default.Send<bool>(false, MessengerHelper.NoCanFormatModelToken);
            Task.Run(() =>
            {
                try
                {
                    ProcessVideo(obj);
                }
                finally
                {
                    // The finally block runs even when ProcessVideo throws, so the item is
                    // re-enabled and true is sent on CanFormatModelToken in either case. Enable is
                    // set through the dispatcher because it is a bound property. The Send runs on
                    // the worker thread, and MvvmLight delivers it synchronously on that thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        obj.Enable = true;
                    });

                    Messenger.Default.Send<bool>(true, MessengerHelper.CanFormatModelToken);
                }
            });
        }

        /// <summary>
        /// explorer /select,"path" opens the containing folder with the file highlighted. The
        /// quotes keep paths with spaces intact. Dispose only releases this Process object, and
        /// explorer keeps running.
        /// </summary>
        private void OpenOriginFileCommandeExcuted(VideoFormatModel obj)
        {
            Process p = new Process();
            p.StartInfo.FileName = "explorer";
            p.StartInfo.Arguments = "/select,\"" + obj.VideoSource + "\"";
            p.Start();
            p.Dispose();
        }

        /// <summary>
        /// Same as above, but for SavedFileSource, which ProcessVideo sets once a conversion
        /// completes.
        /// </summary>
        private void OpenFolderCommandExcuted(VideoFormatModel obj)
        {
            Process p = new Process();
            p.StartInfo.FileName = "explorer";
            p.StartInfo.Arguments = "/select,\"" + obj.SavedFileSource + "\"";
            p.Start();
            p.Dispose();
        }

        /// <summary>
        /// Opens a non-modal player window on the source file, not the converted one.
        /// </summary>
        private void OpenCommandExcuted(VideoFormatModel model)
        {
            var video = new VideoPlayWindow(model.VideoSource);
            video.Show();
        }

        /// <summary>
        /// Only removes the row from the list. A conversion already running for it continues,
        /// because ProcessVideo holds its own reference to the model.
        /// </summary>
        private void DeleteItemCommandExcuted(VideoFormatModel model)
        {
            VideoFormats.Remove(model);
        }

        private void ClearCommandExcuted()
        {
            VideoFormats.Clear();
        }

        /// <summary>
        /// The list of unconverted items is taken on the UI thread before the task starts, so files
        /// added afterwards are not part of this batch.
        /// </summary>
        private void StartForamtCommandExcuted()
        {
            Messenger.Default.Send<bool>(false, MessengerHelper.NoCanFormatModelToken);
            var formats = VideoFormats.Where(v => !v.IsFormated).ToList();
            ConcurrentQueue<VideoFormatModel> queue = new ConcurrentQueue<VideoFormatModel>(formats);
            //禁用掉视频的格式化与开始格式化功能
            foreach (var item in formats)
            {
                // Both flags are cleared for the batch. ProcessVideo sets Enable back to true on
                // completion but never restores CanFormat.
                item.Enable = false;
                item.CanFormat = false;
            }


            Task.Run(() =>
            {
                // Three slots each run a task that takes at most one item. The CountdownEvent
                // starts at the item count and drops by one per finished item. Example with 5
                // items: the first three tasks take items 1 to 3. Each time a slot finishes, the
                // loop below refills it with a task that takes the next item. The batch ends after
                // the fifth signal.
                int taskCount = 3;
                int totalCount = formats.Count;
                // With no pending items the count is zero and the event is already set. The loop
                // below then runs one pass with idle tasks and exits.
                var cde = new CountdownEvent(totalCount);
                var tasks = new Task[taskCount];
                for (int i = 0; i < taskCount; i++)
                {
                    tasks[i] = Task.Factory.StartNew(() =>
                    {
                        // A worker that finds the queue empty, or loses the TryDequeue race, ends
                        // without signaling. Signals therefore match the number of items taken
                        // exactly.
                        if (!queue.IsEmpty)
                        {
                            if (queue.TryDequeue(out var format))
                            {
                                try
                                {
                                    this.ProcessVideo(format);
                                }
                                finally
                                {
                                    // The signal sits in finally so that a throwing conversion
                                    // still counts. Without it cde would never reach zero and the
                                    // loop would spin forever.
                                    cde.Signal();
                                }
                            }
                        }
                    });
                }

                // WaitAny returns the first finished slot, which is refilled immediately. Once the
                // queue drains, the refilled tasks end at once, so the loop polls every 100 ms
                // until the last in-flight items signal. cde.Wait(0) checks the count without
                // blocking.
                do
                {
                    int index = Task.WaitAny(tasks);

                    //重新定义任务被释放的线程
                    tasks[index] = Task.Factory.StartNew(() =>
                    {
                        if (!queue.IsEmpty)
                        {
                            if (queue.TryDequeue(out var format))
                            {
                                try
                                {
                                    this.ProcessVideo(format);
                                }
                                finally
                                {
                                    cde.Signal();
                                }
                            }
                        }
                    });
                    Thread.Sleep(100);
                } while (!cde.Wait(0));


                // Sent from the background task only after every item has been counted, whether it
                // succeeded or failed.
                Messenger.Default.Send<bool>(true, MessengerHelper.CanFormatModelToken);
            });
        }

        /// <summary>
        /// 格式化视频并对进度修改
        /// </summary>
        private void ProcessVideo(VideoFormatModel format)
        {
            // The localized "Processing" text is read once and reused in every progress update.
            string processing = LanguageHelper.GetValue("Processing");
            Application.Current.Dispatcher.Invoke(() =>
            {
                format.CurrentStatus = processing;
            });

            // The callback receives elapsed media time, and the percentage is elapsed seconds
            // divided by Duration seconds. Example: 30 s of a 120 s video gives 25, shown as the
            // processing text, two spaces and "25.00%". Zero reports are ignored.
            CmdVideoFormatHelper formatHelper = new CmdVideoFormatHelper(format, (progress) =>
            {
                if (progress != TimeSpan.Zero)
                {
                    double progressValue = progress.TotalSeconds / format.Duration.TotalSeconds * 100;
                    // Dispatcher.Invoke blocks the worker until the UI has applied each progress
                    // update.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        format.Progress = progressValue;
                        format.CurrentStatus = processing + "  " + progressValue.ToString("0.00") + "%";
                    });
                }

            });

            //执行视频的格式化
            formatHelper.RunVideoFormat(FilePath,out var outFilePath);

            // Runs after RunVideoFormat returns the output path. IsFormated makes later batches
            // skip this item, and SavedFileSource is what OpenFolderCommand selects in explorer.
            Application.Current.Dispatcher.Invoke(() =>
            {
                format.Enable = true;
                format.Progress = 100;
                format.CurrentStatus = LanguageHelper.GetValue("Completed");
                format.IsFormated = true;
                format.SavedFileSource = outFilePath;
            });
        }

        /// <summary>
        /// A folder picker. If it is cancelled, FilePath is left as it was.
        /// </summary>
        private void OutPutFolderCommandExcuted()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            if (dialog.ShowDialog()== CommonFileDialogResult.Ok)
            {
                FilePath = dialog.FileName;
            }

        }

        /// <summary>
        /// Each target-format command delegates to OpenVideo, which decides the accepted input
        /// types and records the target on every added item.
        /// </summary>
        private void MP4CommandExcuted()
        {
            OpenVideo(FormatEnum.mp4);
        }
        private void MKVCommandExcuted()
        {
            OpenVideo(FormatEnum.mkv);
        }

        private void GIFCommandExcuted()
        {
            OpenVideo(FormatEnum.gif);
        }

        private void WebMCommandExcuted()
        {
            OpenVideo(FormatEnum.webm);
        }

        private void AVICommandExcuted()
        {
            OpenVideo(FormatEnum.avi);
        }

        private void FLVCommandExcuted()
        {
            OpenVideo(FormatEnum.flv);
        }

        private void MOVCommandExcuted()
        {
            OpenVideo(FormatEnum.mov);
        }

        private void VOBCommandExcuted()
        {
            OpenVideo(FormatEnum.vob);
        }

        /// <summary>
        /// The filter depends on the target. A webm target offers only .avi, an flv target adds
        /// .gif to the list, and every other target offers the six extensions in the else branch.
        /// </summary>
        private void OpenVideo(FormatEnum formatEnum)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (formatEnum == FormatEnum.webm)
            {
                dialog.Filter = "视频文件|*.avi";
            }
            else if (formatEnum == FormatEnum.flv)
            {
                dialog.Filter = "视频文件|*.gif;*.mp4;*.avi;*.mkv;*.webm;*.flv;*.mov";
            }
            else
            {
                dialog.Filter = "视频文件|*.mp4;*.avi;*.mkv;*.webm;*.flv;*.mov";
            }

            dialog.Multiselect = true;
            if (dialog.ShowDialog() == true)
            {
                // This message is sent on the UI thread before loading starts. Its counterpart,
                // value 2, is sent at the end of the task.
                Messenger.Default.Send<int>(1, RegisterTokenHelper.OpenWaittingToken);
                Task.Run(() =>
                {
                    // Models are built from the dialog's parallel arrays. Id is the index within
                    // this selection, so it restarts at 0 on each open and can repeat across
                    // openings.
                    List<VideoFormatModel> list = new List<VideoFormatModel>();
                    for (int i = 0; i < dialog.FileNames.Length; i++)
                    {
                        list.Add(new VideoFormatModel()
                        {
                            Id = i,
                            Title = dialog.SafeFileNames[i],
                            VideoSource = dialog.FileNames[i],
                            FormatEnum = formatEnum,
                            CurrentStatus=LanguageHelper.GetValue("Waiting")
                        });
                    }

                    ConcurrentQueue<VideoFormatModel> queue = new ConcurrentQueue<VideoFormatModel>(list);
                    int taskCount = 3;
                    // Same as list.Count, so the countdown matches the number of queued models.
                    int totalCount = dialog.FileNames.Length;
                    var cde = new CountdownEvent(totalCount);
                    var tasks = new Task[taskCount];

                    for (int i = 0; i < taskCount; i++)
                    {
                        tasks[i] = Task.Factory.StartNew(() =>
                        {
                            if (!queue.IsEmpty)
                            {
                                if (queue.TryDequeue(out var model))
                                {
                                    try
                                    {
                                        this.AddFormatVideo(model);
                                    }
                                    finally
                                    {
                                        cde.Signal();
                                    }
                                }
                            }
                        });
                    }

                    // Same slot-refill and countdown loop as the batch conversion. Every queued
                    // file is probed and added before the loading message ends.
                    do
                    {
                        int index = Task.WaitAny(tasks);
                        //重新定义任务被释放的线程
                        tasks[index] = Task.Factory.StartNew(() =>
                        {
                            if (!queue.IsEmpty)
                            {
                                if (queue.TryDequeue(out var model))
                                {
                                    try
                                    {
                                        this.AddFormatVideo(model);
                                    }
                                    finally
                                    {
                                        cde.Signal();
                                    }
                                }
                            }
                        });
                        Thread.Sleep(100);
                    } while (!cde.Wait(0));


                    // Sends the end-of-loading message from the UI thread after all files are
                    // counted, including any whose probing threw.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Messenger.Default.Send<int>(2, RegisterTokenHelper.OpenWaittingToken);
                    });
                });
            }
        }

        /// <summary>
        /// Runs on a worker thread. Model properties are filled before the model joins the bound
        /// collection, so only the Add needs the dispatcher.
        /// </summary>
        private void AddFormatVideo(VideoFormatModel model)
        {
            // The thumbnail is 256 wide and 256 * 9 / 16 = 144 high in integer math, a 16:9 box.
            int bmpSize = 256;
            VideoCmdHelper.GetVideoDuration(model.VideoSource, out var time, out var rate, out var bitsrate);
            model.Duration = time;


            //比特率获取，把比特流*时间/8换算为大小
            if (!string.IsNullOrWhiteSpace(bitsrate) && double.TryParse(bitsrate, out var size))
            {
                // Example: bitsrate "1000" for 60 s gives 1000 * 60 / 8 = 7500. That is over 1000,
                // so it becomes 7500 / 1024 ≈ 7.32 and is shown as "7.32M". Values of 1000 or less
                // keep a "k" suffix unscaled. A blank or unparsable bitsrate leaves BitRate unset.
                size = (size * time.TotalSeconds) / 8;
                if (size >1000)
                {
                    size = size / 1024;
                    model.BitRate = size.ToString("0.00") + "M";
                }
                else
                {
                    model.BitRate = size.ToString("0.00") + "k";
                }
            }
            

           
            // Builds the thumbnail for the source file at the size above. The image is returned
            // through src.
            WindowsThumbnailProvider.BitmapToBitmapImage(model.VideoSource, 
                bmpSize, bmpSize * 9 / 16, 
                ThumbnailOptions.None, out var src);
            model.ImageSource = src;
            model.Rate = rate;
            Application.Current.Dispatcher.Invoke(() =>
            {
                VideoFormats.Add(model);
            });


        }

        /// <summary>
        /// Bound by the view, one per target format. All are assigned once in the constructor.
        /// </summary>
        public RelayCommand MP4Command { get; private set; }

        public RelayCommand MKVCommand { get; private set; }

        public RelayCommand GIFCommand { get; private set; }

        public RelayCommand WebMCommand { get; private set; }

        public RelayCommand AVICommand { get; private set; }

        public RelayCommand FLVCommand { get; private set; }

        public RelayCommand MOVCommand { get; private set; }

        public RelayCommand VOBCommand { get; private set; }
        public RelayCommand OutPutFolderCommand { get; private set; }
        public RelayCommand StartForamtCommand { get; private set; }
        public RelayCommand ClearCommand { get; private set; }

        /// <summary>
        /// OpenCommand and OpenFolderCommand keep public setters, unlike the other item commands.
        /// </summary>
        public RelayCommand<VideoFormatModel> OpenCommand { get; set; }
        public RelayCommand<VideoFormatModel> OpenFolderCommand { get; set; }
        public RelayCommand<VideoFormatModel> DeleteItemCommand { get; private set; }
        public RelayCommand<VideoFormatModel> OpenOriginFileCommand { get; private set; }
        public RelayCommand<VideoFormatModel> FormatCommand { get; private set; }


        /// <summary>
        /// Created on first read, so VideoFormats is never null for bindings or handlers.
        /// </summary>
        private ObservableCollection<VideoFormatModel> videoFormats;
        public ObservableCollection<VideoFormatModel> VideoFormats
        {
            get
            {
                if (videoFormats == null)
                {
                    videoFormats = new ObservableCollection<VideoFormatModel>();
                }
                return videoFormats;
            }
            set { Set(ref videoFormats, value); }
        }

        /// <summary>
        /// 文件类型转换后目录
        /// </summary>
        private string filePath;

        /// <summary>
        /// A blank path falls back to ValueBase.ForamtVideoDirectory and caches it. Setting an
        /// empty or whitespace path therefore yields the default on the next read. The setter
        /// raises PropertyChanged even when the value is unchanged.
        /// </summary>
        public string FilePath
        {
            get {
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    filePath = ValueBase.ForamtVideoDirectory;
                }
                return filePath;
            }
            set
            {
                filePath = value;
                RaisePropertyChanged(nameof(FilePath));
            }
        }
    }
}
