using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public ShopRefillEnergyButton refillEnergyButton;

    public ShopIncMaxEnergyButton incMaxEnergyButton;

    public ShopCurrencyItemButton buySparks400Button;
    public ShopCurrencyItemButton buySparks800Button;
    public ShopCurrencyItemButton buySparks2000Button;
    public ShopCurrencyItemButton buySparks4000Button;

    public ShopCurrencyItemButton restrorePurchasesButton;

    public ShopRoadItemButton roadMaterialButton1;
    public ShopRoadItemButton roadMaterialButton2;

    public ShopColorSchemeItemButton colorSchemeMaterialButton1;
    public ShopColorSchemeItemButton colorSchemeMaterialButton2;

    public ShopHeroItemButton heroMaterialButton1;
    public ShopHeroItemButton heroMaterialButton2;

    private ShopPanel _shopPanel;

    private static string    kProductID400Sparks   = "400Sparks";
    private static string    kProductID800Sparks   = "800Sparks";
    private static string    kProductID2000Sparks  = "2000Sparks";
    private static string    kProductID4000Sparks  = "4000Sparks";
    private static string    kProductIDIncMaxEnergy = "IncMaxEnergy";
    private static string    kProductIDRoadMaterial1 = "RoadMaterial1";
    private static string    kProductIDRoadMaterial2 = "RoadMaterial2";
    private static string    kProductIDColorSchemeMaterial1 = "ColorSchemeMaterial1";
    private static string    kProductIDColorSchemeMaterial2 = "ColorSchemeMaterial2";
    private static string    kProductIDHeroMaterial1 = "kProductIDHeroMaterial1";
    private static string    kProductIDHeroMaterial2 = "kProductIDHeroMaterial2";

    private static string kProductNameApple400Sparks  = "com.zenvavex.justfly.400sparks";
    private static string kProductNameApple800Sparks  = "com.zenvavex.justfly.800sparks";
    private static string kProductNameApple2000Sparks = "com.zenvavex.justfly.2000sparks";
    private static string kProductNameApple4000Sparks = "com.zenvavex.justfly.4000sparks";
    private static string kProductNameAppleIncMaxEnergy = "com.zenvavex.justfly.incmaxenergy";
    private static string kProductNameAppleRoadMaterial1 = "com.zenvavex.justfly.roadmaterial1";
    private static string kProductNameAppleRoadMaterial2 = "com.zenvavex.justfly.roadmaterial2";
    private static string kProductNameAppleColorSchemeMaterial1 = "com.zenvavex.justfly.colorschemematerial1";
    private static string kProductNameAppleColorSchemeMaterial2 = "com.zenvavex.justfly.colorschemematerial2";
    private static string kProductNameAppleHeroMaterial1 = "com.zenvavex.justfly.heromaterial1";
    private static string kProductNameAppleHeroMaterial2 = "com.zenvavex.justfly.heromaterial2";
    
    private static string kProductNameGooglePlay400Sparks  = "com.zenvavex.justfly.400sparks";
    private static string kProductNameGooglePlay800Sparks = "com.zenvavex.justfly.800sparks";
    private static string kProductNameGooglePlay2000Sparks  = "com.zenvavex.justfly.2000sparks";
    private static string kProductNameGooglePlay4000Sparks  = "com.zenvavex.justfly.4000sparks";
    private static string kProductNameGooglePlayIncMaxEnergy = "com.zenvavex.justfly.incmaxenergy";
    private static string kProductNameGooglePlayRoadMaterial1 = "com.zenvavex.justfly.roadmaterial1";
    private static string kProductNameGooglePlayRoadMaterial2 = "com.zenvavex.justfly.roadmaterial2";
    private static string kProductNameGooglePlayColorSchemeMaterial1 = "com.zenvavex.justfly.colorschemematerial1";
    private static string kProductNameGooglePlayColorSchemeMaterial2 = "com.zenvavex.justfly.colorschemematerial2";
    private static string kProductNameGooglePlayHeroMaterial1 = "com.zenvavex.justfly.heromaterial1";
    private static string kProductNameGooglePlayHeroMaterial2 = "com.zenvavex.justfly.heromaterial2";

    private void Awake()
    {
        _shopPanel = transform.GetComponent<ShopPanel>();
    }

    private void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kProductID400Sparks, ProductType.Consumable, new IDs()
                           {
                               { kProductNameApple400Sparks, AppleAppStore.Name},
                               { kProductNameGooglePlay400Sparks, GooglePlay.Name},
                           });

        builder.AddProduct(kProductID800Sparks, ProductType.Consumable, new IDs()
                           {
                               { kProductNameApple800Sparks, AppleAppStore.Name},
                               { kProductNameGooglePlay800Sparks, GooglePlay.Name},
                           });

        builder.AddProduct(kProductID2000Sparks, ProductType.Consumable, new IDs()
                           {
                               { kProductNameApple2000Sparks, AppleAppStore.Name},
                               { kProductNameGooglePlay2000Sparks, GooglePlay.Name},
                           });

        builder.AddProduct(kProductID4000Sparks, ProductType.Consumable, new IDs()
                           {
                               { kProductNameApple4000Sparks, AppleAppStore.Name},
                               { kProductNameGooglePlay4000Sparks, GooglePlay.Name},
                           });

        builder.AddProduct(kProductIDIncMaxEnergy, ProductType.NonConsumable, new IDs()
                           {
                               { kProductNameAppleIncMaxEnergy, AppleAppStore.Name},
                               { kProductNameGooglePlayIncMaxEnergy, GooglePlay.Name},
                           });

        builder.AddProduct(kProductIDRoadMaterial1, ProductType.NonConsumable, new IDs()
                           {
                               { kProductNameAppleRoadMaterial1, AppleAppStore.Name},
                               { kProductNameGooglePlayRoadMaterial1, GooglePlay.Name},
                           });

        builder.AddProduct(kProductIDRoadMaterial2, ProductType.NonConsumable, new IDs()
                           {
                               { kProductNameAppleRoadMaterial2, AppleAppStore.Name},
                               { kProductNameGooglePlayRoadMaterial2, GooglePlay.Name},
                           });

        builder.AddProduct(kProductIDColorSchemeMaterial1, ProductType.NonConsumable, new IDs()
                           {
                               { kProductNameAppleColorSchemeMaterial1, AppleAppStore.Name},
                               { kProductNameGooglePlayColorSchemeMaterial1, GooglePlay.Name},
                           });

        builder.AddProduct(kProductIDColorSchemeMaterial2, ProductType.NonConsumable, new IDs()
                           {
                               { kProductNameAppleColorSchemeMaterial2, AppleAppStore.Name},
                               { kProductNameGooglePlayColorSchemeMaterial2, GooglePlay.Name},
                           });

        builder.AddProduct(kProductIDHeroMaterial1, ProductType.NonConsumable, new IDs()
                           {
                               { kProductNameAppleHeroMaterial1, AppleAppStore.Name},
                               { kProductNameGooglePlayHeroMaterial1, GooglePlay.Name},
                           });

        builder.AddProduct(kProductIDHeroMaterial2, ProductType.NonConsumable, new IDs()
                           {
                               { kProductNameAppleHeroMaterial2, AppleAppStore.Name},
                               { kProductNameGooglePlayHeroMaterial2, GooglePlay.Name},
                           });

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void Buy400Sparks()
    {
        // Buy the consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductID400Sparks);
    }

    public void Buy800Sparks()
    {
        // Buy the consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductID800Sparks);
    }

    public void Buy2000Sparks()
    {
        // Buy the consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductID2000Sparks);
    }

    public void Buy4000Sparks()
    {
        // Buy the consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductID4000Sparks);
    }

    public void BuyIncMaxEnergy()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDIncMaxEnergy);
    }

    public void BuyRoadMaterial1()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDRoadMaterial1);
    }

    public void BuyRoadMaterial2()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDRoadMaterial2);
    }

    public void BuyColorSchemeMaterial1()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDColorSchemeMaterial1);
    }

    public void BuyColorSchemeMaterial2()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDColorSchemeMaterial2);
    }

    public void BuyHeroMaterial1()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDHeroMaterial1);
    }

    public void BuyHeroMaterial2()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDHeroMaterial2);
    }

    void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    _shopPanel.ShowWaiting();

                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASING FAILED");

                    _shopPanel.ShowStatus(statusFormat, false);
                }
            }
        }
        catch (Exception)
        {
            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASING FAILED");

            _shopPanel.ShowStatus(statusFormat, false);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP SOMETHING WAS WRONG");

            _shopPanel.ShowStatus(statusFormat, false);

            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            _shopPanel.ShowWaiting();

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();

            apple.RestoreTransactions(result => 
            {
                if (result)
                {
                    string statusFormat = LocalizationController.Instance.GetTextValue("SHOP RESTORING COMPLETE");

                    _shopPanel.ShowStatus(statusFormat, false);
                }
                else
                {
                    string statusFormat = LocalizationController.Instance.GetTextValue("SHOP RESTORING NOT AVAILABLE");

                    _shopPanel.ShowStatus(statusFormat, false);
                }
            });
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        var sparks400Product    = m_StoreController.products.WithID(kProductID400Sparks);
        var sparks800Product    = m_StoreController.products.WithID(kProductID800Sparks);
        var sparks2000Product   = m_StoreController.products.WithID(kProductID2000Sparks);
        var sparks4000Product   = m_StoreController.products.WithID(kProductID4000Sparks);

        var incMaxEnergyProduct = m_StoreController.products.WithID(kProductIDIncMaxEnergy);

        var roadMaterial1       = m_StoreController.products.WithID(kProductIDRoadMaterial1);
        var roadMaterial2       = m_StoreController.products.WithID(kProductIDRoadMaterial2);

        var colorSchemeMaterial1 = m_StoreController.products.WithID(kProductIDColorSchemeMaterial1);
        var colorSchemeMaterial2 = m_StoreController.products.WithID(kProductIDColorSchemeMaterial2);

        var heroMaterial1        = m_StoreController.products.WithID(kProductIDHeroMaterial1);
        var heroMaterial2        = m_StoreController.products.WithID(kProductIDHeroMaterial2);

        incMaxEnergyButton.priceText.text = incMaxEnergyProduct.metadata.localizedPriceString;

        buySparks400Button.priceText.text = sparks400Product.metadata.localizedPriceString;
        buySparks800Button.priceText.text = sparks800Product.metadata.localizedPriceString;
        buySparks2000Button.priceText.text = sparks2000Product.metadata.localizedPriceString;
        buySparks4000Button.priceText.text = sparks4000Product.metadata.localizedPriceString;

        roadMaterialButton1.buttonText.text = roadMaterial1.metadata.localizedPriceString;
        roadMaterialButton1.buttonText.fontSize = 40;
        roadMaterialButton1.buttonText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -7, 0);
        roadMaterialButton2.buttonText.text = roadMaterial2.metadata.localizedPriceString;
        roadMaterialButton2.buttonText.fontSize = 40;
        roadMaterialButton2.buttonText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -7, 0);

        colorSchemeMaterialButton1.buttonText.text = colorSchemeMaterial1.metadata.localizedPriceString;
        colorSchemeMaterialButton1.buttonText.fontSize = 40;
        colorSchemeMaterialButton1.buttonText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -7, 0);
        colorSchemeMaterialButton2.buttonText.text = colorSchemeMaterial2.metadata.localizedPriceString;
        colorSchemeMaterialButton2.buttonText.fontSize = 40;
        colorSchemeMaterialButton2.buttonText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -7, 0);

        heroMaterialButton1.buttonText.text = heroMaterial1.metadata.localizedPriceString;
        heroMaterialButton1.buttonText.fontSize = 40;
        heroMaterialButton1.buttonText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -7, 0);
        heroMaterialButton2.buttonText.text = heroMaterial2.metadata.localizedPriceString;
        heroMaterialButton2.buttonText.fontSize = 40;
        heroMaterialButton2.buttonText.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -7, 0);

        incMaxEnergyButton.interactable = true;

        buySparks400Button.interactable = true;
        buySparks800Button.interactable = true;
        buySparks2000Button.interactable = true;
        buySparks4000Button.interactable = true;

        roadMaterialButton1.interactable = true;
        roadMaterialButton2.interactable = true;

        colorSchemeMaterialButton1.interactable = true;
        colorSchemeMaterialButton2.interactable = true;

        heroMaterialButton1.interactable = true;
        heroMaterialButton2.interactable = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded.
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, kProductID400Sparks, StringComparison.Ordinal))
        {
            int reward = 400;
            AppData.Instance.sparkCount += reward;

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED SPARKS");
            statusFormat = statusFormat.Replace("%I", reward.ToString());

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif
            
            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Sparks").SetEventLabel("400 Sparks").SetEventValue(400));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductID800Sparks, StringComparison.Ordinal))
        {
            int reward = 800;
            AppData.Instance.sparkCount += reward;

            AppData.Instance.isRemoveAds = true;

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED SPARKS");
            statusFormat = statusFormat.Replace("%I", reward.ToString());

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Sparks").SetEventLabel("800 Sparks + NoAds").SetEventValue(800));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductID2000Sparks, StringComparison.Ordinal))
        {
            int reward = 2000;
            AppData.Instance.sparkCount += reward;

            AppData.Instance.isRemoveAds = true;

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED SPARKS");
            statusFormat = statusFormat.Replace("%I", reward.ToString());

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Sparks").SetEventLabel("2000 Sparks + NoAds").SetEventValue(2000));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductID4000Sparks, StringComparison.Ordinal))
        {
            int reward = 4000;
            AppData.Instance.sparkCount += reward;

            AppData.Instance.isRemoveAds = true;
            
            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED SPARKS");
            statusFormat = statusFormat.Replace("%I", reward.ToString());

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Sparks").SetEventLabel("4000 Sparks + NoAds").SetEventValue(4000));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDIncMaxEnergy, StringComparison.Ordinal))
        {
            EnergyController.Instance.BuyAdditionalEnergy();
            AppData.Instance.isRemoveAds = true;

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED 5 MORE ENERGIES");
            statusFormat = statusFormat.Replace("%I", 5.ToString());

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Max Energy"));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductIDRoadMaterial1, StringComparison.Ordinal))
        {
            var materialInfo = roadMaterialButton1.GetComponent<ShopMaterialItemButton>().materialInfo;

            MaterialsData.Instance.SetActiveMaterial (materialInfo);

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED NEW ROAD");

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Road 1 Material").SetEventLabel(materialInfo.name).SetEventValue((long)materialInfo.cost));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductIDRoadMaterial2, StringComparison.Ordinal))
        {
            var materialInfo = roadMaterialButton2.GetComponent<ShopMaterialItemButton>().materialInfo;

            MaterialsData.Instance.SetActiveMaterial (materialInfo);

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED NEW ROAD");

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Road 2 Material").SetEventLabel(materialInfo.name).SetEventValue((long)materialInfo.cost));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductIDColorSchemeMaterial1, StringComparison.Ordinal))
        {
            var materialInfo = colorSchemeMaterialButton1.GetComponent<ShopMaterialItemButton>().materialInfo;

            MaterialsData.Instance.SetActiveMaterial (materialInfo);

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED NEW COLOR SCHEME");

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Color Scheme 1 Material").SetEventLabel(materialInfo.name).SetEventValue((long)materialInfo.cost));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductIDColorSchemeMaterial2, StringComparison.Ordinal))
        {
            var materialInfo = colorSchemeMaterialButton2.GetComponent<ShopMaterialItemButton>().materialInfo;

            MaterialsData.Instance.SetActiveMaterial (materialInfo);

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED NEW COLOR SCHEME");

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Color Scheme 2 Material").SetEventLabel(materialInfo.name).SetEventValue((long)materialInfo.cost));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductIDHeroMaterial1, StringComparison.Ordinal))
        {
            var materialInfo = heroMaterialButton1.GetComponent<ShopMaterialItemButton>().materialInfo;

            MaterialsData.Instance.SetActiveMaterial (materialInfo);

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED NEW STARS");

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Stars 1 Material").SetEventLabel(materialInfo.name).SetEventValue((long)materialInfo.cost));
        }
        else if(String.Equals(args.purchasedProduct.definition.id, kProductIDHeroMaterial2, StringComparison.Ordinal))
        {
            var materialInfo = heroMaterialButton2.GetComponent<ShopMaterialItemButton>().materialInfo;

            MaterialsData.Instance.SetActiveMaterial (materialInfo);

            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP PURCHASED NEW STARS");

            _shopPanel.ShowStatus(statusFormat, true);

#if (!UNITY_WEBGL)
            AkSoundEngine.PostEvent ("buy_shop", Game.Instance.gameObject);
#endif

            GAController.Instance.googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Shop").SetEventAction("Buy Stars 2 Material").SetEventLabel(materialInfo.name).SetEventValue((long)materialInfo.cost));
        }
        else
        {
            string statusFormat = LocalizationController.Instance.GetTextValue("SHOP SOMETHING WAS WRONG");

            _shopPanel.ShowStatus(statusFormat, false);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        string statusFormat = LocalizationController.Instance.GetTextValue("SHOP SOMETHING WAS WRONG");

        _shopPanel.ShowStatus(statusFormat, false);
    }
}
