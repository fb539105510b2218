/*
 * Backs a notification balloon for a finished file. Message falls back to a localized text when
 * blank, FileName holds the file's path, and OpenCommandFile opens Explorer with that file
 * selected.
 */
using System.Diagnostics;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using FormatFactory.Utility;
using MaterialDesignThemes.Wpf;
using FormatFactory.Controls;

namespace FormatFactory.ViewModel
{
    public class FancyBalloonViewModel : ViewModelBase
    {
        private string message;
        private string fileName;
        private DateTime time;

        public FancyBalloonViewModel()
        {
            OpenCommandFile = new RelayCommand(OpenCommandFileExcuted);
        }

        private void OpenCommandFileExcuted()
        {
            // The path is wrapped in quotes so that one containing spaces reaches the /select
            // switch as a single argument.
            ProcessStartInfo psi = new ProcessStartInfo
            {
                FileName = "explorer",
                Arguments = "/select,\"" + FileName + "\""
            };

            Process proc = new Process { StartInfo = psi };
            proc.Start();
            // Dispose frees only this Process object; the Explorer window it started keeps
            // running.
            proc.Dispose();
        }

        public string Message
        {
            get
            {
                // The localized fallback is cached in the field without a change notification. A
                // blank value set later is replaced again on the next read.
                if (string.IsNullOrWhiteSpace(message)) {
                    message = LanguageHelper.GetValue("FancyBalloon");
                }
                return message;
            }
            set
            {
                message = value;
                RaisePropertyChanged("Message");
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
        /// Unlike the other properties, Time raises no change notification, so bindings won't see
        /// later assignments.
        /// </summary>
        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }

        public RelayCommand OpenCommandFile { get; set; }
    }

}
