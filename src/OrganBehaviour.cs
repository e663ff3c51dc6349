/*
 * Opens an organ once: OpenOrgan plays a sound and the one-shot on animation, then a complete
 * listener switches to on_wait; isOrganOpen blocks repeat openings until MapGameControl.ResetOrgan
 * clears it.
 */
using UnityEngine;
using DragonBones;

public class OrganBehaviour : MonoBehaviour
{
    public bool isOrganOpen = false;
    public GameObject organDB;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    // 开启机关
    public void OpenOrgan()
    {
        if (isOrganOpen) 
        {
            return;
        }
        GetComponent<AudioSource>().Play();
        organDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("on", 1);
        organDB.GetComponent<UnityArmatureComponent>().AddEventListener("complete", animationEventHandler);
        isOrganOpen = true;
    }

    void animationEventHandler(string type, EventObject eventObject)
    {
        // The completion of on_wait itself also reaches this handler, so on_wait keeps restarting.
        if (type == "complete")
        {
            organDB.GetComponent<UnityArmatureComponent>().armature.animation.Play("on_wait", 1);
        }
    }
}
