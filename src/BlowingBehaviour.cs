/*
 * Pushes leaves that sit inside a cone in front of the object, on each physics step while
 * m_isBlowing is set. A sphere trigger, resized every frame to m_reach, keeps a list of objects
 * tagged "Leaves" as they enter and leave it. Each physics step filters that list by angle and
 * distance and calls LeafBehaviour.Blow with a horizontal push that weakens with distance. Start
 * copies the m_base values into the working fields, and other code such as PlayerController
 * changes the working fields.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class BlowingBehaviour : MonoBehaviour
{
    //Vars
    [HideInInspector]
    public float m_blowingAngle;
    /// <summary>
    /// Base cone angle in degrees, measured from the forward axis to the cone's edge, so the cone
    /// is twice as wide: 45 gives a 90 degree cone. Start copies it into m_blowingAngle, which the
    /// filter in FixedUpdate reads.
    /// </summary>
    [SerializeField]
    public float m_baseBlowingAngle = 45;
    [HideInInspector]
    public float m_maxBlowStrength;
    [SerializeField]
    public float m_baseMaxBlowStrength = 1.0f;
    [HideInInspector]
    public float m_minBlowStrength;
    [SerializeField]
    public float m_baseMinBlowStrength = 0.1f;
    [HideInInspector]
    public float m_reach;
    [SerializeField]
    public float m_baseReach = 5;
    SphereCollider m_collider;
    [HideInInspector]
    public bool m_isBlowing = false;
    public KeyCode m_blowingKey;

    List<GameObject> m_LeavesInReach = new List<GameObject>();

    void Start()
    {
        m_collider = GetComponent<SphereCollider>();
        m_collider.radius = m_baseReach;

        m_blowingAngle = m_baseBlowingAngle;
        m_maxBlowStrength = m_baseMaxBlowStrength;
        m_minBlowStrength = m_baseMinBlowStrength;
        m_reach = m_baseReach;
    }

    void Update()
    {
        // Keeps the trigger matched to the working reach, so reach changes made after Start change
        // which leaves get listed.
        m_collider.radius = m_reach;
    }

    void FixedUpdate()
    {
        if (m_isBlowing)
        {
            for (int i = 0; i < m_LeavesInReach.Count; i++)
            {
                Vector3 L_pos = m_LeavesInReach[i].transform.position;

                float L_angleToLeaf = Mathf.Acos(Vector3.Dot(transform.forward, (L_pos - transform.position).normalized));
                L_angleToLeaf *= Mathf.Rad2Deg;
                if (L_angleToLeaf > m_blowingAngle)
                {
                    continue;
                }
                Vector3 L_directionToBlowIn = (L_pos - transform.position);
                float L_distanceToLeaf = L_directionToBlowIn.magnitude;
                if (L_distanceToLeaf > m_reach)
                {
                    continue;
                }
                // This only excludes anything when the cone angle is 90 degrees or more.
                if (Vector3.Dot(transform.forward, L_directionToBlowIn.normalized) < 0)
                {
                    continue;
                }

                // Height is dropped before normalizing, so the push is horizontal.
                L_directionToBlowIn.y = 0;
                // Distance becomes a fraction of reach from 0 to 1. With reach 5, max 1 and min
                // 0.1, a leaf 2.5 away gets 1 - 0.5 * 0.9 = 0.55.
                L_distanceToLeaf /= m_reach;
                float L_blowStrength = m_maxBlowStrength - (L_distanceToLeaf * (m_maxBlowStrength - m_minBlowStrength));
                m_LeavesInReach[i].GetComponent<LeafBehaviour>().Blow(L_directionToBlowIn.normalized * L_blowStrength);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Leaves")
        {
            m_LeavesInReach.Add(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Leaves")
        {
            m_LeavesInReach.Remove(other.gameObject);
        }
    }
}
