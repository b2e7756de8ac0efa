// Stand-in for NtModule, the bridge to the phone platform SDK (platform sign-in, in-app billing,
// native dialogs, storage). Sign-in and billing are outside services: sign-in succeeds only through
// SignIn, which the host or a test sets; billing answers unpaid unless a test calls SetPayments.
// Answers arrive through the events at the next frame, as the SDK's callbacks do.
using System;
using System.Collections.Generic;
using Json;
using UnityEngine;

public class NtModule : MonoBehaviour
{
    public delegate void PBuyProduct(JsonObject result);

    public event PBuyProduct OnLogin;
    public event PBuyProduct OnSwitchAccount;
    public event PBuyProduct OnBuyProduct;

    // (auth url, username, password) -> session id, or null when refused. Unset: sign-in refused.
    public static Func<string, string, string, string> SignIn;

    private static bool ms_payments = false;

    private bool mInitialized = false;
    private JsonProperty mProducts;
    private List<KeyValuePair<int, JsonObject>> mAnswers = new List<KeyValuePair<int, JsonObject>>();

    // For tests only: lets the store take payments.
    public static void SetPayments(bool available)
    {
        ms_payments = available;
    }

    public static void setAwake()
    {
    }

    public static bool isWifiActive()
    {
        return true;
    }

    // Reserves space for downloads and answers the folder they are saved in.
    public static string setting(long size)
    {
        return Application.persistentDataPath + "/";
    }

    public static void dialog(string title, string text, bool exit)
    {
        Debug.Log("NtModule.dialog: " + title + ": " + text);
    }

    public bool initialized
    {
        get { return mInitialized; }
    }

    public void startup(string json)
    {
        mInitialized = true;
    }

    public void login(string json)
    {
        mAnswers.Add(new KeyValuePair<int, JsonObject>(0, Authenticate(json)));
    }

    public void switchAccount(string json)
    {
        mAnswers.Add(new KeyValuePair<int, JsonObject>(1, Authenticate(json)));
    }

    private JsonObject Authenticate(string json)
    {
        JsonObject request = new JsonObject(json);
        string username = request["AuthUsername"].Value;
        string password = request["AuthPassword"].Value;
        string session = SignIn != null ? SignIn(request["AuthUrl"].Value, username, password) : null;
        JsonObject result = new JsonObject();
        result["Error"] = new JsonProperty(session != null ? string.Empty : "Sign-in is not available.");
        result["Username"] = new JsonProperty(username);
        result["Password"] = new JsonProperty(password);
        result["SessionID"] = new JsonProperty(session != null ? session : string.Empty);
        return result;
    }

    public bool canMakePayments()
    {
        return ms_payments;
    }

    // The store's products (ProductID, Title, PriceWithUnit); null while the store has none.
    public JsonProperty Products
    {
        get { return mProducts; }
    }

    // The game's products ({"data":[{ProductID, Price}]}) looked up in the store.
    public void getProductInfo(string json)
    {
        if (!ms_payments)
            return;
        mProducts = new JsonProperty();
        foreach (JsonProperty p in new JsonObject(json)["data"].Items)
        {
            JsonObject product = new JsonObject();
            product["ProductID"] = new JsonProperty(p["ProductID"].Value);
            product["Title"] = new JsonProperty(p["ProductID"].Value);
            product["PriceWithUnit"] = new JsonProperty(p["Price"].Value);
            mProducts.Add(product);
        }
    }

    public void buyProduct(string productID, string orderSerial)
    {
        JsonObject result = new JsonObject();
        result["Error"] = new JsonProperty(ms_payments ? string.Empty : "Payments are not available.");
        result["Receipt"] = new JsonProperty(ms_payments ? orderSerial : string.Empty);
        result["OrderSerial"] = new JsonProperty(orderSerial);
        mAnswers.Add(new KeyValuePair<int, JsonObject>(2, result));
    }

    public void enterAppBBS()
    {
    }

    public void enterPlatform()
    {
    }

    void Update()
    {
        List<KeyValuePair<int, JsonObject>> answers = mAnswers;
        mAnswers = new List<KeyValuePair<int, JsonObject>>();
        foreach (KeyValuePair<int, JsonObject> a in answers)
        {
            PBuyProduct handler = a.Key == 0 ? OnLogin : (a.Key == 1 ? OnSwitchAccount : OnBuyProduct);
            if (handler != null)
                handler(a.Value);
        }
    }
}
