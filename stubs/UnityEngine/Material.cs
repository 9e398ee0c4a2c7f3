// Stand-in for the host engine's UnityEngine.Material and Shader: a material keeps its shader, colour, keywords and floats; a shader is found by any name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly HashSet<string> m_keywords = new HashSet<string>();
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;

		public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
	}
}
