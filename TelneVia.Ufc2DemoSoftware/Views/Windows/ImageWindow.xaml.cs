/*
 * Displays one image loaded from an application resource. The window binds to its own Image
 * property under a caller-supplied title.
 */
using System.Windows;
using At2Tools.Media.Utilities;

namespace TelneVia.Ufc2DemoSoftware.Views.Windows
{
    public partial class ImageWindow
    {
        public System.Windows.Media.ImageSource Image { get; }

        public ImageWindow(string title, string imageUrl)
        {
            Title = title;
            Image = ImageUtils.getImageSourceFromResource(imageUrl, true);
            InitializeComponent();
            // Setting the window itself as DataContext lets XAML bindings resolve Image.
            DataContext = this;
        }
    }
}
