using System.Linq;
using GameFramework.UI.Buttons.Components;
using GameFramework.UI.Dialogs.Components;
using GaldaRix.UI.Dialogs.Components;
using GaldaRix.UI.Dialogs.Components.BulletLaunchers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The menus that scenes share: the settings dialog (quality, render pipeline, language), the
    /// weapons menu and the launcher video player.
    /// </summary>
    internal static class Menus
    {
        /// <summary>
        /// The settings dialog "Settings": its sections (a button group, whose Close is not in the
        /// group), quality levels 0 to 5, the Low, Medium and High pipelines and the languages, each a
        /// toggle group, with OK and Cancel.
        /// </summary>
        public static CustomSettings Settings(Transform canvas)
        {
            var dialog = Dialog<CustomSettings>("Settings", canvas);
            var target = dialog.Target.transform;
            var sections = Add<ColorBasedButtonGroup>("Sections", target).transform;
            Button("Graphics", sections);
            Button("Language", sections);
            Button("Close", sections, dialog, nameof(DialogInstance.DoneCancel)).gameObject.AddComponent<ButtonGroupElement>().IgnoreGroup = true;
            Button("GraphicButton", target);
            Text("GraphicQualitySettings", target);
            var quality = Group("QualityArea", target);
            for (var level = 0; level <= 5; level++)
            {
                Toggle("Quality" + level, quality).gameObject.AddComponent<QualityLevelToggleItem>().TargetLevel = level;
            }
            Text("RenderSettings", target);
            var renders = Group("RenderArea", target);
            foreach (var name in new[] { "Low", "Medium", "High" })
            {
                Toggle(name, renders).gameObject.AddComponent<RendersToggleItem>().TargetAssteName = name;
            }
            var languages = Group("LanguageArea", target);
            foreach (var language in new[] { "English", "Chinese" })
            {
                var toggle = Toggle(language, languages);
                toggle.gameObject.AddComponent<LanguageToggleItem>().TargetLanguage = language;
            }
            Button("OK", target, dialog, nameof(DialogInstance.DoneOk));
            Button("Cancel", target, dialog, nameof(DialogInstance.DoneCancel));
            return dialog.GetComponent<CustomSettings>();
        }

        /// <summary>
        /// The weapons menu "Launchers": its dialog canvas holds the full-screen "Background" and the
        /// "Panel" on the right, whose content starts with the row template.
        /// </summary>
        public static GaldaRixBulletLaunchers Launchers(Transform canvas)
        {
            var menu = Add<GaldaRixBulletLaunchers>("Launchers", canvas);
            var dialog = Canvas("Dialog", menu.transform).transform;
            ((RectTransform)Create("Background", dialog, typeof(RectTransform)).transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            var panel = (RectTransform)Create("Panel", dialog, typeof(RectTransform)).transform;
            panel.sizeDelta = new Vector2(600f, Screen.height);
            var content = Create("Content", panel, typeof(RectTransform)).transform;

            var row = Create("LauncherItem", content, typeof(RectTransform)).AddComponent<BulletLaunchersItem>();
            var preview = Button("Preview", row.transform);
            var select = Button("Select", row.transform);
            var price = Create("Price", row.transform, typeof(RectTransform));
            Wire(row,
                ("_spriteEquipedEdge", Resources.Load<Sprite>("Sprites/UI/EquipedEdge")),
                ("_spriteDisableEdge", Resources.Load<Sprite>("Sprites/UI/DisableEdge")),
                ("_spriteOwnedEdge", Resources.Load<Sprite>("Sprites/UI/OwnedEdge")),
                ("_buttonBgEquiped", Resources.Load<Sprite>("Sprites/UI/ButtonEquiped")),
                ("_buttonBgNormal", Resources.Load<Sprite>("Sprites/UI/ButtonNormal")),
                ("_buttonPreview", preview),
                ("_imagePreview", Add<Image>("PreviewImage", preview.transform)),
                ("_imageBulletEdge", Add<Image>("Edge", row.transform)),
                ("_imageBullet", Add<Image>("Bullet", row.transform)),
                ("_textName", Text("Name", row.transform)),
                ("_textDescription", Text("Description", row.transform)),
                ("_buttonSelect", select),
                ("_buttonBackground", select.GetComponent<Image>()),
                ("_buttonLabel", select.GetComponentInChildren<Text>()),
                ("_PriceArea", price),
                ("_textPrice", Text("PriceText", price.transform)));
            return menu;
        }

        /// <summary>The launcher video player "VideoPlayer": a screen, a title and a close button.</summary>
        public static GaldaRixVideoPlayer VideoPlayer(Transform canvas)
        {
            var player = Create("VideoPlayer", canvas, typeof(RectTransform), typeof(VideoPlayer), typeof(AudioSource)).AddComponent<GaldaRixVideoPlayer>();
            player.Screen = Add<MeshRenderer>("Screen", player.transform);
            player.Title = Text("Title", player.transform);
            Button("Close", player.transform, player, nameof(GaldaRixVideoPlayer.Hide));
            return player;
        }

        private static Transform Group(string name, Transform parent)
        {
            return Add<ToggleGroup>(name, parent).transform;
        }

        /// <summary>A toggle with its label, in the group of its parent.</summary>
        private static Toggle Toggle(string name, Transform group)
        {
            var toggle = Add<Toggle>(name, group);
            toggle.group = group.GetComponent<ToggleGroup>();
            Text("Label", toggle.transform, name);
            return toggle;
        }

        /// <summary>Sets serialized fields of a component, as the inspector does, by name.</summary>
        private static void Wire(Object target, params (string Field, Object Value)[] fields)
        {
            JsonUtility.FromJsonOverwrite("{" + string.Join(",", fields.Select(f => string.Format("\"{0}\":{{\"instanceID\":{1}}}", f.Field, f.Value.GetInstanceID()))) + "}", target);
        }
    }
}
