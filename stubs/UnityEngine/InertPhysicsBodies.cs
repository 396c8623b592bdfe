// Stand-in written for this project: physics bodies and navigation agents, without simulation.
// A Rigidbody holds its velocity; MovePosition and MoveRotation place the object at once (the
// engine does it at the next physics step); forces are accepted and have no effect.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        float m_Mass = 1f;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }

        /// <summary>The object's world position.</summary>
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>The object's world rotation.</summary>
        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>Inert: no simulation, so the force changes nothing.</summary>
        public void AddForce(Vector3 force)
        {
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Inert navigation agent: holds its destination and speed; it does not move.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        float m_Speed = 3.5f;
        bool m_IsStopped;

        public Vector3 destination { get { return m_Destination; } set { m_Destination = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public bool isStopped { get { return m_IsStopped; } set { m_IsStopped = value; } }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            return true;
        }
    }
}
