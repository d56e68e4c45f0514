/*
 * Lines every configured character up in front of a camera, lets the player click one, then loads
 * the selected level. Start picks a default world and level, and LoadCharacters instantiates the
 * characters keyed by number in CharacterGameObjects. Update raycasts clicks against objects
 * tagged Player. SelectCharacter hides the other characters and shows both buttons, and Unselect
 * reverses this. Each frame the camera eases toward the chosen character, or back to the position
 * cached in GameSetup.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Characters.Components;
using GameFramework.GameStructure.Characters.ObjectModel;
using GaldaRix.GameStructure.Game.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.Scenes.Adventure
{
    /// <summary>
    /// The scene singleton for displaying and selecting characters.
    /// </summary>
    public class CharactersScene : Singleton<CharactersScene>
    {
        [Tooltip("The target camera that for display characters.")]
        public Camera TargetCamera;

        [Tooltip("Distance of camera moves up or down when character selected.")]
        public float CameraForwardOffsetY = -0.3f;

        [Tooltip("Percentage of the camera moving forward (between camera and character) when character selected.")]
        public float CameraForwardRatio = 0.5f;

        [Tooltip("The speed of the camera near the selected character.")]
        public float CameraForwardSpeed = 10;

        [Tooltip("Speed of receding the camera.")]
        public float CameraRecedingSpeed = 10;

        [Tooltip("GameFramework component for Character selected.")]
        public CharacterButton ButtonCharacter;

        [Tooltip("A button for unselect character.")]
        public Button ButtonUnselect;

        [Tooltip("Characters will be initialized at the horizontal position of Vector3(0, OffsetY, 0).")]
        public float CharacterInitOffsetY = 0.6f;

        [Tooltip("Angle of the rotation of the Y axis when character initialized.")]
        public float CharacterInitRotateY = 135;

        [Tooltip("Ratio of the screen horizons occupied when characters spread.")]
        [Range(0.1f, 0.9f)]
        public float Left2rightViewRatio = .5f;

        #region Private Fields

        /// <summary>
        /// Non-null while a character is chosen; Update uses it both to block new clicks and to
        /// choose the camera target.
        /// </summary>
        private Transform SelectedCharacter;

        /// <summary>
        /// Camera start position cached in GameSetup. It is the target the camera recedes to, and
        /// it also feeds the forward target and the spread width.
        /// </summary>
        private Vector3 CameraPosition;

        #endregion

        #region Methods

        protected override void GameSetup()
        {
            if (null == TargetCamera)
                TargetCamera = Camera.main;


            CameraPosition = TargetCamera.transform.position;


            ButtonUnselect.onClick.AddListener(Unselect);

            // Both buttons start hidden, so neither can be pressed before a character is chosen.
            ButtonCharacter.gameObject.SetActive(false);
            ButtonUnselect.gameObject.SetActive(false);

            AddListenerToButtonCharacter();
        }

        private void AddListenerToButtonCharacter()
        {
            ButtonCharacter.GetComponent<Button>().onClick.AddListener(() =>
            {
                // A click on a locked character does nothing; the level loaded is whatever
                // Levels.Selected holds, which Start sets when worlds or levels exist.
                if (GameManager.Instance.Characters.Selected.IsUnlocked)
                    GameKernel.LoadLevelByNumber(GameManager.Instance.Levels.Selected.Number);
            });
        }




        private void Start()
        {
            if (GameManager.Instance.Worlds.Items.Length > 0)
            {
                // Defaults to the first world and its first level, or to the first level overall
                // when no worlds are configured.
                GameManager.Instance.Worlds.Selected = GameManager.Instance.Worlds.Items[0];
                GameManager.Instance.Levels.SetSelected(GameManager.Instance.Worlds.Selected.Levels.Items[0]);
            }
            else if (GameManager.Instance.Levels.Items.Length > 0)
            {
                GameManager.Instance.Levels.SetSelected(GameManager.Instance.Levels.Items[0]);
            }
            LoadCharacters();
        }



        private void Unselect()
        {
            SelectedCharacter = null;
            foreach (var pair in CharacterGameObjects)
                pair.Value.SetActive(true);

            this.ButtonCharacter.gameObject.SetActive(false);
            this.ButtonUnselect.gameObject.SetActive(false);
        }

        private void SelectCharacter(int number)
        {
            GameManager.Instance.Characters.SetSelected(number);

            foreach (var pair in CharacterGameObjects)
            {
                if (pair.Key != number)
                    pair.Value.SetActive(false);
            }

            this.ButtonCharacter.gameObject.SetActive(true);
            this.ButtonUnselect.gameObject.SetActive(true);
        }

        private void Update()
        {
            // New clicks are ignored while a character is selected, so the choice can change only
            // after Unselect.
            if (Input.GetMouseButtonDown(0) && !SelectedCharacter)
            {
                Ray ray = TargetCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.CompareTag("Player"))
                {
                    foreach (var pair in CharacterGameObjects)
                    {
                        // The hit collider's object must be an instantiated root itself; a
                        // collider on a child object does not match.
                        if (pair.Value == hit.collider.gameObject)
                        {
                            SelectedCharacter = hit.collider.transform;
                            SelectCharacter(pair.Key);

                            break;
                        }
                    }
                }
            }

            if (SelectedCharacter)
            {
                // Character at (1,0.6,0), start camera at (0,1,-10), ratio 0.5 and offset -0.3
                // give (1,0.6,0)+(0,0.5,-5)+(0,-0.3,0) = (1,0.8,-5).
                var toPosition = SelectedCharacter.position + CameraPosition * (1 - CameraForwardRatio) +
                                 new Vector3(0, CameraForwardOffsetY, 0);
                // Each frame the camera covers a speed-times-deltaTime fraction of the remaining
                // gap; Lerp clamps that fraction to 1, so a large value snaps the camera.
                TargetCamera.transform.position = Vector3.Lerp(TargetCamera.transform.position, toPosition,
                    CameraForwardSpeed * Time.deltaTime);
            }
            else
            {
                TargetCamera.transform.position = Vector3.Lerp(TargetCamera.transform.position, CameraPosition,
                    CameraRecedingSpeed * Time.deltaTime);
            }
        }

        private readonly System.Collections.Generic.Dictionary<int, GameObject> CharacterGameObjects =
            new System.Collections.Generic.Dictionary<int, GameObject>();

        private void LoadCharacters()
        {
            var characterCount = GameManager.Instance.Characters.Items.Length;

            // The screen's right and left edges become world points, with the cached camera y and
            // z used as screen y and depth; the distance between them is the width the characters
            // spread over.
            var worldRight =
                TargetCamera.ScreenToWorldPoint(new Vector3(Screen.width, CameraPosition.y, CameraPosition.z));
            var worldLeft = TargetCamera.ScreenToWorldPoint(new Vector3(0, CameraPosition.y, CameraPosition.z));

            var diff = Vector3.Distance(worldRight, worldLeft);

            // Spacing between neighbours: a width of 10, a ratio of 0.5 and 4 characters give
            // 1.25.
            var diffEach = diff * Left2rightViewRatio / characterCount;

            var diffR2L = -1f;
            // Starts the row half its width left of centre. With spacing 1.25 and 4 characters,
            // maxLoc = 1.25 and modulus = 1, so the start is -1.875 and positions are -1.875,
            // -0.625, 0.625, 1.875. With 3 characters the start is -1.25, giving -1.25, 0, 1.25.
            var maxLoc = (Mathf.CeilToInt(characterCount / 2f) - 1) * diffEach;
            var modulus = (characterCount % 2 == 0) ? 1 : 0;

            var lastLoc = diffR2L * (maxLoc + (modulus * diffEach / 2));

            CharacterGameObjects.Clear();
            foreach (Character character in GameManager.Instance.Characters)
            {
                var characterPrefab = character.GetPrefabInGame();
                if (characterPrefab == null)
                    characterPrefab = character.GetPrefabSelectionMenu();
                if (characterPrefab == null)
                {
                    Debug.LogWarningFormat("Character prefab not configed, Number = {0}.", character.Number);
                    // A skipped character does not advance lastLoc, so the remaining row sits left
                    // of centre.
                    continue;
                }


                var rotation = Quaternion.Euler(new Vector3(0, CharacterInitRotateY, 0));
                var position = new Vector3(lastLoc, CharacterInitOffsetY, 0);

                var instance = GameObject.Instantiate(characterPrefab, position, rotation);
                
                // Keyed by character number; Dictionary.Add throws if two characters share a
                // number.
                CharacterGameObjects.Add(character.Number, instance);

                lastLoc += diffEach;
            }
                
        }
        #endregion
    }
}
