using GalaSoft.MvvmLight;

namespace FormatFactory.ViewModel
{
    /// <summary>
    /// The clip properties panel, which no view shows yet (ViewModelLocator.IsPropertiesPanelOpen).
    /// </summary>
    public class PropertiesPanelViewModel : ViewModelBase
    {
    }
}
