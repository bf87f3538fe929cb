using System.Windows;
using System.Windows.Media;

namespace QualeTo.Util
{
    public static class ColorUtil
    {
        /// <summary>
        /// The brush under key in the application's resources.
        /// </summary>
        public static Brush GetResBrush(string key)
        {
            return (Brush)Application.Current.FindResource(key);
        }
    }
}
