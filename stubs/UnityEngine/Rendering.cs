// Stand-in for Unity's rendering types (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer,
// MeshFilter, Mesh, Material, Shader, Texture, Texture2D, TextureFormat, Font, TextMesh, GUIText, GUI,
// GUIStyle, GUIStyleState, Gizmos, RenderSettings, LightmapData): state only, nothing is drawn.
// Renderers have world bounds from their mesh; GUI.TextArea returns the text the host typed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		internal bool seen; // inside Camera.main's view at the last frame

		internal virtual Mesh DrawnMesh { get { return null; } }

		// The mesh's box placed by the transform; a point at the position when there is no mesh.
		public Bounds bounds
		{
			get
			{
				Mesh mesh = DrawnMesh;
				return mesh != null ? Collider.WorldBox(transform, mesh.bounds) : new Bounds(transform.position, Vector3.zero);
			}
		}

		// A clone is seen afresh.
		protected internal override void OnAdded() { seen = false; }
	}

	public class MeshRenderer : Renderer
	{
		internal override Mesh DrawnMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		internal override Mesh DrawnMesh { get { return sharedMesh; } }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		public Bounds bounds;

		// Setting the vertices recalculates the bounds, as in Unity.
		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set
			{
				verts = (Vector3[])value.Clone();
				bounds = new Bounds(verts.Length > 0 ? verts[0] : Vector3.zero, Vector3.zero);
				foreach (Vector3 v in verts) bounds.Encapsulate(v);
			}
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		T Get<T>(string property, T fallback) { object v; return properties.TryGetValue(property, out v) ? (T)v : fallback; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { properties["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex/offset", new Vector2(0f, 0f)); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex/scale", new Vector2(1f, 1f)); } set { SetTextureScale("_MainTex", value); } }

		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public void SetVector(string propertyName, Vector4 vector) { properties[propertyName] = vector; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "/offset"] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { properties[propertyName + "/scale"] = scale; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { DXT1 = 10 }

	public class Texture2D : Texture
	{
		public TextureFormat format;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}
	}

	public class Font : Object
	{
		public Material material;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUIText : Behaviour { }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		// Set by the host when the user types; the next TextArea takes it (cut to maxLength).
		public static string TypedText;

		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
		{
			if (TypedText == null) return text;
			string typed = TypedText.Length > maxLength ? TypedText.Substring(0, maxLength) : TypedText;
			TypedText = null;
			return typed;
		}

		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class RenderSettings
	{
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f), ambientLight = new Color(0.2f, 0.2f, 0.2f);
		public static float fogStartDistance = 0f, fogEndDistance = 300f;
	}

	public sealed class LightmapData
	{
	}
}
