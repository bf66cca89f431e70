using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Modie.Consola;
using Modie.Models;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Modie.Tests
{
    public record Film(int id, string title, string original_title, string original_language, int[] genre_ids,
        double vote_average, string release_date, int runtime, string overview, string poster_path, string[] cast);

    /// <summary>
    /// The app on the console phone, as after a fresh start, with a new database and the film API
    /// stand-in.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public static readonly string Api = Tmdb.FilmApi.Start();

        /// <summary>
        /// An API base on a port of this machine where nothing listens.
        /// </summary>
        public static string UnreachableApi()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return $"http://127.0.0.1:{closedPort}/3/";
        }

        public static readonly List<Film> Catalogue =
            JsonSerializer.Deserialize<List<Film>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json")));

        // The scored genres in the order ObtenerGeneroGanador tests them.
        static readonly (int Id, Func<ObjetoGif, int> Score)[] Genres =
        {
            (28, g => g.accion), (12, g => g.adventure), (35, g => g.comedy), (80, g => g.crime),
            (18, g => g.drama), (14, g => g.fantasy), (27, g => g.horror), (9648, g => g.mystery),
            (10749, g => g.romance), (878, g => g.sci), (53, g => g.thriller)
        };

        public readonly string DbPath = Path.Combine(Path.GetTempPath(), "modie-test-" + Guid.NewGuid() + ".db3");
        public readonly Phone Phone;
        public string Screen { get; private set; }

        public Session(string api = null)
        {
            Constantes.Constantes.UrlApi = api ?? Api;
            Constantes.Constantes.lstPelis.Clear();
            while (PopupNavigation.Instance.Pages.Count > 0)
                PopupNavigation.Instance.PopAsync();
            Phone = new Phone(DbPath);
            Screen = Phone.Screen();
        }

        public string Do(string command)
        {
            Assert.Null(Phone.Do(command));
            return Screen = Phone.Screen();
        }

        /// <summary>
        /// What the named element shows, or null when it is not on the screen.
        /// </summary>
        public string Shown(string name) =>
            Screen.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l == "[" + name + "]" || l.StartsWith("[" + name + "] "))
                .Select(l => l.Substring(name.Length + 2).Trim()).FirstOrDefault();

        public List<string> All(string name) =>
            Screen.Split('\n').Where(l => l.StartsWith("[" + name + "] ")).Select(l => l.Substring(name.Length + 3).Trim()).ToList();

        public void Save(params int[] filmIds)
        {
            using var conn = new SQLiteConnection(DbPath);
            conn.CreateTable<DbMovies>();
            foreach (int id in filmIds)
                conn.Insert(new DbMovies { id = id, title = Catalogue.FirstOrDefault(f => f.id == id)?.title ?? "Lost film" });
        }

        public List<DbMovies> Saved()
        {
            using var conn = new SQLiteConnection(DbPath);
            conn.CreateTable<DbMovies>();
            return conn.Table<DbMovies>().ToList();
        }

        /// <summary>
        /// Picks one of the two pictures five times; returns the genre that the picks make win,
        /// ties going to the genre tested first.
        /// </summary>
        public int Pick(Random random)
        {
            var totals = new int[Genres.Length];
            for (int round = 0; round < 5; round++)
            {
                string name = random.Next(2) == 0 ? "Gif" : "Gif2";
                ObjetoGif picked = ListaGifs.listaObjetoGif.Single(g => g.gifsource == Shown(name));
                for (int i = 0; i < Genres.Length; i++)
                    totals[i] += Genres[i].Score(picked);
                Do("tap " + name);
            }
            return Genres[Array.IndexOf(totals, totals.Max())].Id;
        }

        /// <summary>
        /// The film page, MainPage or MisMoviesDetail, shows the film's details and at most ten
        /// of its cast, and the loading popup has gone.
        /// </summary>
        public void AssertShowsFilm(Film film)
        {
            Assert.Equal(film.original_title, Shown("lblTitulo"));
            Assert.Equal(film.vote_average.ToString(), Shown("lblRaiting"));
            Assert.Equal(film.release_date.Substring(0, 4), Shown("lblAno"));
            Assert.Equal(film.runtime + " min.", Shown("lblHora"));
            Assert.Equal(film.overview, Shown("lblDescripcion"));
            Assert.Equal("https://image.tmdb.org/t/p/w500" + film.poster_path, Shown("imgPoster"));
            Assert.Equal(film.cast.Take(10), All("lblNombreActor"));
            Assert.DoesNotContain("-- popup", Screen);
        }

        public Film ShownFilm() => Catalogue.Single(f => f.original_title == Shown("lblTitulo"));

        public void Dispose()
        {
            Phone.Dispose();
            File.Delete(DbPath);
        }
    }
}
