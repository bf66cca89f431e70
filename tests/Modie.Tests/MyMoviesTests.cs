/*
 * Checks the saved-films list: films are put straight into the database with Session.Save, then My
 * Movies is opened, rows are selected by index and the detail page, the delete alert and the two
 * ways a film lookup can fail are checked.
 */
using System.Linq;
using Xunit;

namespace Modie.Tests
{
    public class MyMoviesTests
    {
        [Fact]
        public void MyMoviesListsTheSavedFilmsAndARowOpensItsDetail()
        {
            using var app = new Session();
            Film first = Session.Catalogue[0], second = Session.Catalogue[1];
            // The list is expected in saving order, so row 0 is the first film and row 1 the
            // second.
            app.Save(first.id, second.id);

            app.Do("tap lblMyMovies");
            Assert.Null(app.Shown("lblNoItems"));
            Assert.Equal(new[] { first.title, second.title }, app.All("lblName"));
            app.Do("select 1");
            Assert.StartsWith("== MisMoviesDetail ==", app.Screen);
            Assert.Equal(second.original_title, app.Shown("lblTitulo"));
        }

        [Fact]
        public void TheSavedFilmShowsItsDetailsAndDeleteRemovesOnlyItsRow()
        {
            using var app = new Session();
            // A film with more than ten cast is picked so that AssertShowsFilm meets a cast longer
            // than the detail page shows.
            Film film = Session.Catalogue.First(f => f.cast.Length > 10);
            // The same id saved twice gives two rows, because DbMovies is keyed by its own
            // autoincrementing idRegistro; this lets the test prove that delete removes one row,
            // not every row of that film.
            app.Save(film.id, film.id);
            app.Do("tap lblMyMovies");
            app.Do("select 0");

            app.AssertShowsFilm(film);
            Assert.StartsWith("== MisMovies", app.Do("tap lblAtras"));

            app.Do("select 0");
            Assert.Contains("Are you sure you want to delete \"" + film.original_title + "\" from your movies?", app.Do("tap lblDelete"));
            // No closes the alert, leaves the detail page open and keeps both rows.
            Assert.StartsWith("== MisMoviesDetail ==", app.Do("No"));
            Assert.Equal(2, app.Saved().Count);

            app.Do("tap lblDelete");
            Assert.StartsWith("== MisMovies", app.Do("Yes"));
            Assert.Single(app.All("lblName"));
            Assert.Single(app.Saved());
        }

        [Fact]
        public void AFilmTheApiDoesNotKnowSaysSomethingWentWrong()
        {
            using var app = new Session();
            // FilmApi knows no film with this id and answers 404, which the app turns into the
            // general error alert.
            app.Save(99999);
            app.Do("tap lblMyMovies");

            Assert.Contains("Something went wrong, please try again later.", app.Do("select 0"));
            Assert.DoesNotContain("-- popup", app.Do("OK"));
        }

        [Fact]
        public void AnApiThatCannotBeReachedSaysServerError()
        {
            // Here no server answers at all, which the app reports with a different message than
            // the 404 case.
            using var app = new Session(Session.UnreachableApi());
            app.Save(Session.Catalogue[0].id);
            app.Do("tap lblMyMovies");

            Assert.Contains("Server Error. We are having some trouble, please try again later.", app.Do("select 0"));
            Assert.DoesNotContain("-- popup", app.Do("OK"));
        }
    }
}
