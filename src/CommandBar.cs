/*
 * Command bar of the game screen: Start makes one empty slot per step of the current map under
 * BarBg, AddCommand fills the first empty slot, and DeleteCommand empties the last filled one.
 * While StartRunCommand has set isRunning, adding, deleting and GoClick all do nothing until
 * EndRunCommand clears it. Each command object is named <command>_<slot>, and RunCommand and
 * ResetCommand pick its disabled or normal sprite again from the part before the underscore.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 命令栏 "GameUI"：玩家把方向命令放进 BarBg 下的格子 Bar1..BarN，小车按顺序执行
public class CommandBar : MonoBehaviour
{
    public GameObject tipImage;

    private Transform barBg;
    private bool isRunning = false;

    void Start()
    {
        barBg = transform.Find("BarBg");
        int step = ProgramGameManager.GetInstance().GetCurMapStep();
        for (int i = 1; i <= step; i++)
        {
            GameObject bar = new GameObject("Bar" + i);
            bar.transform.SetParent(barBg);
            // Slots run right from x = -8.5, one unit apart, so Bar3 sits at -6.5.
            bar.transform.localPosition = new Vector3(-9.5f + i, 0);
        }
    }

    private Sprite CommandSprite(string command, bool disabled)
    {
        // For example, ("Up", true) loads Scenes/GameScene/Pics/cmd_Up_disabled.
        return Resources.Load<Sprite>("Scenes/GameScene/Pics/cmd_" + command + (disabled ? "_disabled" : ""));
    }

    // 方向按钮：Right, Left, Up, Down，放进第一个空格
    public void AddCommand(string command)
    {
        if (isRunning)
        {
            return;
        }
        // Slots are scanned in child order, Bar1 first. When every slot is full, the command is
        // dropped without notice.
        foreach (Transform bar in barBg)
        {
            if (bar.childCount == 0)
            {
                GameObject item = new GameObject(command + "_" + bar.name, typeof(Image));
                item.GetComponent<Image>().sprite = CommandSprite(command, false);
                item.transform.SetParent(bar);
                item.transform.localPosition = Vector3.zero;
                return;
            }
        }
    }

    // 删除最后一个命令
    public void DeleteCommand()
    {
        if (isRunning)
        {
            return;
        }
        for (int i = barBg.childCount - 1; i >= 0; i--)
        {
            if (barBg.GetChild(i).childCount > 0)
            {
                // DestroyImmediate empties the slot at once, so a second delete in the same frame
                // moves on to the previous command.
                DestroyImmediate(barBg.GetChild(i).GetChild(0).gameObject);
                return;
            }
        }
    }

    // 开始按钮
    public void GoClick()
    {
        if (isRunning)
        {
            return;
        }
        // Only starts the transport; the running flag is set through StartRunCommand.
        FindObjectOfType<TransportControl>().StartTransport();
    }

    // 提示按钮：看激励视频后显示提示
    public void TipsClick()
    {
        // videoType is set to 3 before the rewarded video is requested.
        IAPHelper.videoType = 3;
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showAdsJili", "free");
    }

    public void btnShowTips()
    {
        tipImage.transform.DOScale(1, 0.3f);
        // Tells the first TransportControl found, by message, that the tip has been shown.
        FindObjectOfType<TransportControl>().gameObject.SendMessage("HasShowTips");
    }

    public void StartRunCommand()
    {
        isRunning = true;
    }

    public void EndRunCommand()
    {
        isRunning = false;
    }

    public void RunCommand(int index)
    {
        // index is 1-based like the slot names, and the slot must already hold a command.
        Transform item = barBg.Find("Bar" + index).GetChild(0);
        // Up_Bar2 gives Up, so the sprite becomes cmd_Up_disabled.
        item.GetComponent<Image>().sprite = CommandSprite(item.name.Split('_')[0], true);
    }

    public void ResetCommand()
    {
        foreach (Transform bar in barBg)
        {
            if (bar.childCount > 0)
            {
                bar.GetChild(0).GetComponent<Image>().sprite = CommandSprite(bar.GetChild(0).name.Split('_')[0], false);
            }
        }
    }
}
