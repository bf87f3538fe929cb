using System.Windows.Media;
using System.Windows.Shapes;

namespace QualeTo.UserView
{
    /// <summary>
    /// A clickable icon: the cross that closes a dialog.
    /// </summary>
    public class IconView : ButtonView
    {
        public IconView()
        {
            Width = 32;
            Height = 32;
            Background = Brushes.Transparent;
            Content = new Path
            {
                Data = Geometry.Parse("M 10,10 L 22,22 M 22,10 L 10,22"),
                Stroke = Brushes.Gray,
                StrokeThickness = 2
            };
        }
    }
}
