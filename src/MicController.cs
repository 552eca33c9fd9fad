/*
 * Records a short microphone clip for each press and release of keyCode, replays it, and uses each
 * release to move the character one waypoint along a path. On release PushToTalk sets hasAction,
 * and the next Update's AnalizeClip starts a tween toward the next waypoint if none is running.
 * When a tween ends, idx goes up and SpecialAction applies that waypoint's effects. These effects
 * advance the texts, set the jump, flip or forceIdle flags read by later moves, save the clip, or
 * chain a move at once. Waypoint 18 or the X key runs END, which shows the game-over sprite and
 * text and plays back a saved wav file.
 */
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.Tween;
using UnityEngine;

public class MicController : MonoBehaviour
{
    private AudioSource audioSource;
    private AudioClip recorded;
    private AudioClip recordedArchive;

    public KeyCode keyCode;

    private bool recording;
    private bool hasAction;
    public CanvasTexts texts;
    public Sprite KFC;
    private SavWav sav = new SavWav();
    private bool canMakeNextAction = true;

    public Transform[] waypoints;
    int idx = 0;

    private SpriteRenderer rend;
    private Animator anim;

    private bool flip;
    private bool jump;
    private bool forceIdle;
    public AudioSource SFX;
    public AudioClip[] clips;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        anim = GetComponentInChildren<Animator>();
        rend = GetComponentInChildren<SpriteRenderer>();
    }

    void Update()
    {
        PushToTalk();

        AnalizeClip();

        if (Input.GetKeyDown(
            KeyCode.X))
        {
            END();
        }
    }
    /// <summary>
    /// Clears hasAction on every call, so a recording released while a tween is still running is
    /// dropped, not queued.
    /// </summary>
    void AnalizeClip()
    {
        if (hasAction)
        {
            if (canMakeNextAction)
            {
                canMakeNextAction = false;
                MakeNextMove();
                audioSource.PlayOneShot(recorded);
            }
            hasAction = false;
        }
    }
    /// <summary>
    /// Jump takes priority over forceIdle, and forceIdle or idx 0 moves silently with no animation.
    /// The tween runs from waypoints[idx] to waypoints[idx + 1], taking the time set on the
    /// target's WayPoint.
    /// </summary>
    void MakeNextMove()
    {
        if (jump)
        {
            jump = false;
            anim.Play("Jump");
            SFX.clip = clips[1];
            SFX.Play();
        }
        else if (forceIdle || idx == 0)
        {
            forceIdle = false;

        }
        else
        {
            anim.Play("Walk");
            SFX.clip = clips[0];
            SFX.Play();
        }
        gameObject.Tween("move chicken", 
            waypoints[idx].position,
            waypoints[idx + 1].position, 
            waypoints[idx + 1].GetComponent<WayPoint>().timeToArrive,
            TweenScaleFunctions.Linear,
            (t) =>
            {
                gameObject.transform.position = t.CurrentValue;
            },
            (t) =>
            {
                // The index goes up before SpecialAction, so SpecialAction sees the waypoint just
                // reached.
                canMakeNextAction = true;
                idx++;
                anim.Play("Idle");
                SFX.Stop();
                SpecialAction(idx);
            });
    }
    /// <summary>
    /// For example, reaching waypoint 5 sets hasAction and jump and calls AnalizeClip directly.
    /// Because canMakeNextAction was just set to true, a jump to waypoint 6 starts at once and
    /// replays the last recording.
    /// </summary>
    void SpecialAction(int idx)
    {
        if (idx == 1)
        {
            // From here on PlayOneShot replays are silent, because the source volume stays at 0
            // until END sets it back to 1.
            audioSource.volume = 0;
            texts.Next();
        }
        if (idx == 2)
        {
            forceIdle = true;
            texts.Next();
        }
        if (idx == 3)
        {
            // audioSource.clip holds the latest microphone clip from PushToTalk.
            sav.Save(Application.persistentDataPath + "/oopsi", audioSource.clip);
            recordedArchive = audioSource.clip;
            texts.Next();
        }
        if (idx == 4)
        {
            sav.Save(Application.persistentDataPath + "/oopsi", audioSource.clip);
            texts.Next();
        }
        if (idx == 5)
        {
            hasAction = true;
            jump = true;
            AnalizeClip();
            texts.Next();
        }
        if (idx == 6)
        {
            flip = true;
            texts.Next();
        }
        if (idx == 7)
        {
            jump = true;
            texts.Next();
        }
        if (idx == 8)
        {
            texts.Next();
        }
        if (idx == 9)
        {

            texts.Next();
        }
        if (idx == 10)
        {
            hasAction = true;
            jump = true;
            AnalizeClip();
        }
        if (idx == 11)
        {
            flip = true;
        }
        if (idx == 12)
        {
            jump = true;
            texts.Next();
        }
        
        if (idx == 13)
        {
            texts.Next();

        }
        if (idx == 14)
        {
            texts.Next();
            jump = true;
        }
        if (idx == 15)
        {
            jump = true;
            hasAction = true;
            AnalizeClip();
            texts.Next();
        }
        if (idx == 16)
        {
            hasAction = true;
            jump = true;
            AnalizeClip();
        }
        if (idx == 17)
        {
            flip = true;
        }
        if (idx == 18)
        {
            anim.Play("RIP");
            SFX.loop = false;
            SFX.clip = clips[2];
            SFX.Play();
            // The 0.3 second delay lets the death sound start before END swaps the sprite.
            Invoke("END", .3f);
            
        }
    }

    void END()
    {
        audioSource.volume = 1;
        print("end");
        anim.enabled = false;
        rend.sprite = KFC;
        texts.GameOver();
        PlayRecording();
    }

    void PushToTalk()
    {
        if (Input.GetKeyDown(keyCode))
        {
            // Records from the default device without looping, for 4 seconds at 44100 Hz, so
            // holding the key longer captures nothing more.
            audioSource.clip = Microphone.Start(null, false, 4, 44100);
            recording = true;
            anim.Play("Idle");
            SFX.Stop();
        }


        if (Input.GetKeyUp(keyCode))
        {
            // The flip flag is used up here, so each flip waypoint turns the sprite once, on the
            // next release.
            if(flip)
            {
                flip = false;
                rend.flipX = !rend.flipX;
            }
            Microphone.End(null);
            recorded = audioSource.clip;
            recording = false;
            hasAction = true;
            // Only before the first move is the clip played with Play; after that, AnalizeClip
            // replays it with PlayOneShot.
            if (idx == 0)
                audioSource.Play();

        }
    }
    void PlayRecording()
    {
        string path = Application.persistentDataPath + "/oopsi.wav";
        StartCoroutine(LoadFile(path));

    }
    IEnumerator LoadFile(string path)
    {
        var loader = new WWW("file://" + path);
        print("loading " + path);

        print(path);
        recordedArchive = loader.GetAudioClip(false);

        // Waits frame by frame until the file's audio data has finished loading.
        while (recordedArchive.loadState == AudioDataLoadState.Loading)
        {
            yield return loader;
        }

        print(recordedArchive.loadState);

        audioSource.clip = recordedArchive;
        audioSource.PlayDelayed(4.5f);
    }
}
