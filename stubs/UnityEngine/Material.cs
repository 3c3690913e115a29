// Stand-in for Unity's Material: a shader with named colour, float, texture and vector(-array) properties and keywords, held and reported back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector4[]> m_VectorArrays = new Dictionary<string, Vector4[]>();
		private HashSet<string> m_Keywords = new HashSet<string>();

		// The renderer that made this material as its own copy (see Renderer.material).
		internal Renderer owner;

		public Shader shader;

		public Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
			if (shader != null)
				name = shader.name;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_VectorArrays = new Dictionary<string, Vector4[]>();
			foreach (KeyValuePair<string, Vector4[]> pair in source.m_VectorArrays)
				m_VectorArrays[pair.Key] = (Vector4[])pair.Value.Clone();
			m_Keywords = new HashSet<string>(source.m_Keywords);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		/// <summary>
		/// Reports only properties already set on this material through its setters, whereas
		/// Unity's HasProperty asks the shader, so a property the shader declares is found there
		/// even before anything sets it.
		/// </summary>
		public bool HasProperty(string name)
		{
			return m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name) || m_Textures.ContainsKey(name) || m_VectorArrays.ContainsKey(name);
		}

		public Color GetColor(string name)
		{
			Color c;
			return m_Colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string name, Color value) { m_Colors[name] = value; }

		public float GetFloat(string name)
		{
			float f;
			return m_Floats.TryGetValue(name, out f) ? f : 0f;
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public int GetInt(string name) { return (int)GetFloat(name); }

		public void SetInt(string name, int value) { m_Floats[name] = value; }

		public Texture GetTexture(string name)
		{
			Texture t;
			return m_Textures.TryGetValue(name, out t) ? t : null;
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }

		public Vector4[] GetVectorArray(string name)
		{
			Vector4[] values;
			return m_VectorArrays.TryGetValue(name, out values) ? (Vector4[])values.Clone() : null;
		}

		public void SetVectorArray(string name, Vector4[] values) { m_VectorArrays[name] = (Vector4[])values.Clone(); }

		public void SetVectorArray(string name, List<Vector4> values) { m_VectorArrays[name] = values.ToArray(); }

		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }

		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }

		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
	}
}
