// Stand-in for the engine's UnityEngine.Networking download: a GET over HTTP, or a read of a file
// path, that ends before Get returns, so a frame loop that runs faster than real time never
// outruns it.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient();

        public string error;
        public byte[] data;

        public static UnityWebRequest Get(string uri)
        {
            var request = new UnityWebRequest();
            try
            {
                request.data = uri.StartsWith("http") ? client.GetByteArrayAsync(uri).Result : File.ReadAllBytes(uri);
            }
            catch (Exception e)
            {
                request.error = e.GetBaseException().Message;
            }
            return request;
        }
    }
}
