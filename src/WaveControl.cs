/*
 * Animates a sea background. Two layers of tiled wave sprites drift in opposite directions every
 * frame and wrap around to loop. A floating item bobs on a looping tween and drifts left until it
 * jumps back to its start.
 */
using UnityEngine;
using DG.Tweening;

public class WaveControl : MonoBehaviour
{
    public GameObject frontWave;
    public GameObject behindWave;

    public GameObject floatItem;

    private float frontWaveWidth = 0.0f;
    private float behindWaveWidth = 0.0f;

    private float frontSpeed = 0.015f;
    private float behindSpeed = 0.01f;
    private float floatItemSpeed = 0.006f;

    private Vector3 floatItemOriginPos;
    void Start()
    {
        // Tile widths come from each layer's first child, so the wrap distances assume every tile
        // in a layer is that wide.
        this.frontWaveWidth = frontWave.transform.GetChild(0).GetComponent<SpriteRenderer>().bounds.size.x;
        this.behindWaveWidth = behindWave.transform.GetChild(0).GetComponent<SpriteRenderer>().bounds.size.x;

        this.floatItemOriginPos = floatItem.transform.position;
        // 落雪

        Sequence animSequence = DOTween.Sequence();
        animSequence.Append(floatItem.transform.DOMoveY(
            this.floatItemOriginPos.y - 0.3f, 1f));
        animSequence.Append(floatItem.transform.DOMoveY(
            this.floatItemOriginPos.y + 0.3f, 1f));
        animSequence.Append(floatItem.transform.DOMoveY(
            this.floatItemOriginPos.y, 0.5f));
        animSequence.SetLoops(-1);
    }

    void Update()
    {
        MoveFrontWave();
        MoveBehindWave();
        MoveFloat();
    }

    private void MoveFrontWave()
    {
        foreach (Transform wave in frontWave.transform)
        {
            // The step is a fixed 0.015 units per Update call and is not scaled by frame time.
            wave.transform.localPosition = new Vector3(wave.transform.localPosition.x - frontSpeed, wave.transform.localPosition.y);

            // With a width of 10, a tile that reaches -10 jumps to 19.9.
            if (wave.transform.localPosition.x <= -frontWaveWidth)
            {
                wave.transform.localPosition =
                    new Vector3(frontWaveWidth * 2.0f - 0.1f, wave.transform.localPosition.y);
                // 乘以2 因为两张波浪横向拼接

                // -0.1f 图片是否有缝隙
            }
        }
    }

    void MoveBehindWave()
    {
        foreach (Transform wave in behindWave.transform)
        {
            wave.transform.localPosition = new Vector3(wave.transform.localPosition.x + behindSpeed, wave.transform.localPosition.y);

            // Mirrors the front layer: tiles move right and re-enter from the left once they pass
            // one width.
            if (wave.transform.localPosition.x >= behindWaveWidth)
            {
                wave.transform.localPosition =
                    new Vector3(-behindWaveWidth * 2.0f + 0.1f, wave.transform.localPosition.y);
            }
        }
    }

    private void MoveFloat() {
        floatItem.transform.position =
            new Vector3(floatItem.transform.position.x - floatItemSpeed, floatItem.transform.position.y);
        // Resetting to floatItemOriginPos also resets y, which the bobbing tween keeps driving.
        if (floatItem.transform.position.x < -20f) {
            floatItem.transform.position = this.floatItemOriginPos;
        }
    }
}
