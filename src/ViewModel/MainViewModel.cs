using FormatFactory.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows.Controls;

namespace FormatFactory.ViewModel
{
    /// <summary>
    /// The page the main window shows.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private Page currentPage;

        public MainViewModel()
        {
            NavigateCommand = new RelayCommand<Page>(page => CurrentPage = page);
            CurrentPage = PageNavigateHelper.MainPage;
        }

        /// <summary>
        /// Opens the page given as parameter.
        /// </summary>
        public RelayCommand<Page> NavigateCommand { get; private set; }

        /// <summary>
        /// Each page opened is announced under NavToken with its PageEnum id (-1 for a page outside
        /// PageEnum), so that the players of the pages left close; the settings page is also told
        /// under PageNavigate, to show the saved settings.
        /// </summary>
        public Page CurrentPage
        {
            get => currentPage;
            set
            {
                Set(ref currentPage, value);
                Messenger.Default.Send(Enum.TryParse(value.GetType().Name, out PageEnum id) ? (int)id : -1, MessengerHelper.NavToken);
                if (value == PageNavigateHelper.SettingPage)
                {
                    Messenger.Default.Send(true, MessengerHelper.PageNavigate);
                }
            }
        }
    }
}
