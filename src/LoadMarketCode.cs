/*
 * Connects a WalletConnect session to a server login and sends token approval and purchase
 * transactions. ShowWalletAddress shows the first session account and then fetches a nonce with
 * GetNounce, which stores it in PlayerPrefs under "MetamaskNounce". SendSign must run after that:
 * it signs a message containing the stored nonce, and CheckSignIsEqualToNounce sends the signature
 * and wallet to the server, then hands the response to LoginManager. ApproveToken and BuyNFT build
 * call data as a four-byte selector followed by 64-hex-character words made by makeData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using WalletConnectSharp.Core.Models.Ethereum;
using WalletConnectSharp.Unity;

public class LoadMarketCode : WalletConnectActions
{
    /// <summary>
    /// Optional; ShowWalletAddress checks it for null before writing.
    /// </summary>
    [SerializeField] private TMP_Text WalletAddressText;

    private IEnumerator Start()
    {
        // The session is checked only once, after 0.1 seconds.
        yield return new WaitForSeconds(0.1f);


        if (WalletConnect.ActiveSession == null)
        {
            LoginManager.Instance.EnableNotConnectedMetaMask();
        }
        else if (WalletConnect.ActiveSession.Accounts != null && WalletConnect.ActiveSession.Accounts.Length == 0)
        {
            LoginManager.Instance.EnableNotConnectedMetaMask();
        }
    }

    public async void SendSign()
    {
        string nounc = PlayerPrefs.GetString("MetamaskNounce");
        // The nonce is placed in a fixed message before signing. The signature comes back
        // asynchronously before the coroutine starts.
        string signText = await PersonalSign("I am signing with nonce: " + nounc);
        StartCoroutine(CheckSignIsEqualToNounce(signText));
    }

    IEnumerator CheckSignIsEqualToNounce(string SignText)
    {
        string wallet = WalletConnect.ActiveSession.Accounts[0];

        // The raw signature and the first account are appended to the query string as they are.
        string checkSignLink = GameConfig.Get().endPointBaseURL + "index.aspx?action=signcheck" + "&sign=" + SignText + "&wallet=" + wallet + "&ver=" + GameConfig.Get().ServerVersion;
        using (UnityWebRequest webRequest = UnityWebRequest.Get(checkSignLink))
        {
            // Request and wait for the desired page.

            yield return webRequest.SendWebRequest();

            // Only Success has an effect. The error results leave login state as it was.
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    break;
                case UnityWebRequest.Result.Success:


                    LoginManager.Instance.HandleLoginData(webRequest.downloadHandler.text);

                    break;
            }
        }
    }

    public void StartGetNounceIE()
    {
        StartCoroutine(GetNounce());
    }

    IEnumerator GetNounce()
    {
        string wallet = WalletConnect.ActiveSession.Accounts[0];

        string getnonce = GameConfig.Get().endPointBaseURL + "index.aspx?action=getnonce" + "&wallet=" + wallet;
        using (UnityWebRequest webRequest = UnityWebRequest.Get(getnonce))
        {
            // Request and wait for the desired page.

            yield return webRequest.SendWebRequest();

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    break;
                case UnityWebRequest.Result.Success:


                    // Stores the nonce so that a later SendSign call can read it.
                    PlayerPrefs.SetString("MetamaskNounce", webRequest.downloadHandler.text);
                    LoginManager.Instance.EnableConnectedMetaMask();

                    break;
            }
        }
    }

    public void ShowWalletAddress()
    {
        // Accounts.Length is read without a null check, so this needs a non-null account array.
        if (WalletConnect.ActiveSession != null && WalletConnect.ActiveSession.Accounts.Length != 0)
        {
            if (WalletAddressText != null)
            {
                WalletAddressText.text = WalletConnect.ActiveSession.Accounts[0];
            }

            LoginManager.Instance.EnableConnectedMetaMask();

            StartGetNounceIE();

        }
        else
        {

            LoginManager.Instance.EnableNotConnectedMetaMask();
        }
    }

    public void ConnectWithURI()
    {
        Application.OpenURL(WalletConnect.ActiveSession.URI);
    }

    public async void ApproveToken(string _tokenAmount, TMP_Text resultText, GameObject buyPanel, GameObject approvePanel)
    {
        string walletAddress = WalletConnect.ActiveSession.Accounts[0]; //wallet connect address 
        string tokenAddress = "0xB92c5e0135A510A4a3A8803F143d2Cb085BBAf73";
        string approveID = "0x095ea7b3";
        // The spender is given without "0x" so that it pads to one 64-character word.
        string spender = makeData("ff13755130402645cbf3c7a1c36f1f29e980a4d2"); //adress of businness smart (withou 0x)

        // Throws FormatException if the text is not an integer.
        BigInteger amount = BigInteger.Parse(_tokenAmount);


        BigInteger tempAmount = amount;

        print(amount);
        // Approves the amount plus 5%, with integer division. For example, 1000 gives 5000/100 =
        // 50, then 1050. A value of 10 gives 50/100 = 0, so the result stays 10.
        amount = amount * 5;
        print(amount);
        amount = amount / 100;
        print(amount);
        amount = amount + tempAmount;
        print(amount);
        // Hex formatting of a BigInteger can add a leading "0" when the top digit is 8 or higher.
        // For example, 255 becomes "0FF".
        string dataAmount = makeData(amount.ToString("X"));

        TransactionData tx = new TransactionData
        {

            from = walletAddress,
            to = tokenAddress,
            data = approveID + spender + dataAmount
        };

        try
        {
            string Result = await SendTransaction(tx);
            // The SendTransaction result is appended to a transaction explorer link.
            resultText.text = "https://bscscan.com/tx/" + Result;


            // Switches from the approve panel to the buy panel only after the transaction
            // succeeds.
            buyPanel.SetActive(true);
            approvePanel.SetActive(false);


        }
        catch (Exception e)
        {
            print(e.Message);
            // Rethrown after logging, so the panels stay unchanged.
            throw;
        }


    }



    public async void BuyNFT(string assetId)
    {
        string walletAddress = WalletConnect.ActiveSession.Accounts[0];

        string ContractAddress = "0xff13755130402645cbf3c7a1c36f1f29e980a4d2"; //Buy Smart contract address                
        var Connectturn = WalletConnect.Instance.Session; //wallet connect bridge api 

        string Methodid = "0x09b69e8d";
        print(assetId);
        // The asset id must be an int. For example, "26" becomes "1A", which is then padded to one
        // word.
        string tokenId = makeData(int.Parse(assetId).ToString("X"));
        print(tokenId);
        // The second argument word is always 1.
        string amount = makeData("1");

        TransactionData tx = new TransactionData()
        {
            from = walletAddress,
            to = ContractAddress,// Buy smart contarct address
            data = Methodid + tokenId + amount,

        };

        print(tx.data);

        try
        {
            string Result = await SendTransaction(tx);

            gamemanager.Instance.popupNFT.GetComponent<Ricimi.Popup>().BuyFinalResult(Result, true);

        }
        catch (Exception e)
        {
            // Failures reach the same popup, with the exception message and false in place of the
            // result.
            gamemanager.Instance.popupNFT.GetComponent<Ricimi.Popup>().BuyFinalResult(e.Message, false);
        }




    }


    /// <summary>
    /// Left-pads with zeros to 64 characters. For example, "1" becomes 63 zeros followed by "1".
    /// Input of 64 or more characters is returned unchanged.
    /// </summary>
    string makeData(string input)
    {
        string tempResult = "";

        for (int i = 0; i < 64 - input.Length; i++)
        {
            tempResult += "0";
        }
        tempResult += input;

        return tempResult;

    }

}
