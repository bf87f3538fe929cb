// Stand-in for the HandyControl package, which NuGet does not serve here: the one control that
// QualeTo uses from it, under its XML namespace. It is WPF's own text box.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Controls
{
    public class TextBox : System.Windows.Controls.TextBox
    {
    }
}
