// Stand-in for At2Tools.Media.Utilities.ImageUtils of the maker's At2Tools library (not available anywhere).
using System;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace At2Tools.Media.Utilities
{
    /// <summary>
    /// Images from the program's resources.
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// The image at the resource path (e.g. "Resources/Images/logo.png") of the entry assembly, frozen when asked.
        /// </summary>
        public static ImageSource getImageSourceFromResource(string path, bool freeze)
        {
            var assemblyName = Assembly.GetEntryAssembly().GetName().Name;
            var image = new BitmapImage(new Uri($"pack://application:,,,/{assemblyName};component/{path.TrimStart('/')}"));
            if (freeze)
                image.Freeze();
            return image;
        }
    }
}
