// What the scene builders share: objects, UI pieces, prefabs, and the pass that plays the
// inspector for the fields a builder leaves empty (blank placeholders for art, the scene's own
// component for a component field).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Launcher
{
    public static partial class Scenes
    {
        /// <summary>
        /// These are the prefab roots of the scene being built. Register clears the list before
        /// each build, Prefab adds to it, and the wiring pass uses it to tell prefab fields from
        /// scene fields.
        /// </summary>
        static readonly List<GameObject> prefabs = new List<GameObject>();

        /// <summary>
        /// Every registered build runs clear, build, wire, in that order. Wire therefore sees only
        /// this scene's prefabs, and it runs after the builder, so it fills only the fields the
        /// builder left empty.
        /// </summary>
        static void Register(string name, Action build)
        {
            UnityEngine.SceneManagement.SceneManager.RegisterBuilder(name, () =>
            {
                prefabs.Clear();
                build();
                Wire();
            });
        }

        /// <summary>
        /// SetParent with false keeps the local position. An inactive object is switched off after
        /// parenting.
        /// </summary>
        static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (!active) go.SetActive(false);
            return go;
        }

        static T Obj<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        /// <summary>An asset object: instantiated by the game, never run or found itself.</summary>
        static GameObject Prefab(string name)
        {
            // Prefabs are kept in the list so that the wiring pass reaches their components too.
            var go = EngineLoop.MakePrefab(new GameObject(name));
            prefabs.Add(go);
            return go;
        }

        static Text Label(string name, GameObject parent, string text = "")
        {
            var t = Obj<Text>(name, parent);
            t.text = text;
            return t;
        }

        /// <summary>A UI button named after the handler its onClick calls.</summary>
        static Button Btn(GameObject parent, UnityAction handler, bool active = true)
        {
            // The button takes the handler's method name. For example, menu.NewCampaign gives a
            // button named "NewCampaign", which is the name a "click" command passes to
            // GameObject.Find.
            return Btn(handler.Method.Name, parent, handler, active);
        }

        static Button Btn(string name, GameObject parent, UnityAction handler, bool active = true)
        {
            var b = Obj<Button>(name, parent, active);
            b.onClick.AddListener(handler);
            return b;
        }

        static InputField Field(string name, GameObject parent)
        {
            var f = Obj<InputField>(name, parent);
            // The field's text component is a Text child named "Text".
            f.textComponent = Label("Text", f.gameObject);
            return f;
        }

        static GameObject Camera(string name = "Main Camera")
        {
            var go = Obj(name);
            // The MainCamera tag is what Camera.main looks for.
            go.tag = "MainCamera";
            go.AddComponent<Camera>();
            go.AddComponent<AudioListener>();
            return go;
        }

        static void EventSystemObject() { Obj<EventSystem>("EventSystem"); }

        static T Find<T>() where T : Component
        {
            // This returns the first match in AllSceneObjects order, or null when no object has a
            // T.
            foreach (var go in EngineLoop.AllSceneObjects())
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        // ---- the inspector's part ---------------------------------------------------------
        static readonly Assembly engine = typeof(GameObject).Assembly;

        /// <summary>Fills the fields that the scene's scripts expose and the builder left empty.</summary>
        static void Wire()
        {
            // The scene list is a snapshot taken before wiring. Objects that Blank creates during
            // the pass are therefore neither wired themselves nor offered as matches for later
            // fields.
            var scene = EngineLoop.AllSceneObjects().ToList();
            // This covers every object under each prefab, including inactive ones. Only components
            // from outside the engine assembly, meaning the game's scripts, are wired.
            foreach (var go in scene.Concat(prefabs.SelectMany(p => p.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))).ToList())
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb.GetType().Assembly != engine) WireFields(mb, go.transform.root.gameObject, scene);
        }

        static void WireFields(MonoBehaviour mb, GameObject root, List<GameObject> scene)
        {
            // A component counts as part of a prefab when its root is one of the listed prefabs.
            bool inPrefab = prefabs.Contains(root);
            // The loop walks up the class chain until it reaches an engine type. DeclaredOnly
            // makes each inherited field appear once, on the class that declares it.
            for (var t = mb.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A field is filled only if it is one the inspector would show. Fields that
                    // are neither public nor marked SerializeField are skipped. So are fields
                    // marked NonSerialized or HideInInspector, and readonly fields.
                    if (!(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) || (f.Attributes & FieldAttributes.NotSerialized) != 0
                        || f.GetCustomAttribute<HideInInspector>() != null || f.IsInitOnly) continue;
                    var v = f.GetValue(mb);
                    // Only a null array of engine objects gets filled, with a one-element array.
                    // An existing array, even an empty one, is left as it is. Arrays of other
                    // element types are skipped.
                    if (f.FieldType.IsArray)
                    {
                        if (v == null && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                        {
                            var one = Blank(f.FieldType.GetElementType(), f.Name, mb.gameObject, inPrefab, scene);
                            if (one == null) continue;
                            var arr = Array.CreateInstance(f.FieldType.GetElementType(), 1);
                            arr.SetValue(one, 0);
                            f.SetValue(mb, arr);
                        }
                        continue;
                    }
                    if (f.FieldType == typeof(AnimationCurve) && v == null) f.SetValue(mb, new AnimationCurve());
                    else if (f.FieldType == typeof(Gradient) && v == null) f.SetValue(mb, new Gradient());
                    else if (typeof(Object).IsAssignableFrom(f.FieldType) && (v == null || !(Object)v))
                    {
                        var blank = Blank(f.FieldType, f.Name, mb.gameObject, inPrefab, scene);
                        if (blank != null) f.SetValue(mb, blank);
                    }
                }
        }

        static Object Blank(Type type, string name, GameObject owner, bool inPrefab, List<GameObject> scene)
        {
            // A GameObject field gets a new child of the owner, named after the field. A field
            // name containing "text" in any case, such as "creditsText", also gets a Text
            // component.
            if (type == typeof(GameObject))
            {
                var go = Obj(name, owner);
                if (inPrefab) EngineLoop.MakePrefab(go);
                if (name.ToLowerInvariant().Contains("text")) go.AddComponent<Text>();
                return go;
            }
            if (type == typeof(Transform)) return (inPrefab ? EngineLoop.MakePrefab(Obj(name, owner)) : Obj(name, owner)).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A concrete engine component gets a new child carrying it. An InputField also
                // gets a Text child, as Field gives it.
                if (type.Assembly == engine && !type.IsAbstract)
                {
                    var c = (inPrefab ? EngineLoop.MakePrefab(Obj(name, owner)) : Obj(name, owner)).AddComponent(type);
                    var field = c as InputField;
                    if (field != null) field.textComponent = Label("Text", field.gameObject);
                    return c;
                }
                // A prefab field of a game script type is left empty. In the scene, it takes the
                // first snapshot object that has that component, or stays empty when none does.
                if (inPrefab) return null;
                foreach (var go in scene)
                {
                    var c = go.GetComponent(type);
                    if (c != null) return c;
                }
                return null;
            }
            // Any other Object type is created only when it is concrete and has a parameterless
            // constructor. It is named after the field.
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
    }
}
