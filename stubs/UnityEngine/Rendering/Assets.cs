// Stand-in of Unity's rendering assets: Material (keeps the values set on it), Shader (a blank
// shader of the name asked for), Texture, Texture2D, RenderTexture, Sprite and Font. No pixels
// exist: textures are blank, and a blank picture (missing art) is 100 x 100.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }
	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Shader : Object
	{
		static Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		internal Shader() { }

		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader shader)) found[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Material : Object
	{
		Shader shaderValue;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		List<string> keywords = new List<string>();

		internal Material() : this(Shader.Find("Standard")) { }

		public Material(Shader shader)
		{
			shaderValue = shader;
			name = "New Material";
		}

		public Material(Material source)
		{
			shaderValue = source.shaderValue;
			textures = new Dictionary<string, Texture>(source.textures);
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			keywords = new List<string>(source.keywords);
			name = source.name;
		}

		public Shader shader { get { return shaderValue; } set { shaderValue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return offsets.TryGetValue("_MainTex", out Vector2 v) ? v : Vector2.zero; } set { SetTextureOffset("_MainTex", value); } }

		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		/// <summary>An unset colour is white, the default of the built-in shaders' colours.</summary>
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 100, m_Height = 100;

		internal Texture() { }

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D() { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
		}

		/// <summary>The screen and render textures hold no pixels, so the texture stays blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		/// <summary>A valid 1 x 1 blank PNG: the stand-in draws nothing to encode.</summary>
		public byte[] EncodeToPNG()
		{
			return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0, 144, 119, 83, 222,
				0, 0, 0, 12, 73, 68, 65, 84, 120, 218, 99, 96, 96, 96, 0, 0, 0, 4, 0, 1, 200, 234, 235, 249, 0, 0, 0, 0, 73, 69, 78, 68, 174, 66, 96, 130 };
		}
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
		}

		public static RenderTexture active { get; set; }

		// The stand-in keeps no GPU memory, so there is nothing to free.
		public void Release() { }
	}

	public class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture = new Texture2D();

		internal Sprite() { }

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return new Rect(0f, 0f, m_Texture.width, m_Texture.height); } }
	}

	public class Font : Object
	{
		internal Font() { }

		/// <summary>Text is not drawn, so there is no glyph texture to fill.</summary>
		public void RequestCharactersInTexture(string characters) { }
	}
}
