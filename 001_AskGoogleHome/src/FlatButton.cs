using Xamarin.Forms;

namespace AskGoogleHome
{
    /// <summary>
    /// A button drawn without inner padding by the platform's FlatButtonRenderer.
    /// </summary>
    public class FlatButton : Button
    {
    }
}
