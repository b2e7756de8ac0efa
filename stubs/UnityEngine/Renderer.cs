// Stand-in for the Unity engine (headless): Renderer (plain holder; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_material;

        public bool enabled = true;

        public Material material
        {
            get
            {
                if ((object)m_material == null)
                    m_material = new Material();
                return m_material;
            }
            set { m_material = value; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }
    }
}
