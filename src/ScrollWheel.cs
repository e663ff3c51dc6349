/*
 * Drives a horizontal carousel of theme items that wraps around endlessly. Drags shift every child
 * by the pointer's x movement through move, which wraps items past an edge to the other end and
 * scales them by their distance from the centre. Releasing starts a per-frame auto scroll in
 * Update that ends by snapping the nearest item to x = 0. A tap on the centred item either opens
 * the parent quiz and then a shop panel for a locked theme, or loads the map scene; a tap on any
 * other item scrolls that item to the centre.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ScrollWheel : EventTrigger
{
    private GameObject parentCtrl;

    private float maxScale = 1.0f;
    private float minScale = 0.7f;
    /// <summary>
    /// Children start 1000 apart from -3500, and items beyond -3000 or 3000 are wrapped, so the
    /// ring spans scrollWidth + gapX = 7000 units.
    /// </summary>
    private float firstX = -3500f;
    private float gapX = 1000f;
    private float edgeLeft = -3000f;
    private float edgeRight = 3000f;

    private bool isDrag = false;
    private float scrollWidth = 0.0f;

    private bool isAutoScrolling = false;
    private float autoScrollSpeed = 50f;
    private float autoScrollLength = 0.0f;
    private float autoScrollDirection = 0.0f;

    private float lastTouchX = 0.0f;

    void Start() {
        parentCtrl = GameObject.Find("ParentConfirmCanvas");

        this.scrollWidth = this.edgeRight - this.edgeLeft;
        for (int i = 0; i < this.transform.childCount; i++) {
            this.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(this.firstX + i * this.gapX, 0);
        }

        // With seven children, for example, the layout -3500 to 2500 becomes 0 to 6000 after
        // move(3500). move(0) then wraps 4000, 5000 and 6000 to -3000, -2000 and -1000, which
        // centres the first child and refreshes the scales.
        this.move(3500f);
        this.move(0f);
    }

    void Update() {
        if (this.isAutoScrolling) {
            if (this.autoScrollLength > 0) {
                // The remaining length can drop below zero. For example, 120 is covered in three
                // 50 unit steps, which overshoot by 30; resetWheelPosHard then moves the nearest
                // item back onto x = 0.
                this.autoScrollLength -= this.autoScrollSpeed;
                this.move(this.autoScrollSpeed * this.autoScrollDirection);
            }
            else {
                this.resetWheelPosHard();
                this.isAutoScrolling = false;
            }
        }
    }

    public void refreshItemState() {
        for (int i = 0; i < this.transform.childCount; i++) {
            this.transform.GetChild(i).gameObject.SendMessage("refresh");
        }
    }

    public override void OnBeginDrag(PointerEventData eventData) {
        this.isDrag = true;
    }

    public override void OnDrag(PointerEventData eventData) {
        // lastTouchX is seeded in OnPointerDown, so the first delta is measured from the press
        // point.
        var deltaX = eventData.position.x - this.lastTouchX;
        this.lastTouchX = eventData.position.x;
        
        this.move(deltaX);
    }

    public override void OnPointerDown(PointerEventData eventData) {
        this.isDrag = false;
        this.isAutoScrolling = false;
        this.lastTouchX = eventData.position.x;
    }

    public override void OnPointerUp(PointerEventData eventData) {
        var touchPos = eventData.position;
        if (!this.isDrag) {
            // 查询在哪个按钮
            GameObject targetGameObject = null;
            for (int i = 0; i < this.transform.childCount; i++) {
                var child = this.transform.GetChild(i).gameObject;
                var rectTf = child.GetComponent<RectTransform>();
                
                if (RectTransformUtility.RectangleContainsScreenPoint(rectTf, touchPos)) {
                    targetGameObject = child;
                    break;
                }
            }
            if (targetGameObject != null) {
                // An item counts as selected only when it is within 10 units of the centre.
                if (Mathf.Abs(targetGameObject.GetComponent<RectTransform>().anchoredPosition.x) < 10f) {
                    var objName = targetGameObject.name;
                    // The scene code is the integer after the first five characters of the item's
                    // name.
                    var sceneCode = int.Parse(objName.Substring(5));
                    IAPHelper.showChapingVideo1();
                    if (targetGameObject.GetComponent<ScrollItem>().isLocked()) {
                        Debug.Log("!!!! buy   "+objName);
                        IAPHelper.selectedTheme = sceneCode;
                        IAPHelper.videoType = 1;

                        //判断开关
                        parentCtrl.GetComponent<ParentConfirm>().showParentConfirm(() => {
                            bool paySwitch = IAPHelper.getSDKSwitch("pay_estimate");
                            bool jiliSwitch = IAPHelper.getSDKSwitch("incentive_ad_2");
                            bool hasAdsJiliPackage = IAPHelper.hasAdsJili("free");
                            bool isAdsPackage = IAPHelper.isAdsPackage();
                            // The incentive switch counts only when both ads package checks also
                            // pass.
                            jiliSwitch = jiliSwitch && hasAdsJiliPackage && isAdsPackage;
                            if (jiliSwitch && paySwitch) {
                                GameObject.Find("shopCanvas").SendMessage("showShopPanel1");
                            }
                            else if (jiliSwitch && !paySwitch) {
                                GameObject.Find("shopCanvas").SendMessage("showShopPanel2");
                            }
                            else if (!jiliSwitch && paySwitch) {
                                GameObject.Find("shopCanvas").SendMessage("showShopPanel3");
                            }
                            else if (!jiliSwitch && !paySwitch) {
                                IAPHelper.makeToastShort("即将开放，敬请期待");
                            }
                        });
                    } else {
                        if (sceneCode == 1) {
                            IAPHelper.youmengTongji("guide_2");
                        }

                        if (sceneCode != 7) {
                            targetGameObject.GetComponent<AudioSource>().Play();
                            ProgramGameManager.GetInstance().curSceneType = sceneCode;

                            GameObject.Find("UI").SendMessage("LoadScene", "MapScene");
                        }
                    }
                }
                else {
                    var distance = targetGameObject.GetComponent<RectTransform>().anchoredPosition.x;
                    this.autoScrollLength = Mathf.Abs(distance);
                    // This is the sign of the offset, so an item at 2000 scrolls 2000 units to the
                    // left.
                    this.autoScrollDirection = -distance / this.autoScrollLength;
                    this.isAutoScrolling = true;
                }
            }
            else {
                this.resetWheelPos();
            }
        }
        else {
            this.resetWheelPos();
        }
    }

    private void move(float dis) {
        for (int i = 0; i < this.transform.childCount; i++) {
            var item = this.transform.GetChild(i);
            var x = item.GetComponent<RectTransform>().anchoredPosition.x;
            // Wrapping is tested on the position before this step, and only on the side the wheel
            // is moving toward.
            if (dis >= 0) {
                if (x > this.edgeRight) {
                    x -= this.scrollWidth + this.gapX;
                }
            }
            else {
                if (x < this.edgeLeft) {
                    x += this.scrollWidth + this.gapX;
                }
            }
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(x + dis, 0); // 移动坐标

            //缩放
            var s = minScale;
            if (x <= this.gapX && x >= -this.gapX) {
                var fabsX = Mathf.Abs(x);
                s = minScale + (1.0f - fabsX / this.gapX) * (this.maxScale - this.minScale);
            }
            item.DOScale(s, 0);
        }
    }

    private void resetWheelPos() {
        // Only the first child is measured, which relies on every item staying a multiple of gapX
        // apart. C# % keeps the sign of x: 300 leads to a 300 unit move left to 0, and -2700
        // leaves -700, which leads to a 300 unit move left to -3000.
        var remainder = this.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x % this.gapX;
        if (remainder != 0) {
            var fabsRemainder = Mathf.Abs(remainder);
            if (fabsRemainder <= this.gapX / 2) {
                // 往左走
                this.autoScrollLength = fabsRemainder;
                this.autoScrollDirection = remainder / fabsRemainder * -1;
            }
            else {
                // 往右走
                this.autoScrollLength = this.gapX - fabsRemainder;
                this.autoScrollDirection = remainder / fabsRemainder;
            }
            this.isAutoScrolling = true;
        }
    }

    private void resetWheelPosHard() {
        // Starting at 100 means only an item within 100 units of the centre can be chosen; the
        // wheel then moves by minus that item's x.
        var candidateX = 100.0f;
        for (int i = 0; i < this.transform.childCount; i++) {
            var item = this.transform.GetChild(i);
            var x = item.GetComponent<RectTransform>().anchoredPosition.x;
            if (Mathf.Abs(x) < Mathf.Abs(candidateX)) {
                candidateX = x;
            }
        }
        this.move(0 - candidateX);
    }
}
