/*
 * Plays the recommendation quiz against the catalogue-backed film API: Session.Pick answers the
 * picture rounds with a Random and returns the winning genre, and the tests check the recommended
 * film, the No and Yes buttons, the pictures offered, taps that come too late and the alerts for a
 * failing API. The films offered come from Constantes.lstPelis, which the quiz fills from the
 * top-rated pages, so the tests compare it and the shown film with Session.Catalogue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace Modie.Tests
{
    public class RecommendationTests
    {
        [Fact]
        public void FivePicksRecommendAnEnglishFilmOfTheWinningGenre()
        {
            using var app = new Session();
            app.Do("tap lblRegularTest");
            int genre = app.Pick(new Random());

            Assert.StartsWith("== MainPage ==", app.Screen);
            Assert.Contains(genre, app.ShownFilm().genre_ids);
            // Every page was fetched, and only the English films were kept.
            Assert.Equal(Session.Catalogue.Count(f => f.original_language == "en"), Constantes.Constantes.lstPelis.Count);
            Assert.All(Constantes.Constantes.lstPelis, p => Assert.Equal("en", p.original_language));
        }

        [Fact]
        public void APickedPictureAndTheOneJustPassedOverAreNotOfferedAgain()
        {
            using var app = new Session();
            // Thirty quizzes, each with freshly drawn pictures, so the rule is checked over many
            // random draws rather than one.
            for (int quiz = 0; quiz < 30; quiz++)
            {
                app.Do("tap lblRegularTest");
                var picked = new List<string>();
                foreach (string name in new[] { "Gif2", "Gif", "Gif2", "Gif" })
                {
                    // The picture not tapped is read before the tap, since the tap replaces both
                    // pictures.
                    string passedOver = app.Shown(name == "Gif" ? "Gif2" : "Gif");
                    picked.Add(app.Shown(name));
                    app.Do("tap " + name);
                    // After each tap the two pictures differ, the one passed over is not offered
                    // again and no picture already picked comes back.
                    string[] offered = { app.Shown("Gif"), app.Shown("Gif2") };
                    Assert.NotEqual(offered[0], offered[1]);
                    Assert.DoesNotContain(passedOver, offered);
                    Assert.Empty(offered.Intersect(picked));
                }
                // Leaving for the menu lets the next quiz start from its first round.
                app.Do("tap lblBack");
            }
        }

        [Fact]
        public void TapsAfterTheFifthAnswerAreIgnoredWhileTheFilmsLoad()
        {
            using var app = new Session();
            app.Do("tap lblRegularTest");
            for (int round = 1; round < 5; round++)
                app.Do("tap Gif");

            // The fifth answer, then more taps on both pictures before the films have loaded.
            var navigation = (NavigationPage)app.Phone.App.MainPage;
            foreach (string name in new[] { "Gif", "Gif2", "Gif2", "Gif", "Gif" })
            {
                // Taps go straight to the recognizers instead of through Do, which would run the
                // app until idle after each one; this way all five land before the film loading
                // has run.
                var picture = navigation.CurrentPage.FindByName<View>(name);
                picture.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(picture);
            }
            // With no popup, "outside" does nothing but run the app until it rests, letting the
            // loading finish.
            Assert.StartsWith("== MainPage ==", app.Do("outside"));
            // Only one MainPage may have been pushed, however many extra taps came in.
            Assert.Single(navigation.Navigation.NavigationStack.OfType<MainPage>());
        }

        [Fact]
        public void AFilmApiThatFailsEndsTheQuizWithOneAlert()
        {
            // An unreachable host gives the server-error alert; a /4/ path reaches FilmApi, which
            // answers 404 for anything outside /3/movie, and that gives the general error alert.
            foreach (var (api, message) in new[]
            {
                (Session.UnreachableApi(), "Server Error. We are having some trouble, please try again later."),
                (Session.Api.Replace("/3/", "/4/"), "Something went wrong, please try again later.")
            })
            {
                using var app = new Session(api);
                Assert.Contains(message, app.Do("tap lblRegularTest"));
                Assert.StartsWith("== MenuPrincipalPage ==", app.Do("OK"));
                // No "-- " line means neither a popup nor an alert is left over.
                Assert.DoesNotContain("-- ", app.Screen);
            }
        }

        [Fact]
        public void TheRecommendationShowsTheFilmAndAtMostTenOfItsCast()
        {
            using var app = new Session();
            app.Do("tap lblRegularTest");
            app.Pick(new Random());

            Film film = app.ShownFilm();
            // The check of the cap of ten needs a longer cast, so the shown film must have more
            // than ten.
            Assert.True(film.cast.Length > 10);
            app.AssertShowsFilm(film);

            Assert.StartsWith("== MenuPrincipalPage ==", app.Do("tap lblBack"));
        }

        [Fact]
        public void NoShowsAnotherFilmAndFiveNoesOfferANewTest()
        {
            using var app = new Session();
            app.Do("tap lblRegularTest");
            int genre = app.Pick(new Random());
            var seen = new List<string> { app.Shown("lblTitulo") };

            for (int no = 1; no <= 5; no++)
            {
                // GrdNew stays hidden until the fifth No; each No must show an unseen film of the
                // same genre.
                Assert.Null(app.Shown("GrdNew"));
                app.Do("tap GrdNo");
                Assert.DoesNotContain(app.Shown("lblTitulo"), seen);
                Assert.Contains(genre, app.ShownFilm().genre_ids);
                seen.Add(app.Shown("lblTitulo"));
            }
            // After five Noes, No is hidden and GrdNew offers the test again.
            Assert.Null(app.Shown("GrdNo"));
            Assert.Contains("Would you like to take the test again?", app.Do("tap GrdNew"));
            app.Do("No");
            // Answering No to that alert brings the No button back and hides GrdNew.
            Assert.NotNull(app.Shown("GrdNo"));
            Assert.Null(app.Shown("GrdNew"));

            // Five more Noes reach the offer again, and this time Yes restarts the quiz.
            for (int no = 1; no <= 5; no++)
                app.Do("tap GrdNo");
            app.Do("tap GrdNew");
            Assert.StartsWith("== TestNormalPage ==", app.Do("Yes"));

            // The quiz starts over and again ends in films of its winning genre, whose list now
            // holds pages 26 to 50 twice.
            genre = app.Pick(new Random());
            for (int no = 1; no <= 5; no++)
            {
                string rejected = app.Shown("lblTitulo");
                app.Do("tap GrdNo");
                // In this round only a change from the film just rejected is asserted.
                Assert.NotEqual(rejected, app.Shown("lblTitulo"));
                Assert.Contains(genre, app.ShownFilm().genre_ids);
            }
        }

        [Fact]
        public void ASecondQuizFromTheMenuOffersEveryFilmOfItsGenreThenTheQuizAgain()
        {
            using var app = new Session();
            // A first quiz, then back to the menu, so the second quiz starts from the menu.
            app.Do("tap lblRegularTest");
            app.Pick(new Random());
            app.Do("tap lblBack");
            app.Do("tap lblRegularTest");
            int genre = app.Pick(new Random());

            var seen = new List<string>();
            // Bounded by the catalogue size so the loop ends even if no alert ever appears; it
            // taps whichever No button is shown.
            while (!app.Screen.Contains("-- alert") && seen.Count < Session.Catalogue.Count)
            {
                seen.Add(app.Shown("lblTitulo"));
                app.Do(app.Shown("GrdNo") != null ? "tap GrdNo" : "tap GrdNo2");
            }
            var films = Session.Catalogue.Where(f => f.original_language == "en" && f.genre_ids.Contains(genre));
            // Both lists are sorted, so display order doesn't matter, but a film shown twice or
            // missed fails the check.
            Assert.Equal(films.Select(f => f.original_title).OrderBy(t => t), seen.OrderBy(t => t));
            Assert.Contains("There are no more movies to show, please take the test again.", app.Screen);
            Assert.StartsWith("== TestNormalPage ==", app.Do("OK"));
        }

        [Fact]
        public void YesSavesTheFilmAndReturnsToTheMenu()
        {
            using var app = new Session();
            app.Do("tap lblRegularTest");
            app.Pick(new Random());
            Film film = app.ShownFilm();

            // The alert quotes the film's original_title, while the saved row keeps its title.
            Assert.Contains("Congrats, \"" + film.original_title + "\" will be added to your list", app.Do("tap GrdSi"));
            Assert.StartsWith("== MenuPrincipalPage ==", app.Do("OK"));
            var saved = Assert.Single(app.Saved());
            Assert.Equal((film.id, film.title, film.poster_path, film.vote_average), (saved.id, saved.title, saved.poster_path, saved.vote_average));
            // The two sizes are stored as 28 and compared to six decimal places.
            Assert.Equal(28, saved.titlesize, 6);
            Assert.Equal(28, saved.votesize, 6);
        }
    }
}
