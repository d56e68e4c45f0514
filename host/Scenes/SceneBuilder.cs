using System;
using GameFramework.GameStructure;
using GameFramework.Scripts.Audio.Components;
using GameFramework.UI.Dialogs.Components;
using GameFramework.UI.Other.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// Small helpers that the scene and prefab builders use to put objects together in code, in place of
    /// the scene and prefab files.
    /// </summary>
    internal static class SceneBuilder
    {
        public static GameObject Create(string name, Transform parent = null, params Type[] components)
        {
            var gameObject = new GameObject(name, components);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }
            return gameObject;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Create(name, parent).AddComponent<T>();
        }

        /// <summary>
        /// The "GameManager" object that each scene holds, as in the project's scenes: GameManager and
        /// ButtonAudioEffectManager. The first one (Loading's) stays; a later one gives its scene's
        /// buttons the click sound, then destroys itself as a duplicate GameManager does.
        /// </summary>
        public static GameObject GameManagerObject()
        {
            var manager = Create("GameManager");
            manager.AddComponent<GameManager>();
            manager.AddComponent<ButtonAudioEffectManager>().EffectClip = Resources.Load<AudioClip>("Audio/Click");
            return manager;
        }

        /// <summary>
        /// A background image that the ScreenBackground fits to the screen, behind the canvas's other
        /// children; the canvas scales with the screen from 1920x1080, matching its height.
        /// </summary>
        public static Image Background(Transform canvas)
        {
            var scaler = canvas.GetComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920f, 1080f);
            scaler.matchWidthOrHeight = 1f;
            var background = Add<Image>("Background", canvas);
            background.rectTransform.sizeDelta = new Vector2(1024f, 768f);
            background.gameObject.AddComponent<ScreenBackground>();
            return background;
        }

        public static Camera MainCamera()
        {
            var camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            return camera;
        }

        public static Canvas Canvas(string name = "Canvas", Transform parent = null)
        {
            var canvas = Add<Canvas>(name, parent);
            canvas.gameObject.AddComponent<CanvasScaler>();
            return canvas;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>A singleton dialog of the type: its DialogInstance shows and hides the "Dialog" child, which holds the title.</summary>
        public static DialogInstance Dialog<T>(string name, Transform canvas) where T : Component
        {
            var root = Create(name, canvas, typeof(RectTransform));
            var dialog = root.AddComponent<DialogInstance>();
            dialog.Target = Create("Dialog", root.transform, typeof(RectTransform));
            dialog.Target.SetActive(false);
            Text("Title", dialog.Target.transform);
            root.AddComponent<T>();
            return dialog;
        }

        /// <summary>A button with its label; the call is wired as in the inspector (kept when cloned).</summary>
        public static Button Button(string name, Transform parent, UnityEngine.Object target = null, string method = null)
        {
            var button = Add<Button>(name, parent);
            button.targetGraphic = button.gameObject.AddComponent<Image>();
            Text("Text", button.transform, name);
            if (target != null)
            {
                button.onClick.AddPersistentListener(target, method);
            }
            return button;
        }
    }
}
