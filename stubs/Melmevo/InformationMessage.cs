// Stand-in for InformationMessage of the maker's Melmevo.WPF.Utilities library, which cannot be had: written from this program's calls.
namespace Melmevo.WPF.Utilities
{
    /// <summary>
    /// A message for the user, sent through the Messenger to the window that shows it.
    /// </summary>
    public class InformationMessage
    {
        public InformationMessage(string message, string title)
        {
            this.Message = message;
            this.Title = title;
        }

        public string Message { get; private set; }
        public string Title { get; private set; }
    }
}
