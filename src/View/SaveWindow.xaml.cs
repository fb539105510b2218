/*
 * Code-behind for a save-settings dialog. On load it fills four combo boxes (container format,
 * video codec, frame rate and resolution) from key/display dictionaries and selects a default in
 * each. Callers prefill the file name and the width and height text boxes through SetFileName and
 * SetRate. Picking the last resolution entry switches IsCustomResolutionRate on the shared
 * JoinSave view model. Typed text is filtered to digits, dots and minus signs, and pressing the
 * mouse on the window drags it.
 */
using FormatFactory.ViewModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace FormatFactory.View
{
    /// <summary>
    /// SaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SaveWindow : Window
    {
      
        public SaveWindow()
        {
            InitializeComponent();
            // The lists are filled in the Loaded handler rather than here, so they are populated
            // once the window has loaded.
            this.Loaded += SaveWindow_Loaded;         
        }

        private void SaveWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Each combo box lists the pairs of its dictionary and shows each pair's Value through
            // DisplayMemberPath.
            var fileStyle = new Dictionary<string, string>
                {
                    { "mp4","MP4" },
                    { "MKV","MKV" },
                    { "AVI","AVI" },
                    { "WEBM","WEBM" },
                };
            this.cmbFileStyle.ItemsSource = fileStyle;
            this.cmbFileStyle.SelectedValue = "Key";
            this.cmbFileStyle.DisplayMemberPath = "Value";
            // SelectedIndex sets the default selection that the window opens with; here it is the
            // first pair.
            this.cmbFileStyle.SelectedIndex = 0;

            var VideoStyle = new Dictionary<string, string>
                {
                     {  "H264","H264" },
                     {  "Mpeg4","Mpeg4" },
                     {  "Motion JPEG","Motion JPEG" },
                };
            this.cmbVideoStyle.ItemsSource = VideoStyle;
            this.cmbVideoStyle.SelectedValue = "Key";
            this.cmbVideoStyle.DisplayMemberPath = "Value";
            this.cmbVideoStyle.SelectedIndex = 0;
            var frameRate = new Dictionary<string, string>
                {
                     {  "5","5" },
                     {  "10","10" },
                     {  "12","12" },
                     {  "15","15" },
                     {  "25","25" },
                     {  "30","30" },
                     {  "50","50" },
                     {  "60","60" },
                };
            this.cmbFrameRate.ItemsSource = frameRate;
            this.cmbFrameRate.SelectedValue = "Key";
            this.cmbFrameRate.DisplayMemberPath = "Value";
            // Index 5 is the sixth pair, which in the listed order 5, 10, 12, 15, 25, 30 is the 30
            // entry.
            this.cmbFrameRate.SelectedIndex = 5;

            // The last pair must stay last, because cmbResolutionRate_SelectionChanged treats the
            // final index as the custom-size choice.
            var resolution = new Dictionary<string, string>
                {
                    {  "原始大小","原始大小" },
                    {  "320x240","320x240(QVGA)" },
                    {  "352x288","352x288(CIF)" },
                    {  "400x240","400x240(WQVGA)" },
                    {  "400x300","400x300" },
                    {  "480x320","480x320" },
                    {  "480x360","480x360" },
                    {  "480x272","480x272" },
                    {  "512x288","512x288" },
                    {  "512x384","512x384" },
                    {  "576x432","576x432" },
                    {  "640x360","640x360" },
                    {  "640x480","640x480" },
                    {  "720x480","720x480" },
                    {  "800x480","800x480" },
                    {  "800x600","800x600" },
                    {  "1024x768","1024x768" },
                    {  "自定义","自定义" },
                };
            this.cmbResolutionRate.ItemsSource = resolution;
            this.cmbResolutionRate.SelectedValue = "Key";
            this.cmbResolutionRate.DisplayMemberPath = "Value";
            this.cmbResolutionRate.SelectedIndex = 0;
           
        }



        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        public void SetFileName(string fileName)
        {
            this.txtFileName.Text = fileName;
        }

        /// <summary>
        /// Copies the caller's text into the boxes as given, without any parsing or range check.
        /// </summary>
        public void SetRate(string widthRate, string heightRate)
        {
            this.txtWidthRate.Text = widthRate;
            this.txtHeightRate.Text = heightRate;
        }

        private void cmbResolutionRate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

            // Only the final entry turns custom resolution on: with the 18 pairs above, index 17
            // sets true and every other index, including the default 0, sets false.
            App.Locator.JoinSave.IsCustomResolutionRate = cmbResolutionRate.SelectedIndex == cmbResolutionRate.Items.Count - 1;
            
        }

        private void txtWidthRate_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of characters other than digits, '.' and '-', and
            // setting Handled drops that input, so '7' or '-' goes through while 'a' is rejected;
            // order is not checked, so '1.-2' can be typed.
            var reg = new Regex("[^0-9.-]+");
            e.Handled = reg.IsMatch(e.Text);
        }
    }
}
