using System.Windows.Controls;

namespace FormatFactory.Controls
{
    /// <summary>
    /// The name and folder of a cut, asked before it runs.
    /// </summary>
    public partial class CutSetting : UserControl
    {
        public CutSetting()
        {
            InitializeComponent();
        }
    }
}
