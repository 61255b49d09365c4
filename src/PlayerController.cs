/*
 * Drives one player from stick input passed to Move. The look stick turns the player and switches
 * its BlowingBehaviour on, the move stick moves the CharacterController, and a four-stage state
 * machine plays the blower's start, loop, end and idle sounds. Start loads per-player sounds and a
 * material from Resources by m_playerNumber plus one, and LateUpdate sets the animator's speed
 * from distance moved and plays footsteps. ConeResize, StrengthChange and SetLeafDropAmount let
 * other code change the blower and garden settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Stages of the blower sound: ChangeBlowSoundStage starts each stage's audio, and Move decides
    /// the transitions.
    /// </summary>
    private enum BlowSoundStage
    {
        Idle,
        Starting,
        Looping,
        Ending,
    }

    public int m_playerNumber;

    [SerializeField] private BlowingBehaviour m_blowingBehaviour;
    [SerializeField] private AudioSource m_audioSourceFeet;
    [SerializeField] private AudioSource m_audioSourceBlower;
    [SerializeField] private Animator m_animator;

    [SerializeField] private LeafSpawningSystem m_leafSpawningSystem;
    private CharacterController m_charController;

    [SerializeField] SkinnedMeshRenderer m_playerColorSKinned;
    [SerializeField] private List<MeshRenderer> m_playerColorMeshes = new List<MeshRenderer>();
    private List<AudioClip> m_footStepSounds = new List<AudioClip>();

    private Vector3 m_lastPos;

    [SerializeField] float movementSpeed = 2.0f;
    private BlowSoundStage m_blowSoundStage;

    private AudioClip m_blowerSoundIdle;
    private AudioClip m_blowerSoundStarting;
    private AudioClip m_blowerSoundLoop;
    private AudioClip m_blowerSoundEnding;

    // Use this for initialization
    void Start()
    {
        m_charController = GetComponent<CharacterController>();
        m_lastPos = transform.position;

        m_blowerSoundIdle = Resources.Load<AudioClip>("SFX/LeafBlower_Idle_LOOP");
        // Player number 0 loads files ending in P1, so the numbers in the file names start at one;
        // every player shares the idle clip.
        m_blowerSoundStarting = Resources.Load<AudioClip>("SFX/LeafBlower_StartBlow_P" + (m_playerNumber + 1));
        m_blowerSoundLoop = Resources.Load<AudioClip>("SFX/LeafBlower_Blow_P" + (m_playerNumber + 1) + "_LOOP");
        m_blowerSoundEnding = Resources.Load<AudioClip>("SFX/LeafBlower_EndBlow_P" + (m_playerNumber + 1));

        for (int i = 1; i <= 5; i++)
        {
            m_footStepSounds.Add(Resources.Load<AudioClip>("SFX/Player_Footsteps_" + i));
        }

        ChangeBlowSoundStage(BlowSoundStage.Idle);

        // Each player gets its own material by the same numbering, set on the skinned mesh and on
        // every listed mesh.
        var material_ = Resources.Load<Material>("Material/TaterLeafblower" + (m_playerNumber + 1));
        Debug.Log("Setting mat " + material_.name);
        m_playerColorSKinned.material = material_;
        foreach (MeshRenderer mesh in m_playerColorMeshes)
        {
            mesh.material = material_;
        }
    }

    void LateUpdate()
    {
        // Speed is the distance moved since the last frame times 10, so it depends on frame rate;
        // moving 0.06 units in a frame gives 0.6.
        m_animator.SetFloat("movementSpeed", Vector3.Distance(m_lastPos, transform.position) * 10);
        m_lastPos = transform.position;
        // Above 0.5, a random footstep plays only once the previous one has finished, so steps do
        // not overlap.
        if (m_animator.GetFloat("movementSpeed") > 0.5f && !m_audioSourceFeet.isPlaying)
        {
            m_audioSourceFeet.PlayOneShot(m_footStepSounds[Random.Range(0, m_footStepSounds.Count)]);
        }
    }

    public void Move(float a_moveX, float a_moveZ, float a_lookX, float a_lookZ)
    {
        Vector3 movement = new Vector3 (a_moveX, 0, a_moveZ);
        Vector3 lookAt = new Vector3(a_lookX, 0, a_lookZ);

        // Blowing is tied to aiming: a look stick pushed at least 0.2 turns the player and blows,
        // and anything less stops blowing.
        if (lookAt.magnitude >= 0.2f)
        {
            Quaternion lookRotation = Quaternion.LookRotation(lookAt, Vector3.up);
            // Turns toward the stick by eight times the frame time each frame, then pitch and roll
            // are zeroed so the player stays upright.
            Quaternion toRotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 8);
            toRotation.eulerAngles = new Vector3(0, toRotation.eulerAngles.y, 0);
            transform.rotation = toRotation;

            m_blowingBehaviour.m_isBlowing = true;
        }
        else
        {
            m_blowingBehaviour.m_isBlowing = false;
        }

        // Move input below 0.1 is ignored; the vector is not normalized, so its length scales the
        // speed.
        if (movement.magnitude >= 0.1f)
        {
            Vector3 gravityVector = Vector3.zero;

            // When off the ground plane, the player is first moved half its height back toward y =
            // 0, and that correction is also added to the scaled move; at y = 0.4 the first move
            // is 0.2 down.
            if (transform.position.y != 0)
            {
                gravityVector = new Vector3(0, -transform.position.y, 0) * 0.5f;
                m_charController.Move(gravityVector);
            }
            m_charController.Move((movement + gravityVector) * movementSpeed * Time.deltaTime);
        }

        m_animator.SetBool("isBlowing", m_blowingBehaviour.m_isBlowing);

        // Idle starts on blowing. Starting goes to Looping once its clip stops. Releasing during
        // Starting or Looping goes to Ending. Ending restarts if blowing resumes, or returns to
        // Idle once its clip stops.
        switch (m_blowSoundStage)
        {
            case BlowSoundStage.Idle:
                if (m_blowingBehaviour.m_isBlowing)
                    ChangeBlowSoundStage(BlowSoundStage.Starting);
                break;
            case BlowSoundStage.Starting:
                if (m_blowingBehaviour.m_isBlowing && !m_audioSourceBlower.isPlaying)
                {
                    ChangeBlowSoundStage(BlowSoundStage.Looping);
                }
                else if (!m_blowingBehaviour.m_isBlowing)
                {
                    ChangeBlowSoundStage(BlowSoundStage.Ending);
                }
                break;
            case BlowSoundStage.Looping:
                if (!m_blowingBehaviour.m_isBlowing)
                    ChangeBlowSoundStage(BlowSoundStage.Ending);
                break;
            case BlowSoundStage.Ending:
                if (m_blowingBehaviour.m_isBlowing)
                {
                    ChangeBlowSoundStage(BlowSoundStage.Starting);
                }
                else if (!m_audioSourceBlower.isPlaying)
                {
                    ChangeBlowSoundStage(BlowSoundStage.Idle);
                }
                break;
        }
    }

    /// <summary>
    /// Every stage stops the blower source first; Idle and Looping set a looping clip, while
    /// Starting and Ending play a one-shot whose end Move waits for.
    /// </summary>
    private void ChangeBlowSoundStage(BlowSoundStage a_newStage)
    {
        m_blowSoundStage = a_newStage;

        switch (m_blowSoundStage)
        {
            case BlowSoundStage.Idle:
            {
                m_audioSourceBlower.Stop();
                m_audioSourceBlower.clip = m_blowerSoundIdle;
                m_audioSourceBlower.loop = true;
                m_audioSourceBlower.Play();
                break;
            }
            case BlowSoundStage.Starting:
            {
                m_audioSourceBlower.Stop();
                m_audioSourceBlower.PlayOneShot(m_blowerSoundStarting);
                break;
            }
            case BlowSoundStage.Looping:
            {
                m_audioSourceBlower.Stop();
                m_audioSourceBlower.clip = m_blowerSoundLoop;
                m_audioSourceBlower.loop = true;
                m_audioSourceBlower.Play();
                break;
            }
            case BlowSoundStage.Ending:
            {
                m_audioSourceBlower.Stop();
                m_audioSourceBlower.PlayOneShot(m_blowerSoundEnding);
                break;
            }
        }
    }

    /// <summary>
    /// Adds to the base values, so repeated calls do not stack: two calls with reach 2 give base
    /// reach plus 2. BlowingBehaviour.Update then applies the new reach to its trigger.
    /// </summary>
    public void ConeResize(float a_reachIncrease, float a_angleIncrease)
    {
        m_blowingBehaviour.m_reach = m_blowingBehaviour.m_baseReach + a_reachIncrease;
        m_blowingBehaviour.m_blowingAngle = m_blowingBehaviour.m_baseBlowingAngle + a_angleIncrease;
    }
    /// <summary>
    /// Scales both strengths from their bases, so 2 doubles them and 1 restores them.
    /// </summary>
    public void StrengthChange(float a_strengthIncrease)
    {
        m_blowingBehaviour.m_minBlowStrength = m_blowingBehaviour.m_baseMinBlowStrength * a_strengthIncrease;
        m_blowingBehaviour.m_maxBlowStrength = m_blowingBehaviour.m_baseMaxBlowStrength * a_strengthIncrease;
    }
    public void SetLeafDropAmount(float a_dropAmount, float a_duration)
    {
        // The player's own number selects its garden entry.
        m_leafSpawningSystem.SetDropAmount(m_playerNumber, a_dropAmount, a_duration);
    }
}
