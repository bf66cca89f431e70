// Stand-in for the film web API (TMDB's version 3), which can't be reached here: a small HTTP
// server on 127.0.0.1 serving top-rated pages, film details and credits from catalogue.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Tmdb
{
    public static class FilmApi
    {
        /// <summary>
        /// Two films a page, where TMDB's top-rated list gives twenty, so a small catalogue still
        /// spans several pages.
        /// </summary>
        const int FilmsPerPage = 2;

        /// <summary>
        /// Starts the server on a free port and returns its API base, such as
        /// http://127.0.0.1:40000/3/.
        /// </summary>
        public static string Start()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "catalogue.json");
            List<JsonObject> films = JsonNode.Parse(File.ReadAllText(path)).AsArray()
                .Select(f => f.AsObject())
                .OrderByDescending(f => (double)f["vote_average"]).ThenBy(f => (int)f["id"])
                .ToList();

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    Answer(context, films);
                }
            });
            return $"http://127.0.0.1:{port}/3/";
        }

        static void Answer(HttpListenerContext context, List<JsonObject> films)
        {
            // /3/movie/top_rated, /3/movie/{id} or /3/movie/{id}/credits
            string[] parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            JsonNode body = null;
            if (parts.Length >= 3 && parts[0] == "3" && parts[1] == "movie")
            {
                // No api_key or language parameter is read, while TMDB refuses a request without a
                // key.
                if (parts.Length == 3 && parts[2] == "top_rated")
                {
                    int.TryParse(context.Request.QueryString["page"], out int page);
                    body = TopRated(films, Math.Max(page, 1));
                }
                else if (int.TryParse(parts[2], out int id) && films.FirstOrDefault(f => (int)f["id"] == id) is JsonObject film)
                {
                    if (parts.Length == 3)
                        body = Details(film);
                    else if (parts.Length == 4 && parts[3] == "credits")
                        body = Credits(film);
                }
            }

            int status = 200;
            if (body == null)
            {
                status = 404;
                body = new JsonObject
                {
                    ["status_code"] = 34,
                    ["status_message"] = "The resource you requested could not be found."
                };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json;charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JsonObject TopRated(List<JsonObject> films, int page)
        {
            var results = new JsonArray();
            foreach (JsonObject film in films.Skip((page - 1) * FilmsPerPage).Take(FilmsPerPage))
            {
                JsonObject result = Details(film);
                result.Remove("runtime");
                results.Add(result);
            }
            return new JsonObject
            {
                ["page"] = page,
                ["results"] = results,
                ["total_pages"] = (films.Count + FilmsPerPage - 1) / FilmsPerPage,
                ["total_results"] = films.Count
            };
        }

        static JsonObject Details(JsonObject film)
        {
            JsonObject details = film.DeepClone().AsObject();
            details.Remove("cast");
            return details;
        }

        static JsonObject Credits(JsonObject film)
        {
            var cast = new JsonArray();
            foreach (JsonNode name in film["cast"].AsArray())
            {
                string slug = ((string)name).ToLowerInvariant().Replace(' ', '-');
                // profile_path is made from the name and crew is always empty, unlike TMDB's
                // credits, whose image paths come from the service and can be null.
                cast.Add(new JsonObject { ["name"] = (string)name, ["profile_path"] = "/" + slug + ".jpg", ["order"] = cast.Count });
            }
            return new JsonObject { ["id"] = film["id"].DeepClone(), ["cast"] = cast, ["crew"] = new JsonArray() };
        }
    }
}
