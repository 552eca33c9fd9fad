/*
 * Drives a UI sequence. Next steps through the texts array one panel at a time. GameOver runs a
 * timed fade that darkens the gameOver panel's Image, reveals t1, t2, t3 and the image t4 in turn,
 * and then loads the scene at build index 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasTexts : MonoBehaviour
{
    public GameObject[] texts;
    public int idx;
    public GameObject gameOver;
    public Text t1, t2, t3;
    public Image t4;

    /// <summary>
    /// Hides texts[idx] and shows texts[idx + 1]; idx must be below texts.Length - 1 before the
    /// call, or the second index read is out of range.
    /// </summary>
    public void Next()
    {
        texts[idx].SetActive(false);
        idx++;
        texts[idx].SetActive(true);
    }

    public void GameOver()
    {
        // The coroutine is started by its name, so renaming PlayGameOver means changing this
        // string too.
        StartCoroutine("PlayGameOver");
    }

    IEnumerator PlayGameOver()
    {
        gameOver.SetActive(true);
        Image BG = gameOver.GetComponent<Image>();
        float t = 0f;
        // t counts seconds, so the black fades from alpha 0 to 1 over about one second; the later
        // fades divide t by their own length to map it onto 0 to 1.
        while (t < 1)
        {
            BG.color = Color.Lerp(new Color(0, 0, 0, 0), new Color(0, 0, 0, 1), t);
            t += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(.75f);

        t = 0f;
        while (t < .5f)
        {
            t1.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t/.5f);
            t += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(.75f);
        t = 0f;
        while (t < .5f)
        {
            t2.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t/.5f);
            t += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(.75f);
        t = 0f;
        while (t < .5f)
        {
            t3.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t/.5f);
            t += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(.5f);
        t = 0f;
        while (t < .75f)
        {
            t4.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), t/.75f);
            t += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(1.5f); //change to sceene
        // From the GameOver call to the scene load takes about 7.5 seconds: 1 + 0.75 + 0.5 + 0.75
        // + 0.5 + 0.75 + 0.5 + 0.5 + 0.75 + 1.5.
        SceneManager.LoadScene(5);
    }
}
