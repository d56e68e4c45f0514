/*
 * Character selection button that, in legacy display mode, fills in the name, sprite, lock,
 * unlocked and highlight children from its game item. Start looks up the extra Unlocked and
 * Container children, and SetupDisplay then uses them. Outside legacy mode this override sets
 * nothing.
 */
using GameFramework.GameObjects;
using GameFramework.GameStructure.Characters.Components;
using GameFramework.GameStructure.GameItems.ObjectModel;
using GameFramework.UI.Other;
using UnityEngine;

namespace GaldaRix.GameStructure.Characters.Components
{
    public class GaldaRixCharacterButton : CharacterButton
    {
        /// <summary>
        /// 解锁标识对象
        /// </summary>
        private GameObject UnlockedGameObject;

        /// <summary>
        /// 图片容器
        /// </summary>
        private RectTransform Container;

        protected override void Start()
        {
            if (LegacyDisplayMode)
            {
                // Both lookups run before base.Start, so the fields are already set when the base
                // start-up code runs.
                UnlockedGameObject = GameObjectHelper.GetChildNamedGameObject(gameObject, "Unlocked", true);
                Container = GameObjectHelper.GetChildComponentOnNamedGameObject<RectTransform>(gameObject, "Container", true);
            }
            base.Start();
        }

        public override void SetupDisplay()
        {
            // An unlocked item still shows as locked until its unlock animation is marked shown.
            bool isShowUnlockedStatus = GameItem.IsUnlocked && GameItem.IsUnlockedAnimationShown;

            if (LegacyDisplayMode)
            {
                UIHelper.SetTextOnChildGameObject(gameObject, "Name", GameItem.Name, true);

                // Even-numbered items get their container's left offset moved to 108, for example
                // item 2 but not item 3.
                if (Container != null && GameItem.Number % 2 == 0)
                {
                    //变更容器的默认值和缩进值，使第二个图片容器布局正确显示
                    Container.offsetMin = new Vector2(108, 0f);
                }

                if (DisplayImage != null)
                {
                    Sprite sprite = GameItem.GetSpriteByType(GameItem.LocalisableSpriteType.SelectionMenu);
                    // Falls back to the item's general sprite when no selection-menu sprite
                    // exists.
                    DisplayImage.sprite = sprite ?? GameItem.Sprite;
                }
                if (LockGameObject != null)
                {
                    LockGameObject.SetActive(!isShowUnlockedStatus);
                }
                if (UnlockedGameObject != null)
                {
                    UnlockedGameObject.SetActive(isShowUnlockedStatus);
                }
                if (HighlightGameObject != null)
                {
                    HighlightGameObject.SetActive(GetGameItemManager().Selected.Number == GameItem.Number);
                }
            }
        }
    }
}
