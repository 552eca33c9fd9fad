/*
 * Plays the opening and closing of a level. On Start, the t1 overlay fades from opaque black to
 * clear over 1.2 seconds, then t2 and t3 are each shown for 1.8 seconds. End waits 2 seconds,
 * fades back to black, shows t4 and then t5 the same way, and loads the scene at build index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FirstLevelCanvas : MonoBehaviour
{
    public Image t1;
    public GameObject t2, t3, t4, t5;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("FadeIN");
    }

    public void End()
    {
        StartCoroutine("FadeOut");
    }

    IEnumerator FadeIN()
    {
        float t = 0;
        while(t < 1.2f){
            // Only alpha changes and the colour stays black, so t1 acts as a black cover that
            // clears.
            t1.color = Color.Lerp(new Color(0, 0, 0, 1), new Color(0, 0, 0, 0), t/1.2f);
            t += Time.deltaTime;
            yield return null;
        }
        t2.SetActive(true);
        yield return new WaitForSeconds(1.8f);
        t2.SetActive(false);
        yield return new WaitForSeconds(.2f);
        t3.SetActive(true);
        yield return new WaitForSeconds(1.8f);
        t3.SetActive(false);
    }

    IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(2f);
        float t = 0;
        while(t < 1.2f){
            t1.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), t/1.2f);
            t += Time.deltaTime;
            yield return null;
        }
        t4.SetActive(true);
        yield return new WaitForSeconds(1.8f);
        t4.SetActive(false);
        yield return new WaitForSeconds(.2f);
        t5.SetActive(true);
        yield return new WaitForSeconds(1.8f);
        t5.SetActive(false);
        yield return new WaitForSeconds(1.8f);
        // From the End call to the scene load takes about 2 + 1.2 + 1.8 + 0.2 + 1.8 + 1.8 = 8.8
        // seconds.
        SceneManager.LoadScene(1);
    }
}
