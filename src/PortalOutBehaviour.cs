/*
 * Slides two blocker pieces apart or together over half a second, moving each one unit from its
 * current local position.
 */
using UnityEngine;
using DG.Tweening;

public class PortalOutBehaviour : MonoBehaviour
{
    public GameObject roadblock1;
    public GameObject roadblock2;

    void Start()
    {

    }


    void Update()
    {
        
    }

    // 打开大门
    public void OpenDoor()
    {
        // Open followed by Close returns both pieces; two Opens in a row move them two units.
        roadblock1.transform.DOLocalMoveY(roadblock1.transform.localPosition.y + 1, 0.5f);
        roadblock2.transform.DOLocalMoveY(roadblock2.transform.localPosition.y - 1, 0.5f);
    }

    // 关闭大门
    public void CloseDoor()
    {
        roadblock1.transform.DOLocalMoveY(roadblock1.transform.localPosition.y - 1, 0.5f);
        roadblock2.transform.DOLocalMoveY(roadblock2.transform.localPosition.y + 1, 0.5f);
    }
}
