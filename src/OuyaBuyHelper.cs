/*
 * Wraps the Ouya SDK's product, purchase and receipt callbacks in one lazily created instance.
 * Initialize registers it as listener for all three and Destroy unregisters it; in between, SDK
 * callbacks fill the product and receipt lists. A successful purchase writes a receipt into the
 * save, marks the game bought and changes scene. Failure callbacks do nothing, and purchases
 * started with BuyPurchasable report back only through the callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class OuyaBuyHelper : MonoBehaviour, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener, OuyaSDK.IGetReceiptsListener
{
    #region Singleton pattern

    //
    // singleton pattern
    //
    private static OuyaBuyHelper instance = null;
    public static OuyaBuyHelper Instance
    {
        get
        {
            // The first access creates the instance and registers its listeners; later accesses
            // return the same one.
            if(instance == null)
            {
                instance = new OuyaBuyHelper();
                instance.Initialize();
            }
            return instance;
        }
    }
	
	#endregion

    private List<OuyaSDK.Product> m_products;
    private List<OuyaSDK.Receipt> m_receipts;
    private string purchasableToBuyString;
    private OuyaSDK.Purchasable purchasableToBuy;

    /// <summary>
    /// Fixed values copied into the receipt built on purchase success; the generated date stays
    /// DateTime.MinValue here.
    /// </summary>
    private string identifier = "unlock";
    private int priceInCents = 199;
    private System.DateTime purchaseDate = System.DateTime.MinValue;
    private System.DateTime generatedDate = System.DateTime.MinValue;

    #region Accesors

    public string PurchasableToBuyString
    {
        get
        {
            return this.purchasableToBuyString;
        }

        set
        {
            this.purchasableToBuyString = value;
        }
    }

    public OuyaSDK.Purchasable PurchasableToBuy
    {
        get
        {
            return this.purchasableToBuy;
        }

        set
        {
            this.purchasableToBuy = value;
        }
    }

    #endregion

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Initialize()
    {
        m_products = new List<OuyaSDK.Product>();
        m_receipts = new List<OuyaSDK.Receipt>();
        this.purchasableToBuyString = string.Empty;
        OuyaSDK.registerGetProductsListener(this);
        OuyaSDK.registerPurchaseListener(this);
        OuyaSDK.registerGetReceiptsListener(this);
    }

    public void Destroy()
    {
        OuyaSDK.unregisterGetProductsListener(this);
        OuyaSDK.unregisterPurchaseListener(this);
        OuyaSDK.unregisterGetReceiptsListener(this);
    }

    #region IGetProductsListener implementation

    public void OuyaGetProductsOnSuccess(List<OuyaSDK.Product> products)
    {
        // Replaces the product list with the SDK's latest result rather than appending.
        m_products.Clear();
        foreach(OuyaSDK.Product product in products)
        {
           m_products.Add(product);
        }   
    }

    public void OuyaGetProductsOnFailure(int errorCode, string errorMessage)
    {

    }
    #endregion



    #region IPurchaseListener implementation

    public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
    {
        // The receipt is built from this class's fixed fields and the current local time, not from
        // the product argument, then saved with Buyed set.
        purchaseDate = System.DateTime.Now;
        var receipt = new OuyaSDK.Receipt();
        receipt.identifier = this.identifier;
        receipt.priceInCents = this.priceInCents;
        receipt.generatedDate = this.generatedDate;
        receipt.purchaseDate = this.purchaseDate;
        GameSettings.LoadedGame.Receipt = receipt;
        GameSettings.LoadedGame.Buyed = true;
        GameSettings.SaveGame();
        // A purchase made from level 11 opens the second world and mission 12, saves, and jumps to
        // the help scene for level code W2L0 with its music; otherwise the main menu loads.
        if(GameSettings.CurrentLevelNumber == 11)
        {
            GameSettings.CurrentWorld = 1;
            GameSettings.LoadedGame.OpenWorlds[1] = true;
            GameSettings.LoadedGame.OpenMissions[12] = true;
            GameSettings.SaveGame();
            string code = "W2L0";
            MusicPlayer.musicPlayer.ChangePlayTrack(code , true);
            GameSettings.LevelToLoad = code;
            Application.LoadLevel("Helps");
        }
        else
        {
            Application.LoadLevel("MainMenu");    
        }     
    }

    public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
    {

    }
    #endregion

    #region IGetReceiptsListener implementation

    public void OuyaGetReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts)
    {
        // Replaces the stored receipts with the SDK's list.
        m_receipts.Clear();
        foreach(OuyaSDK.Receipt receipt in receipts)
        {
            m_receipts.Add(receipt);
        }
    }

    public void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage)
    {

    }

    #endregion
    /// <summary>
    /// Buys the purchasable.
    /// </summary>
    /// <param name='identifier'>
    /// Identifier.
    /// </param>
    public void BuyPurchasable(string identifier)
    {
        OuyaSDK.requestPurchase(identifier);
    }

    /// <summary>
    /// Buys the purchasable.
    /// </summary>
    /// <param name='purchasable'>
    /// Purchasable.
    /// </param>
    public void BuyPurchasable(OuyaSDK.Purchasable purchasable)
    {
        OuyaSDK.requestPurchase(purchasable);
    }

    /// <summary>
    /// Gets the receipts that represent purchases done by the current player.
    /// </summary>
    /// <value>
    /// The receipts.
    /// </value>
    public List<OuyaSDK.Receipt> Receipts
    {
        get
        {
            // Each read asks the SDK for a fresh receipt list but returns the current one at once;
            // the update lands only when OuyaGetReceiptsOnSuccess runs, so a first read can be
            // empty.
            OuyaSDK.requestReceiptList();
            return m_receipts;
        }

    }

    /// <summary>
    /// Gets the products.
    /// </summary>
    /// <value>
    /// The products.
    /// </value>
    public List<OuyaSDK.Product> Products
    {
        get
        {
            // Filled only by OuyaGetProductsOnSuccess; nothing in this class requests products.
            return m_products;
        }
    }
}
