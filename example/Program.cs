/*
 * Reads one command per line from standard input and drives the loaded scene with it until input
 * ends or Host reports a quit. Main filters and echoes each line, then hands it to Execute, which
 * splits it into words and sends it to Host (time, keys, axes, scenes) or to reflection helpers.
 * Call invokes a component method by name, Show and ShowAll print object state, and Format turns
 * field values into text. Any exception from a command is logged and the loop goes on with the
 * next line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does what the Unity player would for these scripts. It loads a scene, runs the frame
/// loop and passes a player's input in, one command a line on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        // The first argument names the scene to start in and defaults to "Main"; the builders were
        // handed to Host by Scenes.Register just before.
        Host.LoadScene(args.Length > 0 ? args[0] : "Main");
        string line;
        // QuitRequested is tested before each read, so a quit raised by the previous command stops
        // the loop without waiting for more input.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                // MethodInfo.Invoke wraps an exception thrown inside the called method in a
                // TargetInvocationException, so the inner one is logged to show the real error.
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " in " + line);
            }
        }
    }

    public static void Execute(string line)
    {
        // A quoted run becomes one word without its quotes, and anything else splits on
        // whitespace; for example call "Main Camera" Zoom 2 gives call, Main Camera, Zoom and 2.
        List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
            .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
        // Main passes no blank line, so words holds at least one entry.
        string command = words[0];
        GameObject target = words.Count > 1 ? GameObject.Find(words[1]) : null;
        // wait, key, axis, load and a bare show come before the target check, because their second
        // word is not an object name.
        if (command == "wait")
            Host.Run(Number(words[1]));
        else if (command == "key")
        {
            Host.Press(words[1]);
            // After the press, 0.04 seconds of frames run before the next command is read.
            Host.Run(0.04f);
        }
        else if (command == "axis")
            Host.SetAxis(words[1], Number(words[2]));
        else if (command == "load")
            Host.LoadScene(words[1]);
        else if (command == "show" && words.Count == 1)
            ShowAll();
        else if (target == null && words.Count > 1)
            Console.WriteLine("no active object " + words[1]);
        else if (command == "show")
            Show(words[1], target);
        else if (command == "move")
            target.transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
        else if (command == "call")
            Call(target, words[2], words.Skip(3).ToList());
        else
            Console.WriteLine("unknown command " + command);
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>Calls a public method on a component of the object, as a UI button or another
    /// script would; an IEnumerator it returns runs as a coroutine of that component.</summary>
    static void Call(GameObject target, string method, List<string> args)
    {
        foreach (Component c in Host.Components(target))
        {
            // Components are searched in the order Host.Components gives, and the first public
            // method whose name and parameter count match is taken, so overloads with the same
            // count are not told apart.
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Count);
            if (m == null)
                continue;
            object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            object result = m.Invoke(c, values);
            // A returned IEnumerator runs as a coroutine only on a MonoBehaviour; otherwise a
            // method that is not void prints its result after "= ".
            if (result is IEnumerator && c is MonoBehaviour)
                ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
            else if (m.ReturnType != typeof(void))
                Console.WriteLine("= " + result);
            // Only the first matching method runs.
            return;
        }
        Console.WriteLine("no method " + method + " with " + args.Count + " arguments on " + target.name);
    }

    static object Convert(string text, Type type)
    {
        // Numbers parse with the invariant culture, and bool accepts true or false in any letter
        // case.
        if (type == typeof(int))
            return int.Parse(text, CultureInfo.InvariantCulture);
        if (type == typeof(float))
            return Number(text);
        if (type == typeof(bool))
            return bool.Parse(text);
        if (type == typeof(GameObject))
            return GameObject.Find(text);
        // For a component parameter the word names an object, and the first of its components of
        // that type is passed, or null when the object or component is not found.
        if (typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = GameObject.Find(text);
            return go == null ? null : Host.Components(go).FirstOrDefault(type.IsInstanceOfType);
        }
        // Any other parameter type receives the raw string.
        return text;
    }

    static void ShowAll()
    {
        foreach (GameObject go in Host.ActiveObjects())
        {
            foreach (Component c in Host.Components(go))
            {
                // Only text labels, image fill amounts and canvas group alphas are listed, for
                // every active object.
                if (c is Text)
                    Console.WriteLine(go.name + ": \"" + ((Text)c).text + "\"");
                else if (c is Image)
                    Console.WriteLine(go.name + ": fill " + Format(((Image)c).fillAmount));
                else if (c is CanvasGroup)
                    Console.WriteLine(go.name + ": alpha " + Format(((CanvasGroup)c).alpha));
            }
        }
    }

    static void Show(string name, GameObject go)
    {
        Console.WriteLine(name + ": active " + go.activeInHierarchy + ", position " + go.transform.position
            + ", rotation " + go.transform.rotation.eulerAngles);
        // The Transform is skipped because position and rotation are printed above, and only
        // public instance fields are shown, not properties.
        foreach (Component c in Host.Components(go).Where(c => !(c is Transform)))
        {
            IEnumerable<string> fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Select(f => f.Name + "=" + Format(f.GetValue(c)));
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", fields));
        }
    }

    static string Format(object value)
    {
        // Floats show up to three decimals with no trailing zeros, so 0.12345f prints as 0.123 and
        // 2f as 2.
        if (value is float)
            return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
        if (value is string || value == null)
            return "\"" + value + "\"";
        // A destroyed Unity object tests false and prints null; a live one prints its name.
        if (value is UnityEngine.Object)
            return (UnityEngine.Object)value ? ((UnityEngine.Object)value).name : "null";
        // Dictionaries are checked before IEnumerable because they are enumerable too, and their
        // keys and values use plain ToString rather than Format.
        if (value is IDictionary)
            return "{" + string.Join(", ", ((IDictionary)value).Keys.Cast<object>().Select(k => k + ":" + ((IDictionary)value)[k])) + "}";
        if (value is IEnumerable)
            return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
        Type type = value.GetType();
        // A non-enum type from outside the core library that keeps the default ToString is printed
        // as its public fields, each through Format, so a struct with a float field a of 1.5 shows
        // as {a=1.5}.
        if (type.Assembly != typeof(object).Assembly && !type.IsEnum && type.GetMethod("ToString", Type.EmptyTypes).DeclaringType.Assembly == typeof(object).Assembly)
            return "{" + string.Join(", ", type.GetFields().Select(f => f.Name + "=" + Format(f.GetValue(value)))) + "}";
        return System.Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
