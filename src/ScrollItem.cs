/*
 * Represents one theme card in a scrolling list, with a DragonBones armature and a price label.
 * The theme id comes from the object's name. refresh works out the locked state from purchases and
 * picks the animation and label text to match. Each frame, Update keeps the armature playing only
 * while the card's x scale exceeds 0.8 and stops it otherwise.
 */
using UnityEngine;
using DragonBones;
using UnityEngine.UI;

public class ScrollItem : MonoBehaviour {

    private GameObject price;
    private GameObject db;
    private int themeId;

    void Start () {
        // Everything after the fifth character is parsed, so a name such as "item_12" gives 12; a
        // shorter or non-numeric name throws here.
        themeId = int.Parse(name.Substring(5));
        // Both child objects "price" and "Armature" must exist under this card.
        price = transform.Find("price").gameObject;
        db = transform.Find("Armature").gameObject;
        refresh();
    }

    void Update() {
        // When playback has ended on a card above 0.8 x scale, the last animation name is played
        // again with -1 as its play count.
        if (GetComponent<RectTransform>().localScale.x > 0.8f) {
            if (!db.GetComponent<UnityArmatureComponent>().animation.isPlaying) {
                db.GetComponent<UnityArmatureComponent>().animation.Play(db.GetComponent<UnityArmatureComponent>().animation.lastAnimationName, -1, false);
            }
        }
        else {
            if(db.GetComponent<UnityArmatureComponent>().animation.isPlaying) {
                db.GetComponent<UnityArmatureComponent>().animation.Stop(null);
            }
        }
    }

    public void setLocked(bool isLock) {
        if(isLock) {
            db.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait_lock");
            // Locked price text depends on the theme: 7 shows 24.00, 1 shows 3.00, any other id
            // 6.00.
            switch (themeId) {
                case 7:
                    price.GetComponent<Text>().text = "￥24.00";
                    break;
                case 1:
                    price.GetComponent<Text>().text = "￥3.00";
                    break;
                default:
                    price.GetComponent<Text>().text = "￥6.00";
                    break;
            }
        } else {
            db.GetComponent<UnityArmatureComponent>().armature.animation.Play("wait");
            // Unlocked theme 7 gets a centred placeholder text whose font depends on the suffix:
            // "cn" uses one font, any other suffix the other.
            if (themeId == 7) {
                price.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                if (Configs.languageSuffix.Equals("cn")) {
                    price.GetComponent<Text>().font = Resources.Load<Font>(Constants.SCENE_PATH + "UI/Pics/SourceHanSansCN-Heavy");
                    price.GetComponent<Text>().text = "敬请期待";
                } else {
                    price.GetComponent<Text>().font = Resources.Load<Font>(Constants.SCENE_PATH + "UI/Pics/GenJyuuGothic-Heavy");
                    price.GetComponent<Text>().text = "coming \n soon";
                }
            }
            else {
                // Other unlocked themes show no price at all.
                price.GetComponent<Text>().text = "";
            }
        }
    }

    public bool isLocked() {
        // Themes 1 and 7 always count as unlocked; any other theme is locked until the product
        // with its id as a string is purchased, e.g. theme 3 checks "3".
        if(themeId == 1 || themeId == 7) {
            return false;
        }
        return !IAPHelper.Helper.HasPurchasedProduct(themeId + "");
    }

    public void refresh() {
        setLocked(isLocked());
    }
}
