// Stand-in for the Unity engine (headless): NavMeshAgent; with no navigation mesh the agent arrives at once.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 m_destination;

        public float radius = 0.5f;
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public float stoppingDistance;

        public Vector3 destination
        {
            get { return m_destination; }
            set { SetDestination(value); }
        }

        public Vector3 velocity
        {
            get { return Vector3.zero; }
        }

        public float remainingDistance
        {
            get { return Vector3.Distance(transform.position, m_destination); }
        }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            // The agent is put on the target at once, with no path, speed or stopping distance,
            // unlike Unity, which moves it over later frames.
            transform.position = target;
            return true;
        }

        public void Stop()
        {
        }

        public void Resume()
        {
        }
    }
}
