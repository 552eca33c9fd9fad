/*
 * On a click on this object with the left mouse button held, loads the scene at build index
 * levelIndex.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class selector : MonoBehaviour
{
    public int levelIndex = 0;
    public void  OnMouseDown()
    {
        if (Input.GetKey("mouse 0"))
        {
            SceneManager.LoadScene(levelIndex);
        }
    }
}
