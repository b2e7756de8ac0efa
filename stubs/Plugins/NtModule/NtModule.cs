// Stand-in for NtModule, the bridge to the phone platform SDK (platform sign-in, in-app billing,
// native dialogs, storage). Made by InitGame on the phone branch only (host/ --phone).
// Sign-in asks the web sign-in at the AuthUrl it is handed (loginex) with the name and password it
// is handed; with no name (nothing saved, or an account switch) the platform's own sign-in screen
// stands as an on-screen keyboard where the player types "NAME PASSWORD". The answer carries the
// SessionID the web sign-in gave, or an Error when it refused.
// The store lists the game's products when the app's startup options allow payments; a purchase
// answers unpaid unless a test calls SetPayments. The forum and the platform centre are logged.
// Answers arrive through the events at a later frame, as the SDK's callbacks do.
using System;
using System.Collections;
using System.Collections.Generic;
using Json;
using UnityEngine;

public class NtModule : MonoBehaviour
{
    public delegate void PBuyProduct(JsonObject result);

    public event PBuyProduct OnLogin;
    public event PBuyProduct OnSwitchAccount;
    public event PBuyProduct OnBuyProduct;

    private static bool ms_payments = false;

    private bool mInitialized = false;
    private bool mCanMakePayments = false;
    private JsonProperty mProducts;
    private List<KeyValuePair<int, JsonObject>> mAnswers = new List<KeyValuePair<int, JsonObject>>();

    // For tests only: purchases are paid.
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
        JsonObject options = new JsonObject(json);
        mCanMakePayments = options["CanMakePayments"] != null && options["CanMakePayments"].Value == "true";
        mInitialized = true;
    }

    public void login(string json)
    {
        StartCoroutine(Authenticate(0, new JsonObject(json)));
    }

    public void switchAccount(string json)
    {
        StartCoroutine(Authenticate(1, new JsonObject(json)));
    }

    private IEnumerator Authenticate(int kind, JsonObject request)
    {
        string username = request["AuthUsername"].Value;
        string password = request["AuthPassword"].Value;
        if (username == string.Empty)
        {
            Debug.Log("NtModule: platform sign-in screen (type NAME PASSWORD)");
            TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(string.Empty);
            while (!keyboard.done && !keyboard.wasCanceled)
            {
                yield return null;
            }
            string[] entered = (keyboard.text ?? string.Empty).Trim().Split(new char[] { ' ' }, 2);
            username = entered[0];
            password = entered.Length > 1 ? entered[1].Trim() : string.Empty;
        }
        WWW www = new WWW(request["AuthUrl"].Value + "loginex?username=" + Uri.EscapeDataString(username)
            + "&password=" + Uri.EscapeDataString(password));
        yield return www;
        JsonObject result = new JsonObject();
        result["Error"] = new JsonProperty(www.error == null ? string.Empty : "Sign-in refused: " + www.error);
        result["Username"] = new JsonProperty(username);
        result["Password"] = new JsonProperty(password);
        result["SessionID"] = new JsonProperty(www.error == null ? www.text : string.Empty);
        mAnswers.Add(new KeyValuePair<int, JsonObject>(kind, result));
    }

    public bool canMakePayments()
    {
        return mCanMakePayments;
    }

    // The store's products (ProductID, Title, PriceWithUnit); null while the store has none.
    public JsonProperty Products
    {
        get { return mProducts; }
    }

    // The game's products ({"data":[{ProductID, Price}]}) looked up in the store.
    public void getProductInfo(string json)
    {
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
        result["Error"] = new JsonProperty(ms_payments ? string.Empty : "Payment not completed.");
        result["Receipt"] = new JsonProperty(ms_payments ? orderSerial : string.Empty);
        result["OrderSerial"] = new JsonProperty(orderSerial);
        mAnswers.Add(new KeyValuePair<int, JsonObject>(2, result));
    }

    public void enterAppBBS()
    {
        Debug.Log("NtModule.enterAppBBS: the platform's forum");
    }

    public void enterPlatform()
    {
        Debug.Log("NtModule.enterPlatform: the platform's personal centre");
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
