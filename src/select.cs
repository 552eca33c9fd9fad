using UnityEngine;
using UnityEngine.SceneManagement;

public class select : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnMouseDown()
    {
        if (Input.GetKey("mouse 0"))
        {
            // Loads by build index, so reordering scenes in Build Settings changes the target.
            SceneManager.LoadScene(11);
        }
    }
}
