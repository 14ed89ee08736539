/*
 * Builds and runs the shop screen. Awake asks the Purchaser on the same object to set up the
 * store, collects its six store buttons, and adds an item under the matching tab for each
 * spark-priced road, colour scheme and hero material. Tapping a spark item charges sparks if it is
 * not yet owned, then makes it the active material. The items and balance are redrawn when the
 * panel is enabled and whenever material colours or the spark count change. Tab taps from
 * UIController set state, and ShowStatus shows a message that hides itself after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: four tabs, the spark balance, a waiting sign and a status line, and an item for every
/// material of MaterialsData that costs sparks. Store items go through the Purchaser on the same
/// object; this panel shows whether they are owned.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    /// <summary>
    /// Status keys for a completed spark purchase, by material type. Items are only made for these
    /// three types, so each tapped item finds its key.
    /// </summary>
    private static readonly Dictionary<MaterialType, string> purchasedStatusKeys = new Dictionary<MaterialType, string> {
        {MaterialType.RoadMaterialType, "SHOP PURCHASED NEW ROAD"},
        {MaterialType.ColorSchemeMaterialType, "SHOP PURCHASED NEW COLOR SCHEME"},
        {MaterialType.HeroMaterialType, "SHOP PURCHASED NEW STARS"}
    };

    public delegate void StatusSuccessedEvent();
    /// <summary>
    /// Raised from ShowStatus only for a success message, such as a completed spark purchase.
    /// </summary>
    public event StatusSuccessedEvent StatusSuccessed;

    [Header("Tabs")]
    public ShopMenuItem roadMenuItem;
    public ShopMenuItem colorSchemeMenuItem;
    public ShopMenuItem heroMenuItem;
    public ShopMenuItem currencyMenuItem;

    [Header("Items")]
    public ShopRoadItemButton roadItemPrefab;
    public ShopColorSchemeItemButton colorSchemeItemPrefab;
    public ShopHeroItemButton heroItemPrefab;

    [Header("Status")]
    public Text sparkCountText;
    public Text statusText;
    public GameObject waiting;

    private ShopState _state;
    /// <summary>
    /// Holds the six store buttons and every spark item made in Awake; UpdateItems walks all of
    /// them.
    /// </summary>
    private List<ShopMaterialItemButton> _itemButtons = new List<ShopMaterialItemButton>();

    /// <summary>
    /// Marks the tab's menu item as current and shows only that tab's content.
    /// </summary>
    public ShopState state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;

            // All four tabs are set each time, so exactly one is current. For example, state =
            // Hero shows only the hero content and hides the other three.
            SetCurrentMenuItem(roadMenuItem, _state == ShopState.Road);
            SetCurrentMenuItem(colorSchemeMenuItem, _state == ShopState.ColorScheme);
            SetCurrentMenuItem(heroMenuItem, _state == ShopState.Hero);
            SetCurrentMenuItem(currencyMenuItem, _state == ShopState.Currency);
        }
    }

    private void Awake()
    {
        Purchaser purchaser = GetComponent<Purchaser>();
        // The store's prices are set first, so the owned items below show as owned.
        purchaser.InitializePurchasing();
        // The store buttons join the list so that UpdateItems also marks them owned or active.
        // Their clicks are not wired to OnTapMaterialItem here.
        _itemButtons.AddRange(new ShopMaterialItemButton[] {
            purchaser.roadMaterialButton1, purchaser.roadMaterialButton2,
            purchaser.colorSchemeMaterialButton1, purchaser.colorSchemeMaterialButton2,
            purchaser.heroMaterialButton1, purchaser.heroMaterialButton2
        });

        foreach (MaterialInfo material in SparkMaterialsByType(MaterialType.RoadMaterialType))
        {
            // AddItem returns the base type. The cast holds because the clone has the prefab's own
            // type.
            ShopRoadItemButton button = (ShopRoadItemButton)AddItem(roadItemPrefab, roadMenuItem, material);
            button.iconImage.sprite = material.shopIcon;
        }
        foreach (MaterialInfo material in SparkMaterialsByType(MaterialType.ColorSchemeMaterialType))
        {
            ShopColorSchemeItemButton button = (ShopColorSchemeItemButton)AddItem(colorSchemeItemPrefab, colorSchemeMenuItem, material);
            button.colorSchemeItem.mainColor = material.color;
            // Colour scheme materials are read as ColorSchemeMaterialInfo to get the obstacle
            // colour beside the main one.
            button.colorSchemeItem.obstacleColor = (material as ColorSchemeMaterialInfo).obstacleColor;
        }
        foreach (MaterialInfo material in SparkMaterialsByType(MaterialType.HeroMaterialType))
        {
            ShopHeroItemButton button = (ShopHeroItemButton)AddItem(heroItemPrefab, heroMenuItem, material);
            button.heroItem.color = material.color;
        }

        // These two subscriptions last from Awake to OnDestroy, so the items are redrawn even
        // while the panel is disabled.
        MaterialsData.Instance.MaterialColorsChanged += OnMaterialColorsChanged;
        AppData.Instance.SparkCountChanged += OnSparkCountChanged;
    }

    private void Start()
    {
        // UIController's tab events are joined in Start, which runs after every object's Awake.
        UIController.Instance.OnTapRoadMenuItemButtonEvent += OnTapRoadMenuItemButton;
        UIController.Instance.OnTapColorSchemeMenuItemButtonEvent += OnTapColorSchemeMenuItemButton;
        UIController.Instance.OnTapHeroMenuItemButtonEvent += OnTapHeroMenuItemButton;
        UIController.Instance.OnTapCurrencyMenuItemButtonEvent += OnTapCurrencyMenuItemButton;
    }

    private void OnDestroy()
    {
        MaterialsData.Instance.MaterialColorsChanged -= OnMaterialColorsChanged;
        AppData.Instance.SparkCountChanged -= OnSparkCountChanged;

        UIController.Instance.OnTapRoadMenuItemButtonEvent -= OnTapRoadMenuItemButton;
        UIController.Instance.OnTapColorSchemeMenuItemButtonEvent -= OnTapColorSchemeMenuItemButton;
        UIController.Instance.OnTapHeroMenuItemButtonEvent -= OnTapHeroMenuItemButton;
        UIController.Instance.OnTapCurrencyMenuItemButtonEvent -= OnTapCurrencyMenuItemButton;
    }

    private void OnEnable()
    {
        // A status left from the last visit is not shown again.
        waiting.SetActive(false);
        statusText.gameObject.SetActive(false);

        // Redrawn on each showing, so the items match the current materials and balance.
        UpdateItems();

        GAController.Instance.googleAnalytics.LogScreen("Shop");
    }

    public void ShowWaiting()
    {
        statusText.gameObject.SetActive(false);
        waiting.SetActive(true);
    }

    /// <summary>
    /// Shows the text for Consts.showShopStatusInSeconds; a newer status replaces an older one.
    /// </summary>
    public void ShowStatus(string text, bool isSuccess)
    {
        waiting.SetActive(false);
        statusText.text = text;
        statusText.gameObject.SetActive(true);

        if (isSuccess && StatusSuccessed != null)
        {
            StatusSuccessed();
        }

        // StopCoroutine by name only stops a coroutine started by name, so both calls use the
        // string. The earlier timer is dropped so it cannot hide the new text early.
        StopCoroutine("HideStatus");
        StartCoroutine("HideStatus", Consts.showShopStatusInSeconds);
    }

    private IEnumerator HideStatus(float waitInSeconds)
    {
        yield return new WaitForSeconds(waitInSeconds);
        statusText.gameObject.SetActive(false);
    }

    private ArrayList SparkMaterialsByType(MaterialType type)
    {
        ArrayList sparkMaterials = new ArrayList();
        // Keeps MaterialsByType's order. A type with no spark materials gives an empty list, and
        // that tab gets no items.
        foreach (MaterialInfo material in MaterialsData.Instance.MaterialsByType(type))
        {
            if (material.costType == CostType.Sparks)
            {
                sparkMaterials.Add(material);
            }
        }
        return sparkMaterials;
    }

    /// <summary>
    /// The item is named after its material, and holds the catalogue instance, as SetActiveMaterial
    /// needs.
    /// </summary>
    private ShopMaterialItemButton AddItem(ShopMaterialItemButton prefab, ShopMenuItem menuItem, MaterialInfo material)
    {
        ShopMaterialItemButton button = Instantiate(prefab);
        // Passing false keeps the prefab's local layout under the tab content instead of its world
        // position.
        button.transform.SetParent(menuItem.content.transform, false);
        button.name = material.name;
        button.materialInfo = material;
        // The lambda captures this call's button, so each item passes itself to OnTapMaterialItem.
        button.onClick.AddListener(() => OnTapMaterialItem(button));
        _itemButtons.Add(button);
        return button;
    }

    /// <summary>
    /// An owned item is made active; another is bought with sparks first, or refused when the
    /// sparks are too few.
    /// </summary>
    private void OnTapMaterialItem(ShopMaterialItemButton button)
    {
        MaterialInfo material = button.materialInfo;
        if (material.isBought == false)
        {
            // For example, 80 sparks against a cost of 100 shows the refusal and leaves the
            // balance and the active material unchanged.
            if (AppData.Instance.sparkCount < material.cost)
            {
                ShowStatus(LocalizationController.Instance.GetTextValue("SHOP NOT ENOUGH SPARKS"), false);
                return;
            }

            // The sparks are taken before SetActiveMaterial below, which runs for both newly
            // bought and already owned items.
            AppData.Instance.sparkCount -= material.cost;

            ShowStatus(LocalizationController.Instance.GetTextValue(purchasedStatusKeys[material.type]), true);

            AkSoundEngine.PostEvent("buy_shop", Game.Instance.gameObject);
        }

        MaterialsData.Instance.SetActiveMaterial(material);
    }

    /// <summary>
    /// Each item shows its spark price until bought, then whether it is the active one; a store
    /// item not yet bought keeps the store's price.
    /// </summary>
    private void UpdateItems()
    {
        foreach (ShopMaterialItemButton button in _itemButtons)
        {
            MaterialInfo material = button.materialInfo;
            // The check mark follows isActive on every button, the store ones included.
            button.checkIconImage.gameObject.SetActive(material.isActive);
            if (material.isBought)
            {
                button.buttonText.text = LocalizationController.Instance.GetTextValue(material.isActive ? "SHOP ACTIVE" : "SHOP OWNED");
            }
            else if (material.costType == CostType.Sparks)
            {
                button.buttonText.text = material.cost.ToString();
            }
        }

        sparkCountText.text = AppData.Instance.sparkCount.ToString();
    }

    private void SetCurrentMenuItem(ShopMenuItem menuItem, bool isCurrent)
    {
        menuItem.isCurrent = isCurrent;
        // A tab's content is shown only while its menu item is current.
        menuItem.content.SetActive(isCurrent);
    }

    private void OnMaterialColorsChanged()
    {
        UpdateItems();
    }

    private void OnSparkCountChanged()
    {
        UpdateItems();
    }

    private void OnTapRoadMenuItemButton(GameObject go)
    {
        state = ShopState.Road;
    }

    private void OnTapColorSchemeMenuItemButton(GameObject go)
    {
        state = ShopState.ColorScheme;
    }

    private void OnTapHeroMenuItemButton(GameObject go)
    {
        state = ShopState.Hero;
    }

    private void OnTapCurrencyMenuItemButton(GameObject go)
    {
        state = ShopState.Currency;
    }
}
