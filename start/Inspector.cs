// The start's inspector: creates a scene's real components and sets their serialized fields the way the editor would,
// with a child object per referenced object, buttons wired to the handlers the code names, and blank art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

public static class Inspector
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Components that a field of their type is pointed at instead of getting a child of its own (the scene's shared objects).
    public static readonly Dictionary<Type, Component> Shared = new Dictionary<Type, Component>();

    // The components of each prefab that a library names, by the prefab's object name.
    public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>();

    // Child objects that an object expects to find under it, by its name or its component's type name.
    public static readonly Dictionary<string, Type[]> Children = new Dictionary<string, Type[]>();

    // Buttons that sit inside a panel rather than beside their handler's component, by the button's name.
    public static readonly Dictionary<string, Type> Inside = new Dictionary<string, Type>();

    // Controllers whose button is on their own object.
    public static readonly HashSet<Type> OwnButton = new HashSet<Type>();

    // A handler's button that its panel holds under another name, by the handler's button name.
    public static readonly Dictionary<string, string> Renamed = new Dictionary<string, string>();

    // Objects that start hidden in the scene and are shown by the game's code, by component type or object name.
    public static readonly HashSet<Type> Hidden = new HashSet<Type>();
    public static readonly HashSet<string> HiddenNames = new HashSet<string>();

    public static GameObject Create(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name);
        if (types.Any(t => t.Name.Contains("UI") || t == typeof(Canvas))) go.AddComponent<RectTransform>();
        go.SetActive(false); // as in a loaded scene, Awake runs once the fields are set
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type type in types) Shared[type] = go.AddComponent(type);
        foreach (Type type in types) Fill(go.GetComponent(type), 0);
        go.SetActive(true);
        return go;
    }

    public static T Asset<T>() where T : ScriptableObject { return (T)Asset(typeof(T)); }

    // Scriptable objects that only a scene refers to, read from the array in Data/<file>.json.
    public static List<T> Assets<T>(string file) where T : ScriptableObject
    {
        using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file + ".json"))))
            return json.RootElement.EnumerateArray().Select(item => (T)Asset(typeof(T), item.Clone())).ToList();
    }

    // A scriptable object read from Data/<Name without SO>.json, with its own references filled.
    // A scriptable object held by another is read from its element in the other's file, items of a list from the list's elements.
    static object Asset(Type type, JsonElement data = default)
    {
        var so = ScriptableObject.CreateInstance(type);
        string file = Path.Combine(AppContext.BaseDirectory, "Data", type.Name.Replace("SO", "") + ".json");
        if (data.ValueKind == JsonValueKind.Undefined && File.Exists(file)) data = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
        if (data.ValueKind == JsonValueKind.Object) JsonUtility.FromJsonOverwrite(data.GetRawText(), so);
        so.name = data.ValueKind == JsonValueKind.Object && data.TryGetProperty("m_Name", out JsonElement name) ? name.GetString() : type.Name;
        Fill(so, 0, data);
        return so;
    }

    static void Fill(object owner, int depth, JsonElement data = default)
    {
        Type type = owner.GetType();
        for (Type t = type; t != null && !(t.Assembly == typeof(GameObject).Assembly && typeof(UnityEngine.Object).IsAssignableFrom(t)) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo field in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                if (field.IsStatic || field.IsInitOnly || field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField)))) continue;
                object value = field.GetValue(owner);
                if (field.FieldType.IsEnum && owner is Component named)
                {
                    // An enum the scene sets per object, read from the object's name: "CoinStock" holds Coin.
                    string match = Enum.GetNames(field.FieldType).Where(n => named.name.StartsWith(n)).OrderByDescending(n => n.Length).FirstOrDefault();
                    if (match != null) field.SetValue(owner, Enum.Parse(field.FieldType, match));
                    continue;
                }
                JsonElement inner = default;
                if (data.ValueKind == JsonValueKind.Object && data.TryGetProperty(field.Name, out inner) && inner.ValueKind == JsonValueKind.Array && typeof(IList).IsAssignableFrom(field.FieldType)
                    && field.FieldType.IsGenericType && typeof(ScriptableObject).IsAssignableFrom(field.FieldType.GetGenericArguments()[0]))
                {
                    var items = (IList)Activator.CreateInstance(field.FieldType);
                    foreach (JsonElement item in inner.EnumerateArray()) items.Add(Asset(field.FieldType.GetGenericArguments()[0], item));
                    field.SetValue(owner, items);
                    continue;
                }
                if (inner.ValueKind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(field.FieldType)) { field.SetValue(owner, Asset(field.FieldType, inner)); continue; }
                object made = Fill(owner, field.FieldType, value, Label(field.Name), depth);
                if (made != null) field.SetValue(owner, made);
            }
        if (owner is MonoBehaviour mb2)
            foreach (MethodInfo handler in ClickHandlers(type))
            {
                string name = handler.Name.Substring(2, handler.Name.Length - 7);
                if (mb2.transform.Find(name) != null) continue;
                // The panel's own button where it holds one, else a new one in the panel or beside the handler.
                Component panel = Inside.TryGetValue(name, out Type panelType) ? mb2.GetComponentInChildren(panelType, true) : null;
                Transform own = panel?.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == (Renamed.TryGetValue(name, out string held) ? held : name));
                if (own != null) { Wire(own.GetComponent<Button>() ?? own.gameObject.AddComponent<Button>(), handler, mb2); continue; }
                var button = (Button)Make(typeof(Button), name, mb2, depth);
                if (panel != null) button.transform.SetParent(panel.transform, false);
            }
    }

    // Returns a new value for the field, or null to keep the one it has.
    static object Fill(object owner, Type type, object value, string name, int depth)
    {
        Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        if (element != null && typeof(UnityEngine.Object).IsAssignableFrom(element))
        {
            var list = (IList)(value ?? Activator.CreateInstance(type, type.IsArray ? new object[] { 6 } : new object[0]));
            if (!type.IsArray && list.Count == 0) for (int i = 0; i < 6; i++) list.Add(null);
            for (int i = 0; i < list.Count; i++) if (list[i] == null) list[i] = Make(element, name + i, owner, depth);
            return list;
        }
        if (element != null && value is IList plains && element.IsClass && element.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(element) && depth < 6)
            foreach (object plain in plains) if (plain != null) Fill(plain, depth + 1); // a list's serialized items get their art too
        if (value is UnityEngine.Object existing && existing) return null;
        if (type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System") && element == null && depth < 6)
        {
            // The engine never leaves a serialized plain class empty.
            object plain = value ?? Activator.CreateInstance(type, true);
            Fill(plain, depth + 1);
            return plain;
        }
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) return null;
        return Make(type, name, owner, depth);
    }

    static object Make(Type type, string name, object owner, int depth)
    {
        if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : Asset(type);
        bool scene = typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject);
        if (!scene) return type.IsAbstract || type.GetConstructor(All, Type.EmptyTypes) == null ? null : Named((UnityEngine.Object)Activator.CreateInstance(type, true), name);
        if (owner is ScriptableObject)
        {
            GameObject prefab = Engine.BuildPrefab(name, root =>
            {
                foreach (Type part in Prefabs.TryGetValue(name, out Type[] parts) ? parts : new[] { type }) if (part != typeof(GameObject)) Fill(root.AddComponent(part), depth + 1);
            });
            return type == typeof(GameObject) ? (object)prefab : prefab.GetComponent(type);
        }
        if (Shared.TryGetValue(type, out Component shared)) return shared;
        if (type == typeof(Button) && owner is Component self && OwnButton.Contains(self.GetType())) return self.gameObject.AddComponent<Button>();
        if (depth > 6 || type.IsAbstract || type == typeof(Component) || type == typeof(MonoBehaviour) || type == typeof(Behaviour)) return null;
        var go = new GameObject(name);
        Transform parent = (owner as Component)?.transform;
        if (parent != null) go.transform.SetParent(parent, false);
        if (parent is RectTransform) go.AddComponent<RectTransform>();
        if (Children.TryGetValue(name, out Type[] children) || Children.TryGetValue(type.Name, out children))
            foreach (Type child in children) Make(child, child.Name, go.transform, depth + 1);
        if (type == typeof(GameObject)) { go.SetActive(!HiddenNames.Contains(name)); return go; }
        go.SetActive(false);
        Component c = go.AddComponent(type == typeof(Transform) ? typeof(RectTransform) : type);
        if (type == typeof(Transform) || type.Assembly == typeof(Main).Assembly && !type.Name.Contains("UI")) go.AddComponent<MeshRenderer>(); // a drawn object
        if (parent is RectTransform && type.Assembly == typeof(Main).Assembly) go.AddComponent<CanvasGroup>();
        if (c is Button button && owner is MonoBehaviour mb)
        {
            MethodInfo handler = ClickHandlers(owner.GetType()).FirstOrDefault(m => m.Name.Equals("On" + name + "Click", StringComparison.OrdinalIgnoreCase));
            if (handler != null) Wire(button, handler, mb);
        }
        if (!(c is Transform)) Fill(c, depth + 1);
        go.SetActive(!Hidden.Contains(type) && !HiddenNames.Contains(name));
        return c;
    }

    // A button's handlers: "On<Name>Click" methods that the button can call with no argument.
    static IEnumerable<MethodInfo> ClickHandlers(Type type) { return type.GetMethods(All).Where(m => m.Name.StartsWith("On") && m.Name.EndsWith("Click", StringComparison.OrdinalIgnoreCase) && m.GetParameters().All(p => p.IsOptional)); }

    // A handler's optional arguments keep their defaults, as the scene's button events leave them.
    static void Wire(Button button, MethodInfo handler, MonoBehaviour owner) { button.onClick.AddListener(() => handler.Invoke(owner, handler.GetParameters().Select(p => p.DefaultValue).ToArray())); }

    // A serialized field that the scene points at an asset, as the editor sets it, and a field's value.
    public static void Set(object owner, string field, object value) { owner.GetType().GetField(field, All).SetValue(owner, value); }
    public static object Get(object owner, string field) { return owner.GetType().GetField(field, All).GetValue(owner); }

    static T Named<T>(T obj, string name) where T : UnityEngine.Object { obj.name = name; return obj; }

    // "_playButton" → "PlayButton", the object's name in the scene.
    static string Label(string field)
    {
        string s = field.TrimStart('_');
        return s.Length == 0 ? field : char.ToUpperInvariant(s[0]) + s.Substring(1);
    }
}
