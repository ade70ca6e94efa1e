/*
 * Sells four consumable currency packs through Unity IAP. Start finds the GameController, Servers
 * and PlayerData components and initializes purchasing unless the static store controller is
 * already set. Update shows each pack's localized price once the store is ready, and the Buy_
 * handlers start purchases. ProcessPurchase records which coin and amount were bought, then starts
 * a server request that repeats until the reply contains done. Gold and Crystal switch between the
 * two pack panels.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public Text gold10000Price;
    public Text gold100000Price;
    public Text crystal10000Price;
    public Text crystal100000Price;
    public string Coin;
    public int Value;

    private GameController GC;
    private Servers servers;
    private PlayerData playerData;

    /// <summary>
    /// These IDs are registered in InitializePurchasing and compared in ProcessPurchase. Update
    /// repeats them as literals, so all of them must stay the same.
    /// </summary>
    public static string gold10000 = "gold10000";
    public static string gold100000 = "gold100000";
    public static string crystal10000 = "crystal10000";
    public static string crystal100000 = "crystal100000";

    public GameObject gold;
    public GameObject crystal;

    void Start()
    {
        GC = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        servers = GameObject.FindGameObjectWithTag("GameController").GetComponent<Servers>();
        playerData = GameObject.FindGameObjectWithTag("GameController").GetComponent<PlayerData>();

        // The controller is static, so it is shared by every instance and survives scene loads,
        // and a later Purchaser skips this call.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Runs each frame. Until OnInitialized has set the controller, the price texts are left alone.
    /// </summary>
    void Update()
    {
        if (m_StoreController != null)
        {
            gold10000Price.text = m_StoreController.products.WithID("gold10000").metadata.localizedPriceString;
            gold100000Price.text = m_StoreController.products.WithID("gold100000").metadata.localizedPriceString;
            crystal10000Price.text = m_StoreController.products.WithID("crystal10000").metadata.localizedPriceString;
            crystal100000Price.text = m_StoreController.products.WithID("crystal100000").metadata.localizedPriceString;
        }
    }

    /// <summary>
    /// Set only by OnInitialized. Both must be non-null for IsInitialized to return true.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Registers all four IDs as consumables and starts asynchronous setup. The result arrives in
    /// OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(gold10000, ProductType.Consumable);
        builder.AddProduct(gold100000, ProductType.Consumable);
        builder.AddProduct(crystal10000, ProductType.Consumable);
        builder.AddProduct(crystal100000, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Each Buy_ handler calls GC.Click.Play() and then passes its own pack ID to BuyProductID.
    /// </summary>
    public void Buy_gold10000()
    {
        GC.Click.Play();
        BuyProductID(gold10000);
    }
    public void Buy_gold100000()
    {
        GC.Click.Play();
        BuyProductID(gold100000);
    }
    public void Buy_crystal10000()
    {
        GC.Click.Play();
        BuyProductID(crystal10000);
    }
    public void Buy_crystal100000()
    {
        GC.Click.Play();
        BuyProductID(crystal100000);
    }


    /// <summary>
    /// Starts a store purchase only when the store is set up and the product exists and is
    /// available; every other case just logs. The outcome comes back through ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Matches the ID with ordinal comparison, sets Coin and Value and starts Purchase; for
    /// example, crystal100000 gives Crystal and 100000. Complete is returned at once, before the
    /// server answers. An unknown ID also gets Complete, with no request sent.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, gold10000, StringComparison.Ordinal))
        {
            print(args.purchasedProduct.definition.id + "successfully purchased ");
            Coin = "Gold";
            Value = 10000;
            StartCoroutine(Purchase());
        }
        if (String.Equals(args.purchasedProduct.definition.id, gold100000, StringComparison.Ordinal))
        {
            print(args.purchasedProduct.definition.id + "successfully purchased ");
            Coin = "Gold";
            Value = 100000;
            StartCoroutine(Purchase());
        }
        if (String.Equals(args.purchasedProduct.definition.id, crystal10000, StringComparison.Ordinal))
        {
            print(args.purchasedProduct.definition.id + "successfully purchased ");
            Coin = "Crystal";
            Value = 10000;
            StartCoroutine(Purchase());
        }
        if (String.Equals(args.purchasedProduct.definition.id, crystal100000, StringComparison.Ordinal))
        {
            print(args.purchasedProduct.definition.id + "successfully purchased ");
            Coin = "Crystal";
            Value = 100000;
            StartCoroutine(Purchase());
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }


    /// <summary>
    /// Posts the player ID and the current Coin and Value to Purchase.php. Each retry rebuilds the
    /// form from those fields as they stand at that moment.
    /// </summary>
    IEnumerator Purchase()
    {
        WWWForm form = new WWWForm();
        form.AddField("serverPassword", "****");
        form.AddField("ID", playerData.ID);
        form.AddField("Coin", Coin);
        form.AddField("Value", Value);

        WWW www = new WWW(servers.server + "/games/JevoyOnline/game/Sys/Purchase.php", form);
        yield return www;

        // A reply containing done ends the loop. Any other reply, including a failed request,
        // starts a new request at once with no delay.
        if (www.text.Contains("done"))
        {
            print(www.error);
            print(www.text);
        }
        else 
        {
            StartCoroutine(Purchase());
        }
    }

    /// <summary>
    /// Gold and Crystal each call GC.Click.Play(), then show one pack panel and hide the other.
    /// </summary>
    public void Gold()
    {
        GC.Click.Play();
        gold.SetActive(true);
        crystal.SetActive(false);
    }
    public void Crystal()
    {
        GC.Click.Play();
        crystal.SetActive(true);
        gold.SetActive(false);
    }
}
