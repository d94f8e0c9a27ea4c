/*
 * Declares a single callback for showing or hiding progress display.
 */
namespace BGR.Interop.classes
{
    public interface IProgressWindow
    {
        void ShowProgress(bool bProgressVisible);
    }
}
