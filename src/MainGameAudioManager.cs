/*
 * Keeps one persistent AudioSource and a set of clips in static fields, so any scene can play a
 * sound effect through a static call without holding a reference to this object. Each play method
 * swaps the source's clip and restarts playback, so a new effect cuts off whichever one is
 * playing.
 */
using UnityEngine;

public class MainGameAudioManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start; the static play methods depend on it, so they work only after this
    /// component's Start has run.
    /// </summary>
    static AudioSource audioSource;
    static AudioClip playerLostSound;
    static AudioClip enemyhitSound;
    static AudioClip checkpointSound;
    static AudioClip levelCompletedSound;
    static AudioClip bigButtonPressedSound;
    static AudioClip smallButtonPressedSound;

    void Awake()
    {
        // The object survives scene loads, which keeps the static source and clips valid in later
        // scenes.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        playerLostSound = (AudioClip)Resources.Load("Hit");
        enemyhitSound = (AudioClip)Resources.Load("Hit");
        checkpointSound = (AudioClip)Resources.Load("CheckpointSound");
        levelCompletedSound = (AudioClip)Resources.Load("CheckpointSound");
        bigButtonPressedSound = (AudioClip)Resources.Load("ButtonPressedSound");
        smallButtonPressedSound = (AudioClip)Resources.Load("BeepSound");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void playPlayerLostSound()
    {
        audioSource.clip = playerLostSound;
        audioSource.Play();
    }

    public static void playEnemyHitSound()
    {
        audioSource.clip = enemyhitSound;
        audioSource.Play();
    }

    public static void playCheckpointSound()
    {
        audioSource.clip = checkpointSound;
        audioSource.Play();
    }

    public static void playLevelCompletedSound()
    {
        audioSource.clip = levelCompletedSound;
        audioSource.Play();
    }

    public static void playBigButtonSound()
    {
        audioSource.clip = bigButtonPressedSound;
        audioSource.Play();
    }

    public static void playSmallButtonSound()
    {
        audioSource.clip = smallButtonPressedSound;
        audioSource.Play();
    }
}
