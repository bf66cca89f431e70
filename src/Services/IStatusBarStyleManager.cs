/*
 * Declares operations for switching the status bar between light and dark themes and for setting
 * it up.
 */
namespace Modie.Services
{
    public interface IStatusBarStyleManager
    {
        void SetLightTheme();

        void SetDarkTheme();

        void SetStatusBar();
    }
}
