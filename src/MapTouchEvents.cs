/*
 * Lets the player drag the map background vertically. A drag moves it by the pointer's world-space
 * y offset since the drag began, and Update clamps it every frame to limits taken from the sprite
 * height and the camera's visible height.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapTouchEvents : EventTrigger
{
    private Vector3 originPos;
    private Vector3 bgPos;
    private float bgHeight = 0;


    // Use this for initialization
    void Start()
    {
        bgHeight = gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
        this.transform.position = new Vector3(0, GetScreenHeight() / 2 - bgHeight / 2);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // With a 20-unit sprite and a 10-unit view the limits are +5 and -5; Start places the
        // sprite at -5.
        if(bgHeight / 2 - GetScreenHeight() / 2 <= transform.position.y)
        {
            transform.position = new Vector3(0,  bgHeight / 2 - GetScreenHeight() / 2);
        }
        else if(GetScreenHeight() / 2 - bgHeight / 2 >= transform.position.y)
        {
            transform.position = new Vector3(0, GetScreenHeight() / 2 - bgHeight / 2);
        }
    }

    public override void OnBeginDrag(PointerEventData data)
    {
        this.originPos = Camera.main.ScreenToWorldPoint(new Vector3(data.position.x,data.position.y,0));
        this.originPos.z = 0;
        this.bgPos = this.transform.position;
    }

    public override void OnDrag(PointerEventData data)
    {
        Vector3 dragPos = Camera.main.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, 0));
        dragPos.z = 0;
        // x stays 0; only the vertical drag distance is applied.
        this.transform.position = new Vector3(0, this.bgPos.y + (dragPos.y - this.originPos.y), 0);
    }

    public override void OnEndDrag(PointerEventData data)
    {
        
    }

    float GetScreenHeight()
    {
        Vector3 upScreenWord = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Mathf.Abs(Camera.main.transform.position.z)));
        // Mirrors the top edge about the camera's y, so the result is twice the distance from the
        // camera centre to the top edge.
        float down = Camera.main.transform.position.y - (upScreenWord.y - Camera.main.transform.position.y);
        float up = upScreenWord.y;
        return Mathf.Abs(up - down);
    }
}
