using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZensaLin.Helpers;

[assembly: Dependency(typeof(ZensaLin.Host.SaveAndLoad))]

namespace ZensaLin.Host
{
    /// <summary>
    /// The head project's files, kept in the user's personal folder (HOME; .NET gives Personal
    /// only where HOME/Documents exists); a file not written yet reads as empty.
    /// </summary>
    public class SaveAndLoad : ISaveAndLoad
    {
        private static string PathOf(string filename) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), filename);

        public Task SaveTextAsync(string filename, string text) => File.WriteAllTextAsync(PathOf(filename), text);

        public Task<string> LoadTextAsync(string filename) => Task.FromResult(LoadText(filename));

        public bool FileExists(string filename) => File.Exists(PathOf(filename));

        public string LoadText(string filename) => FileExists(filename) ? File.ReadAllText(PathOf(filename)) : "";
    }
}
