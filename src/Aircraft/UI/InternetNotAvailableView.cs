/*
 * A dialog whose accept button only closes it.
 */
namespace Aircraft.UI
{
    public class InternetNotAvailableView : DialogBase
    {
        public void OnAcceptClick()
        {
            Close();
        }
    }
}
