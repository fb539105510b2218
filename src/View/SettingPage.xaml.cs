/*
 * Settings page for the UI language, the send option, the exit option and the project folder.
 * LoadLanguage rebuilds the language combo and the static languageDic and reloads the other
 * controls from ValueBase. It runs on load, on each PageNavigate message, on cancel and after
 * confirm. Confirm stores the folder in ValueBase and two view models, then applies the language
 * and flags, reloads the page and reports the result in a message box.
 */
using FormatFactory.Utility;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValueBase = FactoryService.Util.ValueBase;
using WpfMessageBox = System.Windows.MessageBox;
namespace FormatFactory.View
{
    /// <summary>
    /// SettingPage.xaml 的交互逻辑
    /// </summary>
    public partial class SettingPage : Page
    {
        private List<string> languages = new List<string>() { "zh-cn", "zh-TW", "zh-HK", "en-US", "en-GB", "ja-JP", "ko-KR",
        "ru-RU", "de-DE", "es-ES", "fr-FR", "pt-PT", "ar-SD", "th-TH", "vi-VN"};
        /// <summary>
        /// Static, so every instance shares it; each LoadLanguage replaces it with a map from
        /// display name to region code, which confirm uses to turn the selected text back into a
        /// code.
        /// </summary>
        private static Dictionary<string, string> languageDic = null;
        public SettingPage()
        {
            InitializeComponent();
            Loaded += SettingPage_Loaded;
            //启动消息监听
            Messenger.Default.Register<bool>(this, MessengerHelper.PageNavigate, RefreshLanguage, false);
        }

        private void RefreshLanguage(bool obj)
        {
            LoadLanguage();
        }

        private void SettingPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Invoke runs LoadLanguage on the application dispatcher at Loaded priority and waits
            // for it to finish.
            Application.Current.Dispatcher.Invoke(() =>
            {
                LoadLanguage();
            }, System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private void LoadLanguage()
        {
            List<UserLanguageModel> userLanguages = UserLanguageExtend.GetLanguageList<UserLanguageEnum>().ToList();
            languageDic = new Dictionary<string, string>();
            // Clearing first matters because LoadLanguage runs repeatedly; without it each call
            // would append another full set of names.
            cmbLanguage.Items.Clear();
            string language = LanguageHelper.Getlanguage;
            foreach (UserLanguageModel item in userLanguages)
            {
                // Two languages with the same DisplayName would make Add throw. The comparison
                // below ignores case, so a stored 'zh-CN' matches 'zh-cn'; if nothing matches, the
                // combo is left without a selection.
                languageDic.Add(item.DisplayName, item.RegionCode);
                cmbLanguage.Items.Add(item.DisplayName);
                if (item.RegionCode.ToLower() == language.ToLower())
                {
                    cmbLanguage.SelectedItem = item.DisplayName;
                }
            }
            this.chbSend.IsChecked = ValueBase.IsSend;
            // The label follows the check box state here, and the Checked and Unchecked handlers
            // keep it in sync after the user toggles it.
            if (this.chbSend.IsChecked == true)
            {
                txtSend.Text = LanguageHelper.GetValue("CloseSend");
            }
            else
            {
                txtSend.Text = LanguageHelper.GetValue("OpenSend");
            }
            radioExit.IsChecked = ValueBase.IsExit;
            txtFileFolder.Text = ValueBase.ProjectFileFolder;
        }

        private void chbSend_Checked(object sender, RoutedEventArgs e)
        {
            txtSend.Text = LanguageHelper.GetValue("CloseSend");
        }

        private void chbSend_Unchecked(object sender, RoutedEventArgs e)
        {
            txtSend.Text = LanguageHelper.GetValue("OpenSend");
        }
        /// <summary>
        /// 文件夹选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            // Only an Ok result changes the text box; nothing is stored until confirm.
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                this.txtFileFolder.Text = dialog.FileName;
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel discards unsaved edits by reloading every control from the stored values.
            LoadLanguage();
        }
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            bool success = true;
            try
            {
                // Steps run in order and stop at the first exception, so the folder may already be
                // saved when a later step fails, such as the lookup of an empty language
                // selection.
                ValueBase.SetFolder(this.txtFileFolder.Text);
                App.Locator.ControllerPanel.FolderName = this.txtFileFolder.Text;
                App.Locator.JoinSave.FolderName = this.txtFileFolder.Text;
                var regionCode = languageDic[cmbLanguage.SelectedItem.ToString()];
                ValueBase.SetLanguage(regionCode);
                ValueBase.IsExit = this.radioExit.IsChecked == true;
                ValueBase.IsSend = this.chbSend.IsChecked == true;
                LanguageHelper.LanguageSetting(regionCode);
                if (chbSend.IsChecked == true)
                {
                    txtSend.Text = LanguageHelper.GetValue("CloseSend");
                }
                else
                {
                    txtSend.Text = LanguageHelper.GetValue("OpenSend");
                }
            }
            catch (Exception)
            {
                success = false;
            }
            // These run whether or not saving succeeded, so the page redisplays the stored values
            // afterwards.
            LoadLanguage();
            App.Locator.More.InitLoadOtherProducts();
            var title = LanguageHelper.GetValue("SaveSetting");
            var content = success ? LanguageHelper.GetValue("Success") : LanguageHelper.GetValue("Failed");
            WpfMessageBox.Show(title + content, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void btnSoft_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any failure to launch the store URI is swallowed, and the button then does
                // nothing.
                Process.Start("ms-windows-store://publisher/?name=Example Publisher");
            }
            catch { }
        }

        private void btnMark_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("ms-windows-store://pdp/?productid=YOUR_PRODUCT_ID");
            }
            catch { }
        }
    }
}
