// Stand-in for Unity's UnityEngine.Renderer and MeshRenderer (not the real engine): material slots
// only; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[1];
        // Slots whose material this renderer already copied for itself (Unity's "(Instance)").
        bool[] m_Owned = new bool[1];

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Owned = new bool[m_Materials.Length];
            }
        }

        // As Unity: reading gives this renderer's own copy of the material (made on first read).
        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        Material Own(int i)
        {
            if (m_Materials[i] != null && !m_Owned[i])
            {
                Material copy = new Material(m_Materials[i]);
                copy.name = m_Materials[i].name + " (Instance)";
                m_Materials[i] = copy;
                m_Owned[i] = true;
            }
            return m_Materials[i];
        }

        internal override void OnCloned()
        {
            m_Materials = (Material[])m_Materials.Clone();
            m_Owned = new bool[m_Materials.Length];
        }

        internal override string ShowInfo()
        {
            Material m = sharedMaterial;
            return m != null ? "Renderer " + m.name.Replace(" (Instance)", "") : "Renderer";
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
