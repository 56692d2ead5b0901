using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene and prefab builders share: make a child, a UI element, a button, a sprite.
/// Positions of UI elements are pixels from the screen centre; sprites are in world units.
/// </summary>
public static class B
{
    public static GameObject Go(string name, Transform parent = null, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    public static T Add<T>(Component on) where T : Component => on.gameObject.AddComponent<T>();
    public static T Add<T>(GameObject on) where T : Component => on.AddComponent<T>();

    public static Camera Camera()
    {
        GameObject g = new GameObject("Main Camera") { tag = "MainCamera" };
        g.transform.position = new Vector3(0, 0, -10);
        return g.AddComponent<Camera>();
    }

    /// <summary>A UI root: 1 pixel of its children is 1 screen pixel; popups and layers sort above with a higher order.</summary>
    public static RectTransform Canvas(string name = "Canvas", int sortingOrder = 0)
    {
        RectTransform rt = (RectTransform)Go(name, null, typeof(RectTransform)).transform;
        rt.gameObject.AddComponent<Canvas>().sortingOrder = sortingOrder;
        rt.localScale = Vector3.one * 0.01f;
        rt.sizeDelta = new Vector2(1920, 1080);
        return rt;
    }

    public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        RectTransform rt = (RectTransform)Go(name, parent, typeof(RectTransform)).transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        Image img = Ui(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
        img.sprite = Resources.Load<Sprite>(name);
        return img;
    }

    public static RawImage Raw(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        => Ui(name, parent, x, y, w, h).gameObject.AddComponent<RawImage>();

    public static Text Txt(string name, Transform parent, float x = 0, float y = 0, float w = 600, float h = 100)
    {
        Text t = Ui(name, parent, x, y, w, h).gameObject.AddComponent<Text>();
        t.raycastTarget = false;
        return t;
    }

    /// <summary>An image with a Button whose onClick runs the handler, and the squash of UITouchScale.</summary>
    public static Button Btn(string name, Transform parent, float x, float y, Action onClick, float w = 120, float h = 120)
    {
        Image img = Img(name, parent, x, y, w, h);
        Button b = img.gameObject.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(() => onClick());
        img.gameObject.AddComponent<UITouchScale>();
        return b;
    }

    public static SpriteRenderer Spr(string name, Transform parent, float x = 0, float y = 0, bool collider = false)
    {
        GameObject g = Go(name, parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        SpriteRenderer sr = g.AddComponent<SpriteRenderer>();
        sr.sprite = Resources.Load<Sprite>(name);
        if (collider) g.AddComponent<BoxCollider2D>();
        return sr;
    }

    public static ParticleSystem Particle(string name, Transform parent) => Go(name, parent).AddComponent<ParticleSystem>();
}
