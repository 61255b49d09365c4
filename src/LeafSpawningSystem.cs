/*
 * Holds leaf drop settings for each garden in m_gardens, four entries by default, indexed by
 * player number. Each setter overwrites one field of that player's entry, so a player number
 * outside the array throws.
 */
using UnityEngine;
using System;

public class LeafSpawningSystem : MonoBehaviour
{
    [Serializable]
    public struct Garden
    {
        public int m_attachedPlayer;
        public float m_leafDropSpeed;
        public float m_leafDropAmount;
        public float m_leafDropRadius;
    }

    /// <summary>
    /// Garden is a struct, so the setters write through the array element and not through a copy.
    /// </summary>
    public Garden[] m_gardens = new Garden[4];

    // Update is called once per frame
    void Update()
    {

    }

    public void SetDropSpeed(int a_player, float a_dropSpeed, float a_duration)
    {
        m_gardens[a_player].m_leafDropSpeed = a_dropSpeed;
    }

    public void SetDropAmount(int a_player, float a_dropAmount, float a_duration)
    {
        m_gardens[a_player].m_leafDropAmount = a_dropAmount;
    }

    public void SetDropRadius(int a_player, float a_dropRadius, float a_duration)
    {
        m_gardens[a_player].m_leafDropRadius = a_dropRadius;
    }
}
