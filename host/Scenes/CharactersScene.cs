using GameFramework.Audio.Components;
using GameFramework.UI.Buttons.Components;
using GameFramework.UI.Dialogs.Components;
using GaldaRix.GameStructure.Characters.Components;
using GaldaRix.Scenes.Adventure;
using GaldaRix.UI.Buttons.Components;
using GaldaRix.UI.Dialogs.Components;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UniRx.Sdk;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The "Characters" scene: the GameManager object, the menus' music, the characters in a row
    /// (CharactersScene), the button of the selected character (its lock holds the unlock button; it
    /// has a click sound of its own), the back button, the dialog manager, the coin
    /// shop, the button that shows an ad for coins, the weapons menu with its video player, the
    /// settings dialog and the button to the level select; and the prefabs it uses: each
    /// character's selection-menu model and the confirm dialog.
    /// </summary>
    internal static class CharactersSceneBuilder
    {
        public const string Name = "Characters";

        public const string ConfirmDialog = "Dialogs/ConfirmDialog";

        public static void Build(HostOptions options)
        {
            GameManagerObject();
            var camera = MainCamera();
            camera.transform.position = new Vector3(0f, 1f, -6f);
            Add<BackgroundMusicManager>("BackgroundMusic").Enable = BackgroundMusicManager.ModeType.Restore;

            var canvas = Canvas().transform;
            var scene = Add<CharactersScene>("CharactersScene");
            scene.TargetCamera = camera;
            scene.ButtonUnselect = Button("ButtonUnselect", canvas);

            var characterButton = Button("ButtonCharacter", canvas).gameObject.AddComponent<GaldaRixCharacterButton>();
            Text("Name", characterButton.transform);
            Create("Unlocked", characterButton.transform, typeof(RectTransform));
            characterButton.LockGameObject = Create("Lock", characterButton.transform, typeof(RectTransform));
            var unlock = Button("UnlockSelectedButton", characterButton.LockGameObject.transform).gameObject.AddComponent<UnlockSelectedCharacterButton>();
            unlock.ConfirmDialogPrefab = Resources.Load<GameObject>(ConfirmDialog);
            unlock.ShowConfirmWindow = true;
            scene.ButtonCharacter = characterButton;
            characterButton.gameObject.AddComponent<OnButtonClickPlayerEffectAudio>().EffectClip = Resources.Load<AudioClip>("Audio/Start");

            Add<DialogManager>("DialogManager", canvas);

            var shop = Add<GaldaRixPurchasing>("GaldaRixPurchasing", canvas);
            var dialog = Add<Canvas>("Shop", shop.transform).transform;
            var product = Create("Product", Create("Products", dialog, typeof(RectTransform)).transform, typeof(RectTransform)).transform;
            Text("Name", product);
            Text("Count", product);
            Text("Price", product);
            Button("Close", dialog, shop, nameof(GaldaRixPurchasing.Hide));

            Button("ButtonCoinsAd", canvas).gameObject.AddComponent<OnClickViewAdRewardCoins>();

            Button("ButtonLaunchers", canvas, Menus.Launchers(canvas), nameof(GaldaRixBulletLaunchers.Show));
            Menus.VideoPlayer(canvas);
            Button("ButtonSettings", canvas, Menus.Settings(canvas), nameof(Settings.Show));
            Button("ButtonWorlds", canvas).gameObject.AddComponent<OnButtonClickLoadAssetBundleScene>().SceneName = LevelSelectSceneBuilder.Name;
        }

        public static void RegisterPrefabs()
        {
            for (var number = 1; number <= 3; number++)
            {
                var name = "Character" + number;
                Runtime.RegisterPrefab(string.Format("Characters/{0}SelectionMenu", name), () => CharacterModel(name));
            }
            Runtime.RegisterPrefab(ConfirmDialog, () =>
            {
                var dialog = Add<DialogInstance>("ConfirmDialog");
                Text("Title", dialog.transform);
                Text("Text", dialog.transform);
                Button("OK", dialog.transform, dialog, nameof(DialogInstance.DoneOk));
                Button("Cancel", dialog.transform, dialog, nameof(DialogInstance.DoneCancel));
                return dialog.gameObject;
            });
        }

        /// <summary>A character's model in the selection menu: tagged Player, with a collider a tap can hit.</summary>
        private static GameObject CharacterModel(string name)
        {
            var model = Create(name);
            model.tag = "Player";
            var collider = model.AddComponent<BoxCollider>();
            collider.center = new Vector3(0f, 1f, 0f);
            collider.size = new Vector3(1f, 2f, 1f);
            model.AddComponent<Animator>();
            return model;
        }
    }
}
