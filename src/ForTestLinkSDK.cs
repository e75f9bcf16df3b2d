/*
 * Test MonoBehaviour that wires up the Android link SDK and exposes each auth and purchase
 * operation as an immediate-mode GUI button. Start must run first: it initializes the Java auth
 * class, attaches an AndroidActivityListener to the current activity so lifecycle events and
 * activity results reach the SDK, and then initializes LinkSystem with debug logging. Each button
 * calls a private helper that invokes the LinkAuth or LinkPurchase facade and logs what its
 * callback receives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForTestLinkSDK : MonoBehaviour
{

    /// <summary>
    /// Two fixed product ids shared by the buy, fetch and game-info helpers; CreateGameInfo
    /// compares against them.
    /// </summary>
    string itemId1 = "link0001g";
    string itemId2 = "link0002g";

    void Start()
    {
        // LAT initialize
        AndroidJavaClass objAimingLink = AndroidJavaUtil.LinkAuth();
        // Java auth initialization comes before the listener and LinkSystem setup below.
        objAimingLink.CallStatic("initialize", AndroidJavaUtil.CurrentActivity());

        // AndroidActivityListener
        AndroidJavaObject objActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        // Registers the proxy so the activity forwards resume, pause and activity-result callbacks
        // into C#.
        objActivity.Call("setListener", new AndroidActivityListener());

        // LinkSystem
        LinkSystem.Initialize();
        // set debug Log
        LinkSystem.SetDebugEnabled(true);
    }

    /// <summary>
    /// OnGUI runs for several events per frame, but GUI.Button returns true only for the event in
    /// which a click completes, so each press triggers one call.
    /// </summary>
    void OnGUI()
    {       
        // Requset Auth Token
        if (GUI.Button(new Rect(20, 20, 160, 40), "Request LinkAuthToken"))
        {
            RequestLinkAuthToken();
        }

        // Connect SNS
        if (GUI.Button(new Rect(20, 80, 160, 40), "Connect SNS"))
        {
            ConnectSNS();
        }

        // Restore SNS
        if (GUI.Button(new Rect(20, 140, 160, 40), "Restore SNS"))
        {
            RestoreSNS();
        }

        // Delete LAT client.
        if (GUI.Button(new Rect(20, 200, 160, 40), "Delete LAT Client"))
        {
            deleteLATClient();
        }

        // Delete LAT client and server
        if (GUI.Button(new Rect(20, 260, 160, 40), "Delete LAT Client & Server"))
        {
            deleteLATClientAndServer();
        }
        // Purchase:Initialize
        if (GUI.Button(new Rect(200, 20, 160, 40), "Purchase:Initialize"))
        {
            PurchaseInitialize();
        }

        // Purchase:Check Setting
        if (GUI.Button(new Rect(200, 80, 160, 40), "Purchase:CheckSetting"))
        {
            PurchaseCheckSetting();
        }

        // Purchase:Check Age
        if (GUI.Button(new Rect(200, 140, 160, 40), "Purchase:CheckAge"))
        {
            PurchaseCheckAge();
        }

        // Purchase:Input Age
        if (GUI.Button(new Rect(200, 200, 160, 40), "Purchase:InputAge"))
        {
            PurchaseInputAge();
        }

        // Purchase:BuyItem
        if (GUI.Button(new Rect(200, 260, 160, 40), "Purchase:BuyItem1"))
        {
            PurchaseItem(itemId1);
        }
        if (GUI.Button(new Rect(200, 320, 160, 40), "Purchase:BuyItem2"))
        {
            PurchaseItem(itemId2);
        }

        // Purchase:Restore
        if (GUI.Button(new Rect(200, 380, 160, 40), "Purchase:Restore"))
        {
            RestoreItem();
        }

        // Fetch Items
        if (GUI.Button(new Rect(200, 440, 160, 40), "Fetch Items"))
        {
            fetchItems();
        }

        // Force Consume Items
        if (GUI.Button(new Rect(200, 500, 160, 40), "Force Consume Items"))
        {
            forceConsumeItem();
        }
    }

    /// <summary>
    /// Request Link Auth Token.
    /// </summary>
    private void RequestLinkAuthToken()
    {
        LinkAuth.RequestLinkAuthToken(delegate (LinkErrorHandle.ResultCode resultCode, string linkAuthTokenOrErrorDetails)
        {
            if (LinkErrorHandle.ResultCode.SUCCESS == resultCode)
            {
                LinkSystem.Log("SUCCEEDED. LinkAuthToken = " + linkAuthTokenOrErrorDetails);
            }
            else
            {
                LinkSystem.Log("FAILED. Error = " + linkAuthTokenOrErrorDetails);
            }
        });
    }

    /// <summary>
    /// Connect SNS.
    /// </summary>
    private void ConnectSNS()
    {
        LinkAuth.ConnectLinkAuthTokenWithProvider();
    }

    /// <summary>
    /// Restore Link Auth Token.
    /// </summary>
    private void RestoreSNS()
    {
        LinkAuth.RestoreLinkAuthToken(delegate (LinkErrorHandle.ResultCode resultCode, string linkAuthToken)
        {
            if (LinkErrorHandle.ResultCode.SUCCESS == resultCode)
            {
                LinkSystem.Log("SUCCESSED. LinkAuthToken = " + linkAuthToken);
            }
            else
            {
                LinkSystem.Log("FAILED. Error = " + resultCode);
            }
        });
    }

    /// <summary>
    /// IAB Initialize.
    /// </summary>
    private void PurchaseInitialize()
    {
        // Passes a fixed display string to purchase initialization.
        LinkPurchase.PurchaseInitialize("女神の石");
    }

    /// <summary>
    /// Check Setting Availability.
    /// </summary>
    private void PurchaseCheckSetting()
    {
        LinkPurchase.CheckSettingAvailable(delegate (LinkErrorHandle.ResultCode result)
        {
            if (result == LinkErrorHandle.ResultCode.AVAILABLE)
            {
                LinkSystem.Log("SUCCESSED.");
            }
            else
            {
                LinkSystem.Log("FAILED. Result = " + result);
            }
        });
    }

    /// <summary>
    /// Chceck Age Availabillity.
    /// </summary>
    private void PurchaseCheckAge()
    {
        LinkPurchase.CheckAgeAvailable(delegate (LinkErrorHandle.ResultCode result)
        {
            if (result == LinkErrorHandle.ResultCode.AVAILABLE)
            {
                LinkSystem.Log("SUCCESSED!");
            }
            else
            {
                LinkSystem.Log("FAILED. Result = " + result);
            }
        });
    }

    /// <summary>
    /// Request Inpout Age.
    /// </summary>
    private void PurchaseInputAge()
    {
        LinkPurchase.InputAge(delegate (LinkErrorHandle.ResultCode result)
        {
            if (result == LinkErrorHandle.ResultCode.REGISTERED)
            {
                LinkSystem.Log("REGISTERED");
            }
            else
            {
                LinkSystem.Log("InputAge " + result);
            }
        });
    }

    /// <summary>
    /// Request Purchase.
    /// </summary>
    /// <param name="itemId"></param>
    private void PurchaseItem(string itemId)
    {
        // The callback only logs; success and failure are not told apart.
        LinkPurchase.BuyProduct(itemId, CreateGameInfo(itemId),delegate (string productId, string gameInfo, LinkErrorHandle.ResultCode result){
            LinkSystem.Log("result =" + result + ", gameInfo =" + gameInfo);
        });
    }
    

    /// <summary>
    /// Builds a small JSON object by hand, e.g. itemId1 with a random stage of 4 gives {"cp":100,
    /// "world":4}; an unknown id keeps cp at 0.
    /// </summary>
    private string CreateGameInfo(string itemId)
    {
        int cpId = 0;

        if (itemId.Equals(itemId1))
        {
            cpId = 100;
        }
        else if (itemId.Equals(itemId2))
        {
            cpId = 200;
        }

        // Random.Range with int arguments excludes the upper bound, so stageId is 1 to 9.
        int stageId = UnityEngine.Random.Range(1, 10);

        // Doubled braces in string.Format produce literal { and } around the two fields.
        string gameInfo = string.Format("{{\"cp\":{0}, \"world\":{1}}}", cpId, stageId);

        return gameInfo;
    }

    /// <summary>
    /// Request RestoreItem
    /// </summary>
    private void RestoreItem()
    {
        LinkPurchase.RestoreProducts(delegate (LinkErrorHandle.ResultCode result, string detail, string[] restoreSucceededPurchases, string[] restoreFailedPurchase)
        {
            // Stops the activity indicator started after the request, whatever the result.
            Handheld.StopActivityIndicator();

            string message = string.Empty;

            // Lists are printed only for RESTORE_FINISHED; null or empty arrays are skipped, so a
            // finished restore with nothing to list logs an empty message.
            if (result == LinkErrorHandle.ResultCode.RESTORE_FINISHED)
            {
                if (restoreSucceededPurchases != null && restoreSucceededPurchases.Length > 0)
                {
                    message += "SUCCEEDED\n";
                    message += "restoreSucceededPurchases\n";
                    for (int i = 0; i < restoreSucceededPurchases.Length; ++i)
                    {
                        message += restoreSucceededPurchases[i] + "\n";
                    }
                }

                if (restoreFailedPurchase != null && restoreFailedPurchase.Length > 0)
                {
                    message += "restoreFailedPurchase\n";
                    for (int i = 0; i < restoreFailedPurchase.Length; ++i)
                    {
                        message += restoreFailedPurchase[i] + "\n";
                    }
                }
            }
            else
            {
                // Any other code replaces the message with the failure text.
                message = "FAILED. Error = " + result;
            }

            LinkSystem.Log(message);
        });

        // The indicator is started after the restore request is issued and stopped in its
        // callback.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
    }

    /// <summary>
    /// Request Delete Link Auth Token.
    /// </summary>
    void deleteLATClientAndServer()
    {
        LinkAuth.DeleteLinkAccount();
    }

    /// <summary>
    /// Delete Link Auth Token.
    /// </summary>
    private void deleteLATClient() {
        // Clears only the client-side token through LinkAuth, whereas deleteLATClientAndServer
        // goes through DeleteLinkAccount.
        LinkAuth.ClearLinkAuthToken();
    }

    /// <summary>
    /// Force Consume.
    /// </summary>
    private void forceConsumeItem()
    {
        LinkPurchase.ForceConsume(delegate (string productId, string result)
        {
            LinkSystem.Log("result = " + result + ", productId = " + productId);
        });
    }

    /// <summary>
    /// Fetch items.
    /// </summary>
    private void fetchItems()
    {
        IEnumerable<string> productIds = new string[] { itemId1, itemId2 };
        LinkPurchase.FetchProducts(productIds, delegate (LinkErrorHandle.ResultCode result, List<ProductInfo> products)
        {
            // Logs each product's id and price; the result code is not checked.
            foreach (ProductInfo p in products)
            {
                LinkSystem.Log("ProductId = " + p.productId + ", Price = " + p.price);
            }
        });
    }
}
