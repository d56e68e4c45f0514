/*
 * Coin shop dialog that rebuilds one row per product from GaldaRixSettings each time it opens.
 * GameSetup must run first: it finds the dialog canvas and the Product row, which stays hidden as
 * a template. Show clears the previous rows, clones the template for each product and opens the
 * dialog. Hide only closes it.
 */
using GameFramework.GameObjects;
using GameFramework.GameObjects.Components;
using GameFramework.UI.Other;
using GaldaRix.GameStructure.Game.ObjectModel;
using UnityEngine;

namespace GaldaRix.UI.Dialogs.Components
{
    /// <summary>
    /// 金币商店：列出 GaldaRixSettings.PurchasingProducts 中的商品
    /// </summary>
    public class GaldaRixPurchasing : Singleton<GaldaRixPurchasing>
    {
        /// <remarks>
        /// 对话框对象
        /// </remarks>
        private GameObject _dialog;

        /// <remarks>
        /// 商品模板（隐藏，只用于复制）
        /// </remarks>
        private GameObject _productTemplate;

        /// <summary>
        /// 获得对话框（子 Canvas）和商品模板（名为 Product 的子对象），并隐藏它们
        /// </summary>
        protected override void GameSetup()
        {
            base.GameSetup();

            // The true argument lets an inactive canvas be found. The first Canvas among the
            // children becomes the dialog.
            _dialog = GetComponentInChildren<Canvas>(true).gameObject;
            _dialog.SetActive(false);

            _productTemplate = _dialog.GetChildNamedGameObject("Product", true);
            _productTemplate.SetActive(false);
        }

        /// <summary>
        /// 显示商店，每个商品一行（名称、数量、价格）
        /// </summary>
        public void Show()
        {
            // Rows are siblings of the template, so its parent is the list container. Every
            // sibling other than the template is an earlier clone and is destroyed, so repeated
            // Show calls do not stack duplicate rows.
            var content = _productTemplate.transform.parent;
            foreach (Transform row in content)
            {
                if (row.gameObject != _productTemplate)
                {
                    Destroy(row.gameObject);
                }
            }

            // A null product list opens an empty shop instead of throwing.
            foreach (var product in GaldaRixSettings.Instance.PurchasingProducts ?? new GaldaRixSettings.ProductItem[0])
            {
                var row = Instantiate(_productTemplate, content);
                UIHelper.SetTextOnChildGameObject(row, "Name", product.ProductName, true);
                UIHelper.SetTextOnChildGameObject(row, "Count", product.Count.ToString(), true);
                // The price always shows two decimals, so 4.5 reads as 4.50.
                UIHelper.SetTextOnChildGameObject(row, "Price", product.Price.ToString("0.00"), true);
                row.SetActive(true);
            }

            _dialog.SetActive(true);
        }

        /// <summary>
        /// 关闭商店
        /// </summary>
        public void Hide()
        {
            _dialog.SetActive(false);
        }
    }
}
