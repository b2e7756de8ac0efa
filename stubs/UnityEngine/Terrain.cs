// Stand-in for the Unity engine (headless): Terrain (plain holder).
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        // The first terrain in the active scene, or null.
        public static Terrain activeTerrain
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.activeInHierarchy)
                        foreach (Component c in go.m_components)
                            if (c is Terrain)
                                return (Terrain)c;
                return null;
            }
        }
    }
}
