using UnityEngine;

public class quit : MonoBehaviour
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
        // Application.Quit has no effect in the Editor, only in a built player.
        if (Input.GetKey("mouse 0"))
        {
            Application.Quit();
        }
    }
}
