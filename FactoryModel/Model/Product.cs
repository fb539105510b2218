using GalaSoft.MvvmLight;

namespace FactoryModel.Model
{
    /// <summary>
    /// Another product shown on the "more" page.
    /// </summary>
    public class Product : ObservableObject
    {
        private string title;
        private string description;
        private string imageSource;
        private string storeAddresss;

        public string Title { get => title; set => Set(ref title, value); }
        public string Description { get => description; set => Set(ref description, value); }
        public string ImageSource { get => imageSource; set => Set(ref imageSource, value); }
        /// <summary>
        /// MoreViewModel hands this string to Process.Start as it stands, so it must be something
        /// the shell can open.
        /// </summary>
        public string StoreAddresss { get => storeAddresss; set => Set(ref storeAddresss, value); }
    }
}
