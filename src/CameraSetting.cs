using UnityEngine;

public class CameraSetting : MonoBehaviour
{
    public int type = 1; // 0 for target scene , 1 for designed scene
    public float devWidth = 2224;
    public float devHeight = 1668;
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("screenHeight = " + Screen.height + " screenWidth = " + Screen.width);
        if(type == 0) {
            float ratio = Screen.width * 1.0f / Screen.height;
            float cameraSize = (devWidth / ( 2 * ratio)) / 100;
            Debug.Log("new orthographicSize = " + cameraSize);
            GetComponent<Camera>().orthographicSize = cameraSize;
        } else {
            GetComponent<Camera>().orthographicSize = devHeight / 100 / 2;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
