using System;
using System.Reflection;
using com.ixvoto.gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds objects the way a Unity scene or prefab holds them: components whose serialized fields are set
    /// (private ones included) before the objects wake up.
    /// </summary>
    internal static class Scene
    {
        public static readonly Vector3 CellSize = new Vector3(0.8f, 1f, 0.8f);

        public static GameObject New(string name, Transform parent = null, Vector3? position = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                go.transform.position = position.Value;
            }
            return go;
        }

        public static GameObject Prefab(string name)
        {
            return Engine.CreatePrefab(name);
        }

        /// <summary>Adds a component and sets its serialized fields from name/value pairs.</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                Set(component, (string)fields[i], fields[i + 1]);
            }
            return component;
        }

        public static void Set(object target, string fieldName, object value)
        {
            Field(target, fieldName).SetValue(target, value);
        }

        public static T Get<T>(object target, string fieldName)
        {
            return (T)Field(target, fieldName).GetValue(target);
        }

        private static FieldInfo Field(object target, string fieldName)
        {
            return Resources.FindField(target.GetType(), fieldName) ?? throw new ArgumentException($"{target.GetType().Name} has no field {fieldName}");
        }

        /// <summary>A box collider on the named layer, centred on the object.</summary>
        public static BoxCollider Box(GameObject go, string layer, Vector3 size)
        {
            go.layer = LayerMask.NameToLayer(layer);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            return box;
        }

        /// <summary>A piece's visible model: a child with a renderer (the art is a blank placeholder).</summary>
        public static GameObject Model(GameObject piece, string tag = "Untagged")
        {
            GameObject model = New("model", piece.transform);
            model.tag = tag;
            model.AddComponent<MeshRenderer>();
            return model;
        }

        public static AudioClip Sound()
        {
            return new AudioClip();
        }

        public static TMP_Text Text(string name, Transform parent, string text = "")
        {
            TextMeshProUGUI label = New(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        /// <summary>A button whose click calls the handler, as the scene's On Click list does.</summary>
        public static Button Button(string name, Transform parent, UnityAction onClick = null)
        {
            GameObject go = New(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        public static DieRoller6Sided[] Dice(Transform parent, int count)
        {
            DieRoller6Sided[] dice = new DieRoller6Sided[count];
            for (int i = 0; i < count; i++)
            {
                dice[i] = New("die" + i, parent).AddComponent<DieRoller6Sided>();
            }
            return dice;
        }
    }
}
