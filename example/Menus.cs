// The host's builders of the theme wheel and the settings screen.
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// The order cn, en, sp, pt, de, fr fixes both the hint fields and the language buttons built
    /// from this list.
    /// </summary>
    static readonly string[] languages = { "cn", "en", "sp", "pt", "de", "fr" };

    /// <summary>The wheel sits in the middle of the screen; its themes are 800 pixels wide, 1000 apart.</summary>
    static void ThemeScene()
    {
        Common();
        var wheel = Obj("wheel", null, Screen.width / 2, Screen.height / 2, typeof(RectTransform));
        // Seven theme items, each 800 x 800 with a price text 300 below its centre, a theme
        // armature and a ScrollItem.
        for (int i = 1; i <= 7; i++)
        {
            var item = Obj("theme" + i, wheel, 0, 0, typeof(RectTransform), typeof(AudioSource));
            item.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 800);
            Obj("price", item, 0, -300, typeof(RectTransform), typeof(Text));
            Armature("Armature", item, "theme" + i);
            item.AddComponent<ScrollItem>();
        }
        // ScrollWheel is added only after all seven items exist under the wheel.
        wheel.AddComponent<ScrollWheel>();
        var theme = New<ThemeBehavior>("ThemeControl");
        theme.wheel = wheel;
        // noAdsText is a root object, not a child of the wheel.
        theme.noAdsText = New<Text>("noAdsText");

        var shop = New<StageShopCanvas>("shopCanvas", null, typeof(AudioSource));
        (shop.popMask, shop.panel1, shop.panel2, shop.panel3) = ShopPanels(shop.gameObject);
        // Unlike the map's shop, this one has a changeablePic under panel3.
        shop.changeablePic = Obj("changeablePic", shop.panel3, 0, 0, typeof(Image));

        var parent = New<ParentConfirm>("ParentConfirmCanvas");
        // The confirm canvas carries two AudioSources, with clips popup_Show and popup_Close added
        // in that order.
        parent.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "popup_Show" };
        parent.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "popup_Close" };
        parent.popMask = Obj("popMask", parent.gameObject, 0, 0, typeof(Image));
        parent.popBg = Obj("popBg", parent.gameObject);
        parent.question = New<Text>("question", parent.popBg);
        parent.result = New<Text>("result", parent.popBg);
        parent.answer1 = New<Text>("answer1", parent.popBg);
        parent.answer2 = New<Text>("answer2", parent.popBg);
        parent.answer3 = New<Text>("answer3", parent.popBg);
        parent.hint = Obj("hint", parent.popBg);
        var hints = new GameObject[6];
        // Builds hint_cn to hint_fr under hint; for example, i = 2 gives hint_sp, which is
        // assigned to hintSpa.
        for (int i = 0; i < 6; i++) hints[i] = Obj("hint_" + languages[i], parent.hint);
        (parent.hintCn, parent.hintEn, parent.hintSpa, parent.hintPr, parent.hintGr, parent.hintFr) = (hints[0], hints[1], hints[2], hints[3], hints[4], hints[5]);

        var rate = New<rateCanvasInTheme>("rateCanvas");
        (rate.rattingPanel, rate.rattingBg, rate.rattingSale) = RatePanel(rate.gameObject);
    }

    static void SettingScene()
    {
        Common();
        var setting = New<SettingBehavior>("SettingControl");
        // Each settings button is a SpriteRenderer child at the control's origin.
        GameObject Button(string name) => Obj(name, setting.gameObject, 0, 0, typeof(SpriteRenderer));
        setting.btnGift = Button("btn_gift");
        setting.btnTerms = Button("btn_terms");
        setting.btnSetting = Button("btn_setting");
        setting.btnShare = Button("btn_share");
        setting.btnRatting = Button("btn_ratting");
        setting.btnContact = Button("btn_contact");

        var pop = New<PopUpBehavior>("popUp");
        setting.popUp = pop.gameObject;
        pop.popMask = Obj("popMask", pop.gameObject, 0, 0, typeof(SpriteRenderer));
        pop.popBg = Obj("popBg", pop.gameObject);
        pop.languageHint = Obj("languageHint", pop.popBg, 0, 3, typeof(SpriteRenderer));
        // Language buttons sit at x = -5, -3, -1, 1, 3 and 5, y = 1, and langTick starts over the
        // first one, lang_cn.
        for (int i = 0; i < 6; i++) Obj("lang_" + languages[i], pop.popBg, -5 + 2 * i, 1);
        pop.langTick = Obj("langTick", pop.popBg, -5, 1);
        pop.payTick = Obj("payTick", pop.popBg, 0, -2);

        var gift = New<GiftCanvas>("giftCodeCanvas");
        gift.panel = Obj("panel", gift.gameObject, 0, 0, typeof(Image));
        gift.bg = Obj("giftBg", gift.panel);
        var input = New<InputField>("giftCode", gift.bg);
        // One Text serves both as the input field's textComponent and as gift.text.
        input.textComponent = gift.text = New<Text>("text", input.gameObject);
        (gift.rattingPanel, gift.rattingBg, gift.rattingSale) = RatePanel(gift.gameObject);
        gift.aboutPanel = Obj("aboutPanel", gift.gameObject);
        gift.aboutBg = Obj("aboutBg", gift.aboutPanel);
        gift.version = New<Text>("version", gift.aboutBg);
        gift.aboutMask = Obj("aboutMask", gift.aboutBg);
        gift.termsPanel = Obj("termsPanel", gift.gameObject);
        gift.termsBg = Obj("termsBg", gift.termsPanel);
    }
}
