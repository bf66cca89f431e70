/*
 * Drives the app from its main menu through a Session, tapping labels by name and checking the
 * page header or a label's text on the screen that comes next.
 */
using Xunit;

namespace Modie.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheMenuOpensEachPageAndTheAboutPopup()
        {
            using var app = new Session();
            Assert.StartsWith("== MenuPrincipalPage ==", app.Screen);

            Assert.StartsWith("== TestNormalPage ==", app.Do("tap lblRegularTest"));
            Assert.StartsWith("== MenuPrincipalPage ==", app.Do("tap lblBack"));
            // HowToPage is matched without its closing "==" because Screen adds ": " and the title
            // when a page shows a navigation bar with a title, as the My Movies header below does.
            Assert.StartsWith("== HowToPage", app.Do("tap lblHow"));
            Assert.StartsWith("== MenuPrincipalPage ==", app.Do("back"));
            Assert.StartsWith("== MisMovies: My Movies ==", app.Do("tap lblMyMovies"));
            // With nothing saved, My Movies is expected to show the empty-list label and not to
            // show the list at all.
            Assert.Equal("You have no items on your list", app.Shown("lblNoItems"));
            Assert.Null(app.Shown("lstViewMisMovies"));
            app.Do("back");

            // Only the popup's appearance and closing are checked; the last tap proves the menu
            // under the closed popup takes taps again.
            Assert.Contains("-- popup InfoPopUpPage --", app.Do("tap imgInfo"));
            Assert.DoesNotContain("-- popup", app.Do("outside"));
            Assert.StartsWith("== MisMovies", app.Do("tap lblMyMovies"));
        }

        [Fact]
        public void HowItWorksShowsTheFiveSteps()
        {
            using var app = new Session();
            app.Do("tap lblHow");
            Assert.Equal("1. First you need to take the test.", app.Shown("lblTitleStep1"));
            Assert.Equal("2. Let the algorithm work.", app.Shown("lblTitleStep2"));
            Assert.Equal("3. Pick your movie or search again.", app.Shown("lblTitleStep3"));
            Assert.Equal("4. Check out your movies.", app.Shown("lblTitleStep4"));
            Assert.Equal("5. Thats it.", app.Shown("lblTitleStep5"));
        }
    }
}
