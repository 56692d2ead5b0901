/*
 * Drives the game from text commands. A run starts by registering every scene and popup builder,
 * resetting the engine on the full data path and loading LaunchPage. After that, each Exec call
 * parses one line and turns it into simulated pointer or key input followed by engine steps. Taps
 * and drags find their object by name or path, map it to a screen pixel, and first report whether
 * a raycast there would reach it. Every message goes to the one writer the engine also receives,
 * prefixed with a bracketed tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game: registers the scenes and popup prefabs, loads LaunchPage, steps 1/30 s
/// frames and turns typed commands into touches and keys.
/// </summary>
public class GamePlayer
{
    private readonly TextWriter m_Out;

    public GamePlayer(string dataDir, TextWriter output)
    {
        m_Out = output;
        Engine.Output = output;
        Scenes.RegisterAll();
        // GetFullPath resolves a relative --data DIR such as "data" against the current working
        // directory once, so Reset gets an absolute path.
        Engine.Reset(System.IO.Path.GetFullPath(dataDir));
        SceneManager.LoadScene("LaunchPage");
        Engine.Step();
    }

    /// <summary>Runs one typed command; false once the run should end.</summary>
    public bool Exec(string line)
    {
        // Removing empty entries lets extra spaces pass: "  tap   Tool1 " gives the two tokens tap
        // and Tool1.
        string[] p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // A blank line is ignored and keeps the run going.
        if (p.Length == 0) return true;
        switch (p[0])
        {
            // The when guards send any malformed form to default, so "wait abc" or a bare "tap"
            // reports an unknown command instead of failing.
            case "wait" when p.Length == 2 && TryFloat(p[1], out float s): Engine.Run(s); break;
            case "tap" when p.Length == 2: Tap(p[1]); break;
            // The hold is the optional fourth token; it falls back to 0.5 s when absent or not a
            // number, so "drag cereal1 bowl x" holds 0.5.
            case "drag" when p.Length >= 3: Drag(p[1], p[2], p.Length > 3 && TryFloat(p[3], out float h) ? h : 0.5f); break;
            case "key" when p.Length == 2:
                // Enum.TryParse matches the KeyCode member name case-sensitively and also accepts
                // a numeric value; one Step follows the press.
                if (Enum.TryParse(p[1], out KeyCode key)) { Engine.PressKey(key); Engine.Step(); }
                else Say("key", "no key " + p[1]);
                break;
            case "screen": Screen(); break;
            case "quit": return false;
            default: Say("error", "unknown command: " + line.Trim()); break;
        }
        return true;
    }

    /// <summary>
    /// Invariant culture keeps "0.5" parsing as a half on machines whose locale uses a decimal
    /// comma.
    /// </summary>
    private static bool TryFloat(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
    private void Say(string tag, string text) => m_Out.WriteLine("[" + tag + "] " + text);

    private void Tap(string name)
    {
        GameObject go = Find(name);
        if (go == null) { Say("tap", name + ": not found"); return; }
        Vector2 pos = ScreenPoint(go);
        if (!Engine.OnScreen(pos)) { Say("tap", name + ": off screen"); return; }
        // The report is taken before the press, from a raycast at the same point the press will
        // use.
        Report("tap", name, go, pos);
        Engine.SetPointer(true, pos);
        Engine.Step();
        // Press and release each get their own Step, so the pressed state lasts exactly one frame.
        Engine.SetPointer(false, pos);
        Engine.Step();
    }

    private void Drag(string name, string target, float hold)
    {
        GameObject go = Find(name), to = Find(target);
        if (go == null || to == null) { Say("drag", (go == null ? name : target) + ": not found"); return; }
        Vector2 from = ScreenPoint(go), end = ScreenPoint(to);
        // When only one end is off screen, that end is named; when both are, the check on from
        // names the dragged object.
        if (!Engine.OnScreen(from) || !Engine.OnScreen(end)) { Say("drag", (Engine.OnScreen(from) ? target : name) + ": off screen"); return; }
        Report("drag", name + " -> " + target, go, from);
        Engine.SetPointer(true, from);
        Engine.Step();
        // The pointer moves to i/6 of the way for i from 1 to 6: from (0,0) to (600,0) it visits
        // 100, 200 … 600, so the last move already sits on the end point.
        const int moves = 6;
        for (int i = 1; i <= moves; i++)
        {
            Engine.SetPointer(true, Vector2.Lerp(from, end, i / (float)moves));
            Engine.Step();
        }
        // The pointer stays pressed on the end point for hold seconds before the release there.
        Engine.Run(hold);
        Engine.SetPointer(false, end);
        Engine.Step();
    }

    // Says where a touch lands: on the object itself, or on what lies on top of it there.
    private void Report(string tag, string what, GameObject go, Vector2 pos)
    {
        GameObject hit = TopmostAt(pos);
        // The touch counts as reaching the object when nothing is hit, when the hit and the object
        // share a parent-child line, or when TakesOwnPress allows it.
        if (hit == null || hit.transform.IsChildOf(go.transform) || go.transform.IsChildOf(hit.transform) || TakesOwnPress(go, hit)) Say(tag, what);
        else Say(tag, what + ": refused, " + Path(hit) + " lies on top");
    }

    // A SpriteDrag reads the press itself under any collider on top; only the UI on top keeps it, where it checks for the UI.
    private static bool TakesOwnPress(GameObject go, GameObject hit)
    {
        // True only for an active, enabled SpriteDrag with canDrag set, unless dragCheckUGUI is on
        // and the hit carries an enabled Graphic that takes raycasts.
        return go.GetComponent<SpriteDrag>() is SpriteDrag drag && drag.isActiveAndEnabled && drag.canDrag
            && !(drag.dragCheckUGUI && hit.GetComponent<Graphic>() is Graphic ui && ui.enabled && ui.raycastTarget);
    }

    private static GameObject TopmostAt(Vector2 pos)
    {
        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = pos }, hits);
        // EventSystem.RaycastAll sorts its results, so index 0 is the nearest hit.
        return hits.Count > 0 ? hits[0].gameObject : null;
    }

    /// <summary>The active object by name or by the end of its path; where several match, the topmost.</summary>
    public static GameObject Find(string name)
    {
        // The "/" before the name keeps a suffix from matching part of a segment: "Tool1" matches
        // ".../firstBar/Tool1", but "ool1" does not.
        return Engine.AllActiveInOrder().LastOrDefault(g => g.name == name || Path(g).EndsWith("/" + name));
    }

    /// <summary>
    /// Recurses up to the root, so a bar tool reads "Canvas/firstBar/Tool1".
    /// </summary>
    public static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    public static Vector2 ScreenPoint(GameObject go)
    {
        Vector3 world = go.transform.position;
        // UI objects use their rect centre, which differs from their position when the pivot is
        // off centre; sprites with a box use the collider's centre.
        if (go.transform is RectTransform rt) world = rt.TransformPoint(rt.rect.center);
        else if (go.GetComponent<BoxCollider2D>() is BoxCollider2D box) world = box.bounds.center;
        Camera cam = Camera.main;
        // Without a main camera, the world point maps at 100 pixels per unit around (960, 540),
        // matching B.Canvas's 0.01 scale and 1920x1080 size: world (1.2, -0.5) gives (1080, 490).
        return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : new Vector2(world.x * 100 + 960, world.y * 100 + 540);
    }

    private void Screen()
    {
        foreach (GameObject g in Engine.AllActiveInOrder())
        {
            string line = Path(g);
            Image img = g.GetComponent<Image>();
            SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
            Text txt = g.GetComponent<Text>();
            Toggle tg = g.GetComponent<Toggle>();
            Graphic gr = g.GetComponent<Graphic>();
            // An Image is also a Graphic, so an image's line carries both its sprite and its
            // alpha.
            if (img != null && img.sprite != null) line += " sprite=" + img.sprite.name;
            if (sr != null && sr.sprite != null) line += " sprite=" + sr.sprite.name;
            if (txt != null && !string.IsNullOrEmpty(txt.text)) line += " text=\"" + txt.text + "\"";
            // A Graphic's alpha wins; the SpriteRenderer's alpha is used only when there is no
            // Graphic. Alpha prints with at most two decimals, e.g. 0.5 or 1.
            if (gr != null) line += " alpha=" + gr.color.a.ToString("0.##", CultureInfo.InvariantCulture);
            else if (sr != null) line += " alpha=" + sr.color.a.ToString("0.##", CultureInfo.InvariantCulture);
            if (tg != null) line += " on=" + tg.isOn.ToString().ToLowerInvariant();
            Say("screen", line);
        }
    }
}
