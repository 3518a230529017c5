/*
 * Helpers that create GameObjects with a name, an optional parent and a local position, then add
 * and set up components in one expression. Every builder starts from Obj, and Text, Line, Sprite
 * and Button each add one more layer of components on top. Size and Hide return the same object,
 * so calls can be chained, while Add returns the new component.
 */
using System;
using TMPro;
using UnityEngine;

// Short ways to lay out a scene's objects, as the Unity editor would have them
static class Make
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // The position is set after parenting, so x, y and z are local to the parent when there is
        // one, and world coordinates when there is none.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        // The setter runs right after AddComponent, before Add returns, so it sees the component
        // already on its object. A loop variable it captures still holds the current value. A null
        // setter leaves the defaults.
        set?.Invoke(c);
        return c;
    }

    public static GameObject Text(string name, GameObject parent, string text, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.Add<TextMeshPro>(t => t.text = text);
        return go;
    }

    // A text with its line from the text sheet
    public static GameObject Line(string name, GameObject parent, int line, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Text(name, parent, "", x, y, z);
        go.Add<TextItem>(t => t.lineNo = line);
        return go;
    }

    public static GameObject Sprite(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        // Each sprite gets a new Sprite that carries the object's own name.
        go.Add<SpriteRenderer>(s => s.sprite = new Sprite(name));
        return go;
    }

    // A GenericMenus button that sends function with values to target
    public static GameObject Button(string name, GameObject parent, float x, float y, string function, GameObject target, params string[] values)
    {
        // Buttons always sit at local z -0.5 in front of their parent, whatever z a caller would
        // want; they get a BoxCollider with its default size.
        GameObject go = Sprite(name, parent, x, y, -0.5f);
        go.Add<BoxCollider>();
        go.Add<GenericMenus>(m => { m.function = function; m.scriptContainer = target; m.values = values; });
        return go;
    }

    public static GameObject Size(this GameObject go, float x, float y)
    {
        go.transform.localScale = new Vector3(x, y, 1);
        return go;
    }

    public static GameObject Hide(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static GameObject Prefab(GameObject go) => Engine.Asset(go);
}
