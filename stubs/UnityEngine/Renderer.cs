// Stand-in for Unity's Renderer: holds its enabled flag and materials. Reading material/materials gives this renderer its own copies of the shared materials, as in Unity. Nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private Material[] m_Materials = new Material[0];

		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				Material[] mats = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
				mats[0] = value;
				m_Materials = mats;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material material
		{
			get
			{
				if (m_Materials.Length == 0 || m_Materials[0] == null)
					return null;
				OwnMaterials();
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				OwnMaterials();
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		// Replaces every material this renderer did not copy itself by its own copy.
		private void OwnMaterials()
		{
			Material[] mats = (Material[])m_Materials.Clone();
			for (int i = 0; i < mats.Length; i++)
			{
				if (mats[i] != null && mats[i].owner != this)
				{
					Material copy = new Material(mats[i]);
					copy.name = mats[i].name + " (Instance)";
					copy.owner = this;
					mats[i] = copy;
				}
			}
			m_Materials = mats;
		}
	}
}
