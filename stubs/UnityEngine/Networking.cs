// Stand-in for the engine's UnityEngine.Networking download: a GET over HTTP, or a read of a file
// path, that runs while the frames go on.
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient();
        private Task<byte[]> download;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { download = uri.StartsWith("http") ? client.GetByteArrayAsync(uri) : Task.Run(() => File.ReadAllBytes(uri)) };
        }

        public bool isDone
        {
            get { return download.IsCompleted; }
        }

        public string error
        {
            get { return download.IsFaulted ? download.Exception.InnerException.Message : null; }
        }

        public byte[] data
        {
            get { return download.Result; }
        }
    }
}
