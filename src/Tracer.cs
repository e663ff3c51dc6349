using UnityEngine;

public class Tracer : MonoBehaviour
{
    public GameObject target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(target) {
            transform.position = target.transform.position;
            transform.rotation = target.transform.rotation;
        }
        
    }
}
