/*
 * Registers named builders for the loading screens, the block layer and the popups, and each
 * builder returns the root object it builds. The popups share one frame from Popup: their own
 * canvas, a 0.6-alpha shade over the screen, and a 1200×800 container that the popups' show and
 * hide animations scale or slide. Their buttons are made through Button inside the container. Each
 * popup lists its buttons in animDisables, which turns their touches off until the show animation
 * ends and again while the popup closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The prefabs the game opens by name: loading screens, the block layer and the shared popups.</summary>
public static class Prefabs
{
    public static void Register()
    {
        Engine.RegisterPrefab("Loading", () => LoadingScreen("Loading"));
        Engine.RegisterPrefab("Loading2", () => LoadingScreen("Loading2"));
        Engine.RegisterPrefab("BlockLayer2", () =>
        {
            RectTransform root = B.Canvas("BlockLayer2", 500);
            // Alpha 0 keeps the block invisible, but a Graphic with alpha 0 still takes raycasts,
            // so it catches touches across the full 1920×1080.
            B.Img("block", root, 0, 0, 1920, 1080).color = new Color(0, 0, 0, 0);
            return root.gameObject;
        });
        Engine.RegisterPrefab("ConfirmPopUp", () =>
        {
            ConfirmPopUpController p = Popup<ConfirmPopUpController>("ConfirmPopUp");
            p.txtInfo = B.Txt("txtInfo", p.container, 0, 100);
            // Yes and No mirror each other at x ±150.
            p.animDisables = new Graphic[] { Button(p, "BtnYes", -150, -150, p.OnClickYes), Button(p, "BtnNo", 150, -150, p.OnClickNo) };
            return p.gameObject;
        }, true);
        Engine.RegisterPrefab("RateUsPopUp", () =>
        {
            RateUsPopUp p = Popup<RateUsPopUp>("RateUsPopUp");
            p.rateUrl = "https://example.com/store/rate";
            p.animDisables = new Graphic[] { Button(p, "BtnRate", -150, -150, p.OnClickRate), Button(p, "BtnLater", 150, -150, p.Close) };
            return p.gameObject;
        }, true);
        Engine.RegisterPrefab("IapPopUp", () =>
        {
            IapPopUp p = Popup<IapPopUp>("IapPopUp");
            Graphic video = Button(p, "BtnVideo", 0, -250, p.OnClickVideo);
            // btnVideo keeps the video button's object, and its graphic is also added to
            // animDisables below.
            p.btnVideo = video.gameObject;
            p.animDisables = new Graphic[]
            {
                Button(p, "BtnFullVersion", -300, 100, p.OnClickBuyFullVersion), Button(p, "BtnPack", 0, 100, p.OnClickBuyPack),
                Button(p, "BtnNoAds", 300, 100, p.OnClickBuyNoAds), Button(p, "BtnRestore", -300, -250, p.OnClickRestore),
                video, Button(p, "BtnClose", 400, 300, p.Close),
            };
            return p.gameObject;
        }, true);
        Engine.RegisterPrefab("PresentPopup", () =>
        {
            PresentPopupController p = Popup<PresentPopupController>("PresentPopup");
            p.animDisables = new Graphic[] { Button(p, "BtnPresent", 0, 0, p.Close) };
            return p.gameObject;
        }, true);
        Engine.RegisterPrefab("StoryBoardPopup", () =>
        {
            StoryBoardPopup p = Popup<StoryBoardPopup>("StoryBoardPopup");
            // The picture is itself a large 1200×700 button, and clicking it closes the popup.
            p.picture = Button(p, "picture", 0, 50, p.OnClickClose, 1200, 700);
            p.txtInfo = B.Txt("txtInfo", p.container, 0, -380, 1400);
            p.animDisables = new Graphic[] { p.picture };
            return p.gameObject;
        }, true);
    }

    /// <summary>A popup's frame: its own canvas over the page, the shade and the container.</summary>
    public static T Popup<T>(string name) where T : BasePopUp
    {
        RectTransform root = B.Canvas(name, 100);
        T popup = root.gameObject.AddComponent<T>();
        popup.mask = B.Img("mask", root, 0, 0, 1920, 1080);
        // BasePopUp reads this alpha at Start, sets the shade clear, and fades it back up to 0.6
        // as the popup opens.
        popup.mask.color = new Color(0, 0, 0, 0.6f);
        // The container is what BasePopUp scales up from zero or slides in from y 1200.
        popup.container = B.Ui("container", root, 0, 0, 1200, 800);
        return popup;
    }

    /// <summary>A button in a popup's container.</summary>
    public static Image Button(BasePopUp popup, string name, float x, float y, Action onClick, float w = 160, float h = 120)
        => B.Btn(name, popup.container, x, y, onClick, w, h).GetComponent<Image>();

    /// <summary>A check-list popup: one tick a step, shown when that step is done.</summary>
    public static GameObject CheckList(string name)
    {
        CheckListPopup p = Popup<CheckListPopup>(name);
        // CheckListPopup uses checks[i] for STEP_(i+1) out of a five-entry array, so this array
        // can't hold more than five entries.
        p.checks = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Steps sit 200 apart, from x -400 to 400, and each check is a smaller 60×60 image
            // drawn on the same point as its step.
            B.Img("step" + (i + 1), p.container, -400 + i * 200, 0);
            p.checks[i] = B.Img("check" + (i + 1), p.container, -400 + i * 200, 0, 60, 60).gameObject;
        }
        p.animDisables = new Graphic[] { Button(p, "BtnClose", 500, 300, p.Close) };
        return p.gameObject;
    }

    private static GameObject LoadingScreen(string name)
    {
        RectTransform root = B.Canvas(name, 1000);
        Loading loading = root.gameObject.AddComponent<Loading>();
        // The loading background covers the full 1920×1080.
        loading.bg = B.Img("bg", root, 0, 0, 1920, 1080);
        return root.gameObject;
    }
}
