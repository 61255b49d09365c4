/*
 * Lets a blower push a leaf: Blow adds the given force, a spin about an axis perpendicular to the
 * push that grows with its strength, and a fixed upward force of 10.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class LeafBehaviour : MonoBehaviour
{
    Rigidbody m_myRigidBody;
    enum moveState { BLOWN, SPIRAL, FALL, IDLE }

    moveState m_state = moveState.IDLE;

    float m_verticalSpeedThreshHold;

    void Start()
    {
        m_myRigidBody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
    }

    public void Blow(Vector3 a_force)
    {
        Vector3 L_offset = Vector3.Cross((a_force.normalized * 0.5f), a_force.magnitude * -transform.forward * 10);
        m_myRigidBody.AddTorque(Vector3.Cross(a_force.normalized * 0.5f, L_offset));
        m_myRigidBody.AddForce(a_force);
        m_myRigidBody.AddForce(Vector3.up * 10);
    }
}
