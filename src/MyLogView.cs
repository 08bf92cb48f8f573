using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game log: AddLog keeps the lines, and the MyLogView on the LogView object shows them
/// all in the Text beside it.
/// </summary>
public class MyLogView : MonoBehaviour {
    public static readonly List<string> lines = new List<string>();

    private Text text;
    private int shown = -1;

    public static void AddLog(string line) {
        lines.Add(line);
    }

    void Start() {
        text = GetComponent<Text>();
    }

    void Update() {
        if (shown != lines.Count) {
            shown = lines.Count;
            text.text = string.Join("\n", lines);
        }
    }
}
