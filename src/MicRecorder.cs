/*
 * Z starts a looping 4-second microphone capture, and Invoke stops it after clipLength seconds and
 * keeps it as the finished recording. X plays the latest finished recording and logs its sample
 * count.
 */
using UnityEngine;
 
public class MicRecorder : MonoBehaviour
{
    private AudioSource audioSource;
    private AudioClip recorded;
    private AudioClip recording;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void StartRecordClip(int clipLength=4)
    {
        // The same clip is assigned to both the source and the in-progress field.
        audioSource.clip = recording = Microphone.Start(null, true, clipLength, 44100);
        Invoke("EndRecordingClip", clipLength);
    }

    public void EndRecordingClip()
    {
        Microphone.End(null);
        recorded = recording;
    }

    public void Play()
    {
        // Nothing to play before the first recording ends.
        if (recorded == null)
        {
            return;
        }
        audioSource.clip = recorded;
        audioSource.Play();
        print(recorded.samples);
    }



    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            StartRecordClip();
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            Play();
        }


    }
}
