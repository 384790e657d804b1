/*
 * Builds scene objects, UI elements and components in code and sets their serialized fields by
 * name through Engine.Set. Node and Ui make plain and rect-transform objects, and Text, Image,
 * Button and Slider each add a component to a fresh Ui object. Listen picks a listener component
 * type from a table keyed by the channel's value type. Inside Engine.Build it joins that component
 * to the channel and to a new UnityEvent that carries the call.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene-building helpers for the host and the tests: what the engine's editor would hold as scene
/// data (objects, components, inspector fields, UI elements and the event listeners' joins).
/// </summary>
public static class Kit
{
    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // A false worldPositionStays keeps the local values as they are, and a null parent leaves
        // the object at the scene root.
        go.transform.SetParent(parent, false);
        // Activity is set after parenting, so an object can be created inactive under any parent.
        go.SetActive(active);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, bool active = true, float width = 100, float height = 100, float x = 0, float y = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rect = (RectTransform)go.transform;
        rect.SetParent(parent, false);
        // The size defaults to 100 by 100 at the parent's anchor point; Button asks for 160 by 40.
        rect.sizeDelta = new Vector2(width, height);
        rect.anchoredPosition = new Vector2(x, y);
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component and sets its inspector fields by name.</summary>
    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        Set(c, fields);
        return c;
    }

    public static void Set(object target, params (string field, object value)[] fields)
    {
        // The fields are applied in the order given, so a later entry for the same name overwrites
        // an earlier one.
        foreach (var (field, value) in fields) Engine.Set(target, field, value);
    }

    public static T Asset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    public static TextMeshProUGUI Text(Transform parent, string name, string text = "")
    {
        var t = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Image Image(Transform parent, string name, Sprite sprite = null)
    {
        var image = Ui(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    public static Button Button(Transform parent, string name, UnityAction onClick, string label = null, bool active = true)
    {
        var go = Ui(name, parent, active, 160, 40);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        // A null onClick leaves the button with no listener, and the caller joins one later.
        if (onClick != null) button.onClick.AddListener(onClick);
        // The label is a child text object named "Label", so Show prints it one level under the
        // button.
        if (label != null) Text(go.transform, "Label", label);
        return button;
    }

    public static Slider Slider(Transform parent, string name, float max, float value, UnityAction<float> onChange = null)
    {
        var slider = Ui(name, parent).AddComponent<Slider>();
        slider.maxValue = max;
        // maxValue is set first. The starting value then goes into the serialized m_Value field by
        // name, and onChange is joined only afterwards.
        Set(slider, ("m_Value", value));
        if (onChange != null) slider.onValueChanged.AddListener(onChange);
        return slider;
    }

    /// <summary>
    /// Maps each channel value type to its listener component type. Listen with any other T makes
    /// the indexer throw KeyNotFoundException when the build action runs.
    /// </summary>
    static readonly Dictionary<Type, Type> listeners = new Dictionary<Type, Type>
    {
        [typeof(int)] = typeof(IntEventListener),
        [typeof(bool)] = typeof(BoolEventListener),
        [typeof(float)] = typeof(FloatEventListener),
        [typeof(string)] = typeof(StringEventListener),
        [typeof(GameObject)] = typeof(GameObjectEventListener),
    };

    /// <summary>An event listener on the object: the channel's values go to the call.</summary>
    public static void Listen<T>(GameObject on, EventChannel<T> channel, UnityAction<T> call)
    {
        Engine.Build(() =>
        {
            // Uses the non-generic AddComponent, since the component type is only known from the
            // table at run time.
            var listener = on.AddComponent(listeners[typeof(T)]);
            var unityEvent = new UnityEvent<T>();
            unityEvent.AddListener(call);
            // The listener receives the channel and the event through its fields named
            // eventChannel and unityEvent.
            Set(listener, ("eventChannel", channel), ("unityEvent", unityEvent));
        });
    }
}
