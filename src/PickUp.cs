/*
 * Gives a timed effect to the first player who touches it. On that touch the pickup parents itself
 * to the player and hides its pickup visual. It plays a buff sound when m_advantageValue is above
 * zero and a debuff sound otherwise, shows the player's pickup icon and applies its effect through
 * PlayerController. A coroutine then waits m_duration seconds, hides the icon, returns the
 * player's blower to its base values and destroys the pickup.
 */
using UnityEngine;
using System.Collections;

public class PickUp : MonoBehaviour
{
    public enum PickUpType
    {
        CONE_CHANGE, STRENGTH_CHANGE, NOISE_COMPLAINT, EARLY_FALL, FREEZE_FRAME
    }
    public PickUpType m_thisPickUpType;
    public float m_advantageValue;
    public float m_duration;

    [SerializeField]
    private GameObject m_pickupVisual;
    [SerializeField]
    private GameObject m_effectVisual;

    //Blow behaviour Effects Stuff
    public float m_coneReachIncrease;
    public float m_coneAngleIncrease;
    public int m_StrengthIncrease;
    
    private PlayerController m_player;
    private AudioSource m_audioSource;

    void Awake()
    {
        // Adds an AudioSource when none exists, so the sounds played in ActivatePickUp have a
        // source.
        m_audioSource = GetComponent<AudioSource>();
        if (!m_audioSource)
        {
            m_audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    /// <summary>
    /// The first player entering claims the pickup; later entries before it is destroyed are
    /// ignored.
    /// </summary>
    void OnTriggerEnter(Collider a_other)
    {
        if (a_other.tag == "Player" && !m_player)
        {
            m_player = a_other.GetComponent<PlayerController>();
            ActivatePickUp();
        }
    }

    void ActivatePickUp()
    {
        // Parenting at the player's origin makes the pickup and its audio source follow the player
        // while the effect lasts.
        transform.parent = m_player.transform;
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        m_pickupVisual.SetActive(false);

        if (m_advantageValue > 0)
        {
            AudioManager.m_main.PlaySound(AudioManager.SoundType.PICKUP_BUFF, m_audioSource);
        }
        else
        {
            AudioManager.m_main.PlaySound(AudioManager.SoundType.PICKUP_DEBUFF, m_audioSource);
        }

        GameManager.m_main.m_UImanager.UpdatePickupIcon(m_player.m_playerNumber, gameObject.name, true);

        switch (m_thisPickUpType)
        {

            case PickUpType.CONE_CHANGE:
                m_player.ConeResize(m_coneReachIncrease, m_coneAngleIncrease);
                break;
            case PickUpType.STRENGTH_CHANGE:
                // The int acts as a multiplier on base strength, so 2 doubles both the minimum and
                // the maximum push.
                m_player.StrengthChange(m_StrengthIncrease);
                break;
            // These types change nothing on the player; only the sound and the icon apply.
            case PickUpType.NOISE_COMPLAINT:
                break;
            case PickUpType.EARLY_FALL:
                break;
            case PickUpType.FREEZE_FRAME:
                break;
        }

        StartCoroutine(DeactivatePickup());
    }

    IEnumerator DeactivatePickup()
    {
        yield return new WaitForSeconds(m_duration);
        GameManager.m_main.m_UImanager.UpdatePickupIcon(m_player.m_playerNumber, gameObject.name, false);

        switch (m_thisPickUpType)
        {
            case PickUpType.CONE_CHANGE:
                // Both resets restore the base values outright and do not undo this pickup's
                // amount, so any other active change of the same kind ends as well.
                m_player.ConeResize(0, 0);
                break;
            case PickUpType.STRENGTH_CHANGE:
                m_player.StrengthChange(1);
                break;
            case PickUpType.NOISE_COMPLAINT:
                break;
            case PickUpType.EARLY_FALL:
                break;
            case PickUpType.FREEZE_FRAME:
                break;
        }

        Destroy(gameObject);
    }
}
