/*
 * Drives the game from standard input. It builds the world and runs an opening three seconds.
 * After that, each non-empty line is one of three things: a mouse click, a printout of the active
 * hierarchy, or an "object method [number]" call made by reflection. Every line is followed by the
 * same run of frames, so the coroutines and timed Invokes it starts get to play out. The scene
 * field keeps the root that World.Build returns, for name lookups that GameObject.Find cannot
 * make.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Does the host's part: builds the world, then reads a line at a time, acts on it like the player's
/// input or a wired UI button, and runs three seconds of frames.
/// </summary>
public static class Program
{
    const float Step = 0.02f;
    static GameObject scene;

    public static void Main()
    {
        scene = World.Build();
        Run();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "") { continue; }
            if (Console.IsInputRedirected) { Console.WriteLine("> " + line); }
            // A click only raises the mouse flag, which is read by the first frame of the Run that
            // follows.
            if (line == "click") { Engine.Click(); }
            else if (line == "show") { Show(); }
            else { Command(line); }
            Run();
        }
    }

    static void Run()
    {
        // 3 / 0.02 is 150, so this runs 150 frames of 0.02 s, three seconds of game time.
        for (int i = 0; i < 3 / Step; i++) { Engine.Frame(Step); }
    }

    // "<object name> <method> [number]": calls that public method on the object's components.
    static void Command(string line)
    {
        string[] words = line.Split(' ');
        float? number = null;
        // A trailing number is split off only when three or more words remain, so "Player
        // SetActive 0" gives name Player, method SetActive and number 0, while in "Dash 5" the 5
        // is read as the method name.
        if (words.Length > 2 && float.TryParse(words[^1], out float n)) { number = n; words = words[..^1]; }
        string name = string.Join(" ", words[..^1]), method = words[^1];
        // GameObject.Find sees only active objects; the walk from the scene root also reaches
        // inactive ones such as Status, though nothing under the Prefabs holder.
        GameObject target = GameObject.Find(name) ?? Search(scene.transform, name);
        if (target == null) { Console.WriteLine("No object named " + name); return; }
        // SetActive belongs to GameObject rather than a behaviour; with no number, null != 0 is
        // true, so the object is switched on.
        if (method == "SetActive") { target.SetActive(number != 0); return; }
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            var info = behaviour.GetType().GetMethod(method);
            if (info == null) { continue; }
            var parameters = info.GetParameters();
            object[] args = new object[parameters.Length];
            float? left = number; // goes to the first number parameter
            // PointerEventData and Vector3 parameters get the target's position, the first other
            // parameter takes the number converted to its type, and the rest take their declared
            // defaults; "GameManager StageSelector 7" passes int 7.
            for (int i = 0; i < args.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (type == typeof(PointerEventData)) { args[i] = new PointerEventData { position = target.transform.position }; }
                else if (type == typeof(Vector3)) { args[i] = target.transform.position; }
                else if (left.HasValue) { args[i] = Convert.ChangeType(left.Value, type); left = null; }
                else { args[i] = parameters[i].DefaultValue; }
            }
            // Reflection wraps the called method's exception, so the inner one is logged when
            // there is one.
            try
            {
                object result = info.Invoke(behaviour, args);
                // A returned IEnumerator runs as a coroutine on the same behaviour, so its waits
                // span the following frames.
                if (result is IEnumerator routine) { behaviour.StartCoroutine(routine); }
                else if (info.ReturnType != typeof(void)) { Console.WriteLine(method + ": " + result); }
            }
            catch (Exception e) { Debug.LogError(e.InnerException ?? e); }
            return;
        }
        Console.WriteLine(name + " has no method " + method);
    }

    /// <summary>
    /// Depth-first from t itself, ignoring active state; the first match in child order wins.
    /// </summary>
    static GameObject Search(Transform t, string name)
    {
        if (t.gameObject.name == name) { return t.gameObject; }
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = Search(t.GetChild(i), name);
            if (found != null) { return found; }
        }
        return null;
    }

    // What the screen shows: the active objects as a tree, with their texts.
    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) { Show(root.transform, ""); }
    }

    static void Show(Transform t, string indent)
    {
        // An inactive object hides its whole subtree, the Prefabs holder included.
        if (!t.gameObject.activeSelf) { return; }
        string text = t.GetComponent<Text>()?.text ?? t.GetComponent<TextMeshProUGUI>()?.text;
        string position = t.position == Vector3.zero ? "" : " at " + t.position;
        // Newlines become " | ", so multi-line texts such as a tooltip's stay on one output line.
        Console.WriteLine(indent + t.gameObject.name + position + (string.IsNullOrEmpty(text) ? "" : ": " + text.Replace("\n", " | ")));
        for (int i = 0; i < t.childCount; i++) { Show(t.GetChild(i), indent + "  "); }
    }
}
