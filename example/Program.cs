// The start: does Unity's part for the scene Level1. It loads the scene, runs frames and takes the player's
// input as commands, one a line on standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Registering must come first, because LoadScene looks the builder up by name and the dictionary
// indexer throws for a missing key.
Level1.Register();
SceneManager.LoadScene("Level1");
string line;
while ((line = Console.ReadLine()) != null)
{
    // Text after '#' is dropped and runs of spaces are ignored, so "wait 1 # settle" becomes
    // ["wait", "1"].
    string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    try
    {
        // Any exception, such as a missing word or an unknown object, skips only this line and
        // reading goes on.
        Run(words);
    }
    catch (Exception e)
    {
        Console.WriteLine("skipped '" + line.Trim() + "': " + e.Message);
    }
}

static void Run(string[] words)
{
    switch (words[0])
    {
        case "wait":
            // Time passes in 0.02 s frames, so "wait 1" runs 50 frames and a zero or negative wait
            // runs none.
            for (int frames = (int)Math.Round(Number(words[1]) / 0.02); frames > 0; frames--) PlayerLoop.RunFrame(0.02f);
            break;
        case "call":
            // The optional argument is passed as a double; MonoBehaviour.Send converts it to the
            // method's first parameter type, so "call Player ChangeMagicEffect 3" passes the int
            // 3.
            Find(words[1]).SendMessage(words[2], words.Length > 3 ? Number(words[3]) : null);
            break;
        case "trigger":
            // The second object's first Collider is passed; if it has none, the argument is null.
            Find(words[1]).SendMessage("OnTriggerEnter", Find(words[2]).GetComponent<Collider>());
            break;
        case "collide":
            GameObject other = Find(words[2]);
            Find(words[1]).SendMessage("OnCollisionEnter", new Collision { gameObject = other, collider = other.GetComponent<Collider>() });
            break;
        case "set":
            // First throws when no component has that type name. Enum fields are parsed by member
            // name, and other fields with the invariant culture.
            Component component = Find(words[1]).GetComponents<Component>().First(c => c.GetType().Name == words[2]);
            FieldInfo field = component.GetType().GetField(words[3]) ?? throw new ArgumentException("no field " + words[3]);
            field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, words[4])
                : Convert.ChangeType(words[4], field.FieldType, CultureInfo.InvariantCulture));
            break;
        case "axis":
            ETCInput.axes[words[1]] = (float)Number(words[2]);
            break;
        // With any word other than down or up, the guard fails and the line falls through to the
        // unknown-command error.
        case "key" when words[2] == "down" || words[2] == "up":
            if (words[2] == "down") Input.held.Add(words[1]); else Input.held.Remove(words[1]);
            break;
        case "ground":
            Find(words[1]).GetComponent<CharacterController>().isGrounded = bool.Parse(words[2]);
            break;
        // A bare "show" lists every object; "show <name>" falls to the next case.
        case "show" when words.Length == 1:
            Console.WriteLine($"time {Time.time:F2} s, timeScale {Time.timeScale}, audio paused {AudioListener.pause}");
            foreach (GameObject o in PlayerLoop.objects) Console.WriteLine($"  {o.name}: {(o.activeSelf ? "active" : "inactive")}, tag {o.tag}");
            break;
        case "show":
            Show(Find(words[1]));
            break;
        default:
            throw new ArgumentException("unknown command");
    }
}

static double Number(string word) => double.Parse(word, CultureInfo.InvariantCulture);

// Unlike GameObject.Find, this also finds inactive objects, taking the first match in creation
// order, and it throws when there is no match.
static GameObject Find(string name) =>
    PlayerLoop.objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object " + name);

// The object, then each component with its public fields and properties of plain values.
static void Show(GameObject shown)
{
    Console.WriteLine($"{shown.name}: {(shown.activeSelf ? "active" : "inactive")}, tag {shown.tag}");
    foreach (Component component in shown.GetComponents<Component>())
    {
        Type type = component.GetType();
        // Fields come first, then properties. Only plain values and Vector3 are shown; name and
        // tag are skipped because the object line already shows them.
        var values = type.GetFields().Select(f => (f.Name, Type: f.FieldType, Value: f.GetValue(component)))
            .Concat(type.GetProperties().Select(p => (p.Name, Type: p.PropertyType, Value: p.GetValue(component))))
            .Where(m => m.Name != "name" && m.Name != "tag"
                && (m.Type.IsPrimitive || m.Type.IsEnum || m.Type == typeof(string) || m.Type == typeof(Vector3)))
            .Select(m => m.Name + "=" + m.Value);
        if (component is Animator animator)
            values = values.Concat(animator.parameters.Where(p => p.Value).Select(p => "set:" + p.Key));
        Console.WriteLine($"  {type.Name}: {string.Join(" ", values)}");
    }
}
