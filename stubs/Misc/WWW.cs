// Stand-in for Unity's UnityEngine.WWW: never touches the network. An http(s) address is read from the
// local folder WWW.LocalRoot (env WWW_ROOT, else "www" under the current directory) as <root>/<host>/<path>;
// a missing file or another scheme sets error. The answer is there at once.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;
using System.Web;

namespace UnityEngine
{
	public class WWW
	{
		public static string LocalRoot = Environment.GetEnvironmentVariable("WWW_ROOT") ?? Path.Combine(Environment.CurrentDirectory, "www");

		public readonly string error;
		readonly byte[] data = new byte[0];

		public WWW(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				error = "unsupported URL";
				return;
			}
			string path = Path.Combine(LocalRoot, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
			if (!File.Exists(path))
			{
				error = "404 Not Found";
				return;
			}
			data = File.ReadAllBytes(path);
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		// Textures keep no pixels here, so only a PNG's size (from its header) is loaded into the texture.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (data.Length < 24 || Encoding.ASCII.GetString(data, 1, 3) != "PNG") return;
			tex.width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			tex.height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
		}

		public static string EscapeURL(string s)
		{
			return HttpUtility.UrlEncode(s);
		}
	}
}
