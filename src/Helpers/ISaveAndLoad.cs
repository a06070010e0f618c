/*
 * Declares text file save, load and existence operations, addressed by filename, async and
 * synchronous.
 */
using System.Threading.Tasks;

namespace ZensaLin.Helpers
{
    public interface ISaveAndLoad
    {
        Task SaveTextAsync(string filename, string text);
        Task<string> LoadTextAsync(string filename);
        bool FileExists(string filename);
        string LoadText(string filename);
    }
}
