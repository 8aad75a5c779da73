// The start: does the engine's part (builds the scenes, runs frames of 1/30 s) and takes typed commands on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// This fixed step is handed to every Engine.RunFrame call here; Wait turns seconds into a
    /// count of these steps, so 1 second is 30 frames.
    /// </summary>
    public const float FRAME = 1f / 30f;

    public static void Main()
    {
        // The world is cleared before LoadStartup, which expects it empty. One frame then runs
        // before the prompt, so the new scene has been through a frame when the first command
        // arrives.
        Engine.Reset();
        Scenes.LoadStartup();
        Engine.RunFrame(FRAME);
        Console.WriteLine("Ready. Commands: click OBJECT METHOD [ARG...], drag OBJECT DX, mouse BUTTON X Y, back, wait SECONDS, net on|off, set TARGET MEMBER VALUE, show, quit");
        string line;
        // QuitRequested is tested before each read, so a quit raised by the game during the last
        // command ends the loop without waiting for more input. The end of input also ends it.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces give no empty words, and a blank line gives no words at all and is
            // skipped.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            // A failing command, such as one with too few words, a number that won't parse or an
            // unknown object, only prints its message, and the loop goes on.
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                // Calls made through reflection wrap whatever the called code throws in a
                // TargetInvocationException, so the inner exception carries the message worth
                // printing.
                Console.WriteLine("Error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
    }

    public static void Run(string[] words)
    {
        switch (words[0])
        {
            case "click":
                Click(Find(words[1]), words[2], words.Skip(3).ToArray());
                break;
            case "drag":
                // The touch's total movement is set to DX across and nothing up before press and
                // release are sent, so OnPress handlers that read UICamera.currentTouch on release
                // see that drag.
                UICamera.currentTouch = new UICamera.MouseOrTouch { totalDelta = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), 0) };
                Find(words[1]).SendMessage("OnPress", true);
                Find(words[1]).SendMessage("OnPress", false);
                Engine.RunFrame(FRAME);
                break;
            case "mouse":
                // Coordinates are parsed with the invariant culture, so a fraction is written with
                // a dot whatever the machine's locale; z is always 0.
                Engine.PressMouse(int.Parse(words[1]), new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture), 0));
                Engine.RunFrame(FRAME);
                break;
            case "back":
                Engine.PressKey(KeyCode.Escape);
                Engine.RunFrame(FRAME);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "net":
                // Only the word off cuts the network; any other second word makes it reachable.
                Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "set":
                // The value is every word after the member name, joined by single spaces, so text
                // with spaces can be set, though runs of spaces collapse to one.
                Set(words[1], words[2], string.Join(" ", words.Skip(3)));
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    public static void Wait(float seconds)
    {
        // The count is seconds divided by FRAME, rounded to the nearest whole frame. Wait 2 runs
        // 60 frames, while wait 0.01 gives 0.3, which rounds to 0 and runs none.
        for (int i = 0; i < Math.Round(seconds / FRAME); i++)
        {
            Engine.RunFrame(FRAME);
        }
    }

    private static GameObject Find(string name)
    {
        GameObject found = Engine.Find(name);
        if (found == null)
        {
            throw new ArgumentException("No object named " + name);
        }
        return found;
    }

    /// <summary>A button press: the game's public method of that name on a component of the object, then a frame; or SetActive
    /// on the object, as an editor would. A method of one parameter takes all the words as one text.</summary>
    public static void Click(GameObject target, string methodName, string[] args)
    {
        // Components are tried before the GameObject itself, so a component method wins over a
        // GameObject method of the same name.
        foreach (object candidate in target.GetComponents(typeof(Component)).Concat(new object[] { target }))
        {
            // Methods declared in the assembly that holds Engine are skipped, except SetActive, so
            // click OBJECT SetActive false still reaches the object.
            MethodInfo[] methods = candidate.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == methodName && (m.DeclaringType.Assembly != typeof(Engine).Assembly || m.Name == "SetActive")).ToArray();
            // An overload whose parameter count equals the word count comes first; failing that, a
            // one-parameter overload is taken when two or more words were given. With no words and
            // no parameterless overload, nothing matches on that candidate.
            MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length)
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 1 && args.Length > 1);
            if (method != null)
            {
                string[] texts = method.GetParameters().Length == args.Length ? args : new[] { string.Join(" ", args) };
                object[] values = method.GetParameters().Select((p, i) => Convert(texts[i], p.ParameterType)).ToArray();
                method.Invoke(candidate, values);
                // One frame runs after the call, so its effects are in place before the next
                // command.
                Engine.RunFrame(FRAME);
                return;
            }
        }
        throw new ArgumentException("No public method " + methodName + " on " + target.name);
    }

    /// <summary>A public field or property of a component of the named object, or of a stand-in's static class.</summary>
    private static void Set(string targetName, string memberName, string value)
    {
        GameObject target = Engine.Find(targetName);
        // An object of that name is looked for first, and its components supply instance members.
        // Only when no such object exists is a single null owner used, with a type of exactly that
        // name from the Engine assembly supplying static members.
        object[] owners = target != null ? target.GetComponents(typeof(Component)) : new object[] { null };
        Type staticType = target != null ? null : typeof(Engine).Assembly.GetTypes().FirstOrDefault(t => t.Name == targetName);
        foreach (object owner in owners)
        {
            Type type = owner != null ? owner.GetType() : staticType;
            BindingFlags flags = BindingFlags.Public | (owner != null ? BindingFlags.Instance : BindingFlags.Static);
            // A field is preferred over a property of the same name, and a property needs a public
            // setter. When no type was found, both lookups stay null and the error below is
            // thrown.
            FieldInfo field = type == null ? null : type.GetField(memberName, flags);
            PropertyInfo property = type == null ? null : type.GetProperty(memberName, flags);
            if (field != null)
            {
                field.SetValue(owner, Convert(value, field.FieldType));
                return;
            }
            if (property != null && property.GetSetMethod() != null)
            {
                property.SetValue(owner, Convert(value, property.PropertyType));
                return;
            }
        }
        throw new ArgumentException("Nothing public named " + memberName + " to set on " + targetName);
    }

    private static object Convert(string text, Type type)
    {
        if (type.IsEnum)
        {
            // Enum names are matched ignoring case, and Enum.Parse also takes the numeric value.
            // Other types go through ChangeType with the invariant culture, so a float is written
            // as 2.5; a type that is not IConvertible throws, and Main prints the error.
            return Enum.Parse(type, text, true);
        }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The active objects with their label texts, sprites, buttons and sliders, then UIDataManager's values.</summary>
    public static string Show()
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        // A root whose own active flag is off is left out, together with its whole subtree.
        foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf).ToList())
        {
            ShowObject(root, 0, text);
        }
        if (UIDataManager.Instance != null)
        {
            text.AppendLine("UIDataManager: " + string.Join(", ", UIDataManager.Instance.Values.Select(v => v.Key + "=" + v.Value)));
        }
        return text.ToString();
    }

    private static void ShowObject(GameObject shown, int depth, System.Text.StringBuilder text)
    {
        text.Append(new string(' ', depth * 2)).Append(shown.name);
        UILabel label = shown.GetComponent<UILabel>();
        UISprite sprite = shown.GetComponent<UISprite>();
        UIButton button = shown.GetComponent<UIButton>();
        UISlider slider = shown.GetComponent<UISlider>();
        if (label != null)
        {
            text.Append(" \"").Append(label.text).Append('"');
        }
        if (sprite != null)
        {
            text.Append(sprite.enabled ? " sprite " : " sprite(hidden) ").Append(sprite.spriteName).Append(" fill ").Append(sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            // The colour is printed only when red, green or blue differs from 1, so a plain white
            // sprite prints no colour; alpha is not checked.
            if (sprite.color.r != 1 || sprite.color.g != 1 || sprite.color.b != 1)
            {
                text.Append(' ').Append(sprite.color);
            }
        }
        if (button != null)
        {
            text.Append(button.isEnabled ? " (enabled)" : " (disabled)");
        }
        if (slider != null)
        {
            text.Append(" value ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        }
        text.AppendLine();
        // Children follow in transform order, two spaces deeper at each level, and an inactive
        // child hides its whole subtree.
        for (int i = 0; i < shown.transform.childCount; i++)
        {
            GameObject child = shown.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                ShowObject(child, depth + 1, text);
            }
        }
    }
}
