/*
 * Backs a page that advertises other store apps and opens their store pages or a website. The
 * constructor wires three commands. OtherProducts is filled lazily: its getter calls
 * InitLoadOtherProducts on first read, which builds one Product per app with a localized title and
 * description, an image path and a store URI. OpenOtherProductCommand passes that URI to
 * Process.Start. Every launch handler swallows any exception from Process.Start, so a failed
 * launch changes nothing on screen.
 */
using FactoryModel.Model;
using FormatFactory.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using static System.Net.Mime.MediaTypeNames;

namespace FormatFactory.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class MoreViewModel : ViewModelBase
    {
        public MoreViewModel()
        {
            // Commands are created once per instance. Only OfficeWebsiteCommand keeps a public
            // setter, so a view could replace it.
            EvalutionCommand = new RelayCommand(EvalutionCommandExcuted);
            OpenOtherProductCommand = new RelayCommand<Product>(OpenOtherProductCommandExcuted);
            OfficeWebsiteCommand = new RelayCommand(OfficeWebsiteCommandExcuted);
        }

        /// <summary>
        /// Hands a web address to the shell through Process.Start. The empty catch means nothing is
        /// reported if no handler is registered or the launch fails.
        /// </summary>
        private void OfficeWebsiteCommandExcuted()
        {
            try
            {
                Process.Start("https://www.vendor.example/cn/");
            }
            catch
            {

            }
        }

        /// <summary>
        /// obj is the Product bound from the clicked list item. A null obj throws
        /// NullReferenceException inside the try, and the catch swallows it like any launch
        /// failure.
        /// </summary>
        private void OpenOtherProductCommandExcuted(Product obj)
        {
            try
            {
                Process.Start(obj.StoreAddresss);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens this app's own store page through the ms-windows-store URI scheme. It uses the
        /// same product id as the format_name entry in InitLoadOtherProducts.
        /// </summary>
        private void EvalutionCommandExcuted()
        {
            try
            {
                Process.Start("ms-windows-store://pdp/?productid=FORMAT_PRODUCT_ID");
            }
            catch
            {

            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void InitLoadOtherProducts()
        {
            //其他产品
            OtherProducts = new ObservableCollection<Product>()
            {
                new Product()
                {
                    // Text is resolved through LanguageHelper when this method runs, so the list
                    // keeps the language that was active when it was first built. Each call
                    // replaces the whole collection with a new nine-item one through the
                    // OtherProducts setter, which raises PropertyChanged.
                    Title=LanguageHelper.GetValue("memoEdit_name"),
                    Description=LanguageHelper.GetValue("memoEdit_description"),
                    ImageSource = "/Resource/Image/memo_icon.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=MEMO_PRODUCT_ID"
                },
                new Product()
                {
                    Title=LanguageHelper.GetValue("pdf_name"),
                    Description=LanguageHelper.GetValue("pdf_description"),
                    ImageSource = "/Resource/Image/pdf_icon.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=PDF_PRODUCT_ID"
                },
                new Product()
                {
                    Title=LanguageHelper.GetValue("photo_name"),
                    Description=LanguageHelper.GetValue("photo_description"),
                    ImageSource = "/Resource/Image/photo_icon.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=PHOTO_PRODUCT_ID"
                },
                new Product()
                {
                    Title=LanguageHelper.GetValue("unzip_name"),
                    Description=LanguageHelper.GetValue("unzip_description"),
                    ImageSource = "/Resource/Image/unzip_icon.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=UNZIP_PRODUCT_ID"
                },
                new Product()
                {
                    Title=LanguageHelper.GetValue("screen_Name"),
                    Description=LanguageHelper.GetValue("screen_description"),
                    ImageSource = "/Resource/Image/video_icon.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=SCREEN_PRODUCT_ID"
                },
                new Product()
                {
                    Title=LanguageHelper.GetValue("format_name"),
                    Description=LanguageHelper.GetValue("format_description"),
                    ImageSource = "/Resource/Image/format_icon.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=FORMAT_PRODUCT_ID"
                },
                new Product()
                {
                    Title=LanguageHelper.GetValue("wallpaper_name"),
                    Description=LanguageHelper.GetValue("wallpaper_description"),
                    ImageSource = "/Resource/Image/wallpaper_icon.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=WALLPAPER_PRODUCT_ID"
                },
                new Product()
                {
                    Title=LanguageHelper.GetValue("screenShot_name"),
                    Description=LanguageHelper.GetValue("screenShot_description"),
                    ImageSource = "/Resource/Image/screenShot.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=SCREENSHOT_PRODUCT_ID"
                },
                new Product()
                {
                    Title=LanguageHelper.GetValue("player_name"),
                    Description=LanguageHelper.GetValue("player_description"),
                    ImageSource = "/Resource/Image/video_logo.png",
                    StoreAddresss="ms-windows-store://pdp/?productid=PLAYER_PRODUCT_ID"
                }

            };

        }


        /// <summary>
        /// Stays null until OtherProducts is first read or InitLoadOtherProducts is called
        /// directly.
        /// </summary>
        private ObservableCollection<Product> otherProducts;

        public ObservableCollection<Product> OtherProducts
        {
            get
            {
                // On first read the getter fills the list. InitLoadOtherProducts assigns through
                // the setter, so a change notification is raised from inside this getter.
                if (otherProducts == null)
                {
                    InitLoadOtherProducts();
                }
                return otherProducts;
            }
            // MvvmLight's Set stores the value and raises PropertyChanged only when the new
            // reference differs from the old one.
            set { Set(ref otherProducts, value); }
        }


        /// <summary>
        /// Both commands are bound by the view. OpenOtherProductCommand takes the Product as its
        /// command parameter.
        /// </summary>
        public RelayCommand EvalutionCommand { get; private set; }
        public RelayCommand<Product> OpenOtherProductCommand { get; private set; }

        /// <summary>
        /// 前往官网
        /// </summary>
        public RelayCommand OfficeWebsiteCommand { get; set; }

    }
}
