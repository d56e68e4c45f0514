using GameFramework.Display.Placement.Components;
using GameFramework.UI.Buttons.Components;
using GaldaRix.Scenes.Adventure;
using GaldaRix.Scenes.Adventure.LevelSelect;
using GaldaRix.UI.Buttons.Components;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The level-select scene, "LevelSelect": the worlds in a curved row (LevelWorldSelector), the
    /// world dialog with its level list (WorldDialog, ResetLevels), the start buttons and the way back
    /// to Characters; and its prefabs, a world and a level button.
    /// </summary>
    internal static class LevelSelectSceneBuilder
    {
        public const string Name = "LevelSelect";

        public const string WorldPrefab = "Worlds/World";

        public const string LevelItemPrefab = "UI/LevelItem";

        public static void Build(HostOptions options)
        {
            MainCamera().transform.position = new Vector3(0f, 0f, -5f);
            var canvas = Canvas().transform;

            var dialog = Add<WorldDialog>("WorldDialog", canvas);
            dialog.levelItemPrefab = Resources.Load<LevelItem>(LevelItemPrefab);
            var view = Canvas("Dialog", dialog.transform).transform;
            Text("WorldName", view);
            Text("WorldDesc", view);
            var levels = Create("Levels", view, typeof(RectTransform)).AddComponent<ScrollRect>();
            levels.content = (RectTransform)Create("Content", levels.transform, typeof(RectTransform)).transform;
            levels.gameObject.AddComponent<ResetLevels>();
            Button("StartGame", view, dialog, nameof(WorldDialog.StartGame));
            Button("Hide", view, dialog, nameof(WorldDialog.Hide));

            Add<LevelWorldSelector>("Worlds").defaultPrefab = Resources.Load<GameObject>(WorldPrefab);

            Button("ButtonStartGame", canvas).gameObject.AddComponent<OnButtonClickStartGame>();
            Button("ButtonStartLevelGame", canvas).gameObject.AddComponent<OnButtonClickStartLevelGame>();
            Button("ButtonBack", canvas).gameObject.AddComponent<OnButtonClickLoadAssetBundleScene>().SceneName = CharactersSceneBuilder.Name;
        }

        public static void RegisterPrefabs()
        {
            // A world: a planet that a tap can hit, locked or unlocked in its material, turning to the
            // camera while shown, with its label canvas.
            Runtime.RegisterPrefab(WorldPrefab, () =>
            {
                var world = Add<WorldItem>("World");
                var planet = world.gameObject.AddComponent<MeshRenderer>();
                planet.sharedMaterial = new Material(Shader.Find("Shader Graphs/Planet")) { name = "Planet" };
                planet.sharedMaterial.SetFloat("Vector1_DE6DDEA3", 0f);
                planet.sharedMaterial.SetColor("Color_78F15E01", Color.white);
                world.gameObject.AddComponent<BoxCollider>();
                Add<FixedRotation>("Rotation", world.transform);
                Canvas("Label", world.transform);
                return world.gameObject;
            });

            // A level button: its number (or BOSS) on a background of four, and its highlight.
            Runtime.RegisterPrefab(LevelItemPrefab, () =>
            {
                var item = Create("LevelItem", null, typeof(RectTransform)).AddComponent<LevelItem>();
                item.itemContainer = Create("Container", item.transform, typeof(RectTransform)).transform;
                Button("Button", item.itemContainer);
                item.selectedState = Create("Selected", item.itemContainer, typeof(RectTransform));
                item.backgroundDefaultLevel = Resources.Load<Sprite>("Sprites/UI/Level");
                item.backgroundDefaultLevelUnlocked = Resources.Load<Sprite>("Sprites/UI/LevelUnlocked");
                item.backgroundBossLevel = Resources.Load<Sprite>("Sprites/UI/BossLevel");
                item.backgroundBossLevelUnlocked = Resources.Load<Sprite>("Sprites/UI/BossLevelUnlocked");
                return item.gameObject;
            });
        }
    }
}
