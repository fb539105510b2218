/*
 * Registers the app's view models in MvvmLight's SimpleIoc container and exposes each one as a
 * property resolved through ServiceLocator. SimpleIoc returns its default instance, so bindings
 * share one view model per type. The locator also holds two panel-open flags for binding. It
 * listens for page numbers on NavToken and closes the cut or join player when navigation leaves
 * that player's page.
 */
using CommonServiceLocator;
using FormatFactory.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Unosquare.FFplayDotNet;
using Unosquare.FFplayDotNet.Core;

namespace FormatFactory.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator : ViewModelBase
    {
        /// <summary>
        /// The playlist panel starts open and the properties panel starts closed.
        /// </summary>
        bool m_IsPlaylistPanelOpen = true;
        public bool IsPlaylistPanelOpen
        {
            get
            {
                return m_IsPlaylistPanelOpen;
            }
            set
            {
                m_IsPlaylistPanelOpen = value;
                // The expression form raises the notification on every set, even when the value is
                // unchanged.
                RaisePropertyChanged(() => IsPlaylistPanelOpen);
            }
        }

        bool m_IsPropertiesPanelOpen = false;
        public bool IsPropertiesPanelOpen
        {
            get
            {
                return m_IsPropertiesPanelOpen;
            }
            set
            {
                m_IsPropertiesPanelOpen = value;
                RaisePropertyChanged(() => IsPropertiesPanelOpen);
            }
        }
        public ViewModelLocator()
        {
            // The provider must be set before any property below is read, because each getter goes
            // through ServiceLocator.Current.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SimpleIoc.Default.Register<MainViewModel>();       
            SimpleIoc.Default.Register<MoreViewModel>();
            SimpleIoc.Default.Register<ControllerPanelViewModel>();
            SimpleIoc.Default.Register<PlayListPanelViewModel>();
            SimpleIoc.Default.Register<PropertiesPanelViewModel>();
            SimpleIoc.Default.Register<JoinListPanelViewModel>();
            SimpleIoc.Default.Register<JoinSaveViewModel>();
            SimpleIoc.Default.Register<VideoForamtViewModel>();
            SimpleIoc.Default.Register<TaskbarIconViewModel>();


            // Registered with this locator as recipient. The int payload is a page id compared
            // against PageEnum values.
            Messenger.Default.Register<int>(this, MessengerHelper.NavToken, NavTokenExcuted);
        }

        /// <summary>
        /// A non-null media element in MediaHelper is treated as an open player. The panel view
        /// models are fetched from the container, so the instance that opened the player is the one
        /// closing it.
        /// </summary>
        private void NavTokenExcuted(int Id)
        {
            // The cut page keeps the cut player open and the join page the join player.
            if (MediaHelper.CutMediaElement != null && Id != (int)PageEnum.CutPage)
            {
                ControllerPanel.CloseCommandExcuted();
            }

            if (MediaHelper.JoinMediaElement != null && Id != (int)PageEnum.JoinPage)
            {
                JoinListPanel.CloseCommandExcuted();
            }
        }

        /// <summary>
        /// Every property resolves on each read, but SimpleIoc hands back the same default instance
        /// every time.
        /// </summary>
        public MainViewModel Main
        {
            get => ServiceLocator.Current.GetInstance<MainViewModel>();
        }

        public MoreViewModel More => ServiceLocator.Current.GetInstance<MoreViewModel>();

        public ControllerPanelViewModel ControllerPanel => ServiceLocator.Current.GetInstance<ControllerPanelViewModel>();

        public PlayListPanelViewModel PlayListPanel => ServiceLocator.Current.GetInstance<PlayListPanelViewModel>();

        public PropertiesPanelViewModel PropertiesPanel => ServiceLocator.Current.GetInstance<PropertiesPanelViewModel>();

        public JoinListPanelViewModel JoinListPanel => ServiceLocator.Current.GetInstance<JoinListPanelViewModel>();

        public JoinSaveViewModel JoinSave => ServiceLocator.Current.GetInstance<JoinSaveViewModel>();

        public VideoForamtViewModel VideoForam => ServiceLocator.Current.GetInstance<VideoForamtViewModel>();

        public TaskbarIconViewModel TaskbarIcon => ServiceLocator.Current.GetInstance<TaskbarIconViewModel>();




        /// <summary>
        /// The override does nothing and does not call the base Cleanup.
        /// </summary>
        public override void Cleanup()
        {
        }
    }
}
