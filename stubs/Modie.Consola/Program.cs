// The console phone: starts the film web API stand-in, points the app at it, starts the app and
// takes typed commands until quit.
using System;
using System.IO;
using Modie.Consola;

Modie.Constantes.Constantes.UrlApi = Tmdb.FilmApi.Start();
string dbPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "modie.db3");
using var phone = new Phone(dbPath);
Console.Write(phone.Screen());
Console.Write("> ");
string command;
while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
{
    string said = phone.Do(command);
    if (said != null)
        Console.WriteLine(said);
    Console.Write(phone.Screen());
    Console.Write("> ");
}
