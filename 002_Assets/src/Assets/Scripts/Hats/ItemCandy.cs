/*
 * A shop entry that sells a fixed number of candies through the store SDK and credits money when a
 * purchase result comes back. A button press maps the serialized candy count to a pack index from
 * one to four. It stores the count in Stats and hands the index, with this object's name, to
 * SuperSDKManager.BuyCandys. The SDK answer arrives in payResult as JSON, which credits Stats by
 * pack index; onPurchase does the same keyed by store product id. The price label is written in
 * Start, OnEnable and Update, so the text that stays on screen depends on the order of those
 * calls.
 */
using System;
using com.dataeye.apptutti.supersdk;
using LitJson;
using UnityEngine;

public class ItemCandy : MonoBehaviour, SuperPayCallback
{
    [SerializeField]
    private ScaleButton _btn;
    [SerializeField]
    private int candy;
    [SerializeField]
    private float price;
    [SerializeField]
    private exSpriteFont priceLbl;

    private void Awake()
    {
    }

    private void BtnOnUp()
    {
        // Any count other than 700, 3000 or 8000 falls through to pack 4, so 14000 and any
        // unexpected amount both buy pack 4.
        int index;
        if (candy == 700)
        {
            index = 1;
        }
        else if (candy == 3000)
        {
            index = 2;
        }
        else if (candy == 8000)
        {
            index = 3;
        }
        else
        {
            index = 4;
        }

        // The product id is only logged; the purchase call below is driven by the index alone.
        string productdId = string.Empty;

        switch (index)
        {
            case 1:
                productdId = "com.zalderex.hungrymoutheng.700money";
                break;
            case 2:
                productdId = "com.zalderex.hungrymoutheng.3000money";
                break;
            case 3:
                productdId = "com.zalderex.hungrymoutheng.8000money";
                break;
            case 4:
                productdId = "com.zalderex.hungrymoutheng.14000money";
                break;
        }

        Stats.instance.countCandyToBuy = candy;
        Debug.Log(productdId);
        SuperSDKManager.BuyCandys(index, base.transform.name);
    }

    public void payResult(string message)
    {
        Debug.Log("payResult");

        JsonData jsonData = JsonMapper.ToObject(message);

        // failReason is read only when result is false, while payIndex is read on both outcomes.
        bool result = (bool)jsonData["result"];
        string reason = string.Empty;
        if (!result)
        {
            reason = (string)jsonData["failReason"];
        }

        int payIndex = (int)jsonData["payIndex"];

        Debug.Log("result : " + result + " ,reason  : " + reason + " ,index :  " + payIndex);
        if (result)
        {
            // Credits by pack index: 1 passes 200, 2 passes 1000, 3 passes 1800 and 4 passes 2500
            // to SetMoney; any other index credits nothing.
            switch (payIndex)
            {
                case 1:
                    Debug.Log("SetMoney(200)");
                    Stats.instance.SetMoney(200);
                    break;
                case 2:
                    Stats.instance.SetMoney(1000);
                    Debug.Log("SetMoney(1000)");
                    break;
                case 3:
                    Stats.instance.SetMoney(1800);
                    Debug.Log("SetMoney(1800)");
                    break;
                case 4:
                    Stats.instance.SetMoney(2500);
                    Debug.Log("SetMoney(2500)");
                    break;
            }
        }
    }

    private void onPurchase(bool success, string name)
    {
        Debug.Log("Name = " + name);
        Debug.Log("Bool = " + success);
        if (success)
        {
            // Keyed by store product id rather than pack index, passing each id's own candy count
            // to SetMoney; an unknown id does nothing.
            switch (name)
            {
                case "com.zalderex.hungrymoutheng.700money":
                    Debug.Log("SetMoney(700)");
                    Stats.instance.SetMoney(700);
                    break;
                case "com.zalderex.hungrymoutheng.3000money":
                    Stats.instance.SetMoney(3000);
                    Debug.Log("SetMoney(3000)");
                    break;
                case "com.zalderex.hungrymoutheng.8000money":
                    Stats.instance.SetMoney(8000);
                    Debug.Log("SetMoney(1800)");
                    break;
                case "com.zalderex.hungrymoutheng.14000money":
                    Stats.instance.SetMoney(14000);
                    Debug.Log("SetMoney(14000)");
                    break;
            }
        }
    }

    private void OnEnable()
    {
        // Pads the shared smsPrice list before any label is written.
        emptyStrAdd();

        SetCandyPrices();

        // Overwrites the yuan text set just above with the dollar price. The next Update puts the
        // yuan text back for the four known counts, so candy 3000 ends up showing 8¥.
        priceLbl.text = "$" + price.ToString();
    }

    /// <summary>
    /// Counts other than 700, 3000, 8000 and 14000 leave the label unchanged, so those entries keep
    /// the dollar text.
    /// </summary>
    private void SetCandyPrices()
    {
        if (candy == 700)
        {
            priceLbl.text = "2¥";
        }
        else if (candy == 3000)
        {
            priceLbl.text = "8¥";
        }
        else if (candy == 8000)
        {
            priceLbl.text = "14¥";
        }
        else if (candy == 14000)
        {
            priceLbl.text = "20¥";
        }
    }

    private string NotAvailableInYourCountry()
    {
        return "Ошибка...";
    }

    private void emptyStrAdd()
    {
        // Appends empty strings recursively until the list holds four entries: from two entries it
        // adds two, and a list already at four or more is left alone.
        if (Stats.instance.smsPrice.Count < 4)
        {
            Stats.instance.smsPrice.Add(string.Empty);
            emptyStrAdd();
        }
    }

    private void Start()
    {
        priceLbl.text = "$" + price.ToString();

        _btn.onUp += BtnOnUp;
    }

    private void Update()
    {
        // Runs every frame, so for the four known counts the yuan label wins over the dollar text
        // written in Start and OnEnable.
        emptyStrAdd();
        this.SetCandyPrices();
    }
}
