// Stands in for the Unity editor's player: builds the scene (Scene), activates "Common", which opens the
// menu, then reads commands from standard input, one a line, until its end:
//   frames N                     run N frames of 1/60 s
//   key NAME                     that KeyCode is pressed in the next frame (Escape, UpArrow ...)
//   click OBJECT METHOD [ARG]    a button press: SendMessage to the active object of that name
//   set OBJECT FIELD VALUE       what the menu or the inspector sets, on the component that has the field
//   get OBJECT FIELD             what the inspector shows of that field
//   show [OBJECT]                the screen's texts, or that object's subtree
// Blank lines and lines starting with # are skipped.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static void Main()
	{
		Scene.Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			string[] word = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			try {
				Run(word);
			} catch (Exception e) {
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
	}

	static void Run(string[] word)
	{
		switch (word[0]) {
		case "frames":
			for (int i = int.Parse(word[1]); i > 0; i--) {
				Host.Frame(1f / 60);
			}
			break;
		case "key":
			Host.Press(Enum.Parse<KeyCode>(word[1]));
			break;
		case "click":
			Find(word[1]).SendMessage(word[2], word.Length > 3 ? Argument(word[3]) : null);
			break;
		case "set":
			FieldInfo set = Field(word[1], word[2], out object target);
			set.SetValue(target, set.FieldType.IsEnum ? Enum.Parse(set.FieldType, word[3]) : Convert.ChangeType(word[3], set.FieldType, CultureInfo.InvariantCulture));
			break;
		case "get":
			Console.WriteLine(word[2] + " = " + Field(word[1], word[2], out object source).GetValue(source));
			break;
		case "show":
			if (word.Length > 1) {
				Show(Find(word[1]).transform, "");
			} else {
				foreach (tk2dTextMesh text in Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<tk2dTextMesh>())) {
					if (text != null && text.text != "") {
						Console.WriteLine(Path(text.transform) + ": " + text.text);
					}
				}
			}
			break;
		default:
			Console.WriteLine("unknown command: " + word[0]);
			break;
		}
	}

	static GameObject Find(string name)
	{
		return GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
	}

	/// <summary>A field, or a path of them such as carItem[0].nitroUpgradeEquipped, on the component that has the first.</summary>
	static FieldInfo Field(string objectName, string path, out object owner)
	{
		string first = path.Split('.', '[')[0];
		owner = Find(objectName).GetComponents<Component>().FirstOrDefault(c => c.GetType().GetField(first, Fields) != null)
			?? throw new ArgumentException(objectName + " has no field " + first);
		FieldInfo field = null;
		foreach (string part in path.Split('.')) {
			if (field != null) {
				owner = field.GetValue(owner);
			}
			string[] name = part.Split('[', ']');
			field = owner.GetType().GetField(name[0], Fields) ?? throw new ArgumentException("no field " + name[0]);
			if (name.Length > 1) {
				owner = ((IList)field.GetValue(owner))[int.Parse(name[1])];
				field = null;
			}
		}
		return field;
	}

	static object Argument(string text)
	{
		if (bool.TryParse(text, out bool b)) {
			return b;
		}
		if (int.TryParse(text, out int i)) {
			return i;
		}
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : text;
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	static void Show(Transform t, string indent)
	{
		tk2dTextMesh text = t.GetComponent<tk2dTextMesh>();
		tk2dBaseSprite sprite = t.GetComponent<tk2dBaseSprite>();
		Console.WriteLine(indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + " at " + t.localPosition
			+ (text != null ? " \"" + text.text + "\" " + text.color : sprite != null ? " " + sprite.color : ""));
		foreach (Transform child in t) {
			Show(child, indent + "  ");
		}
	}
}
