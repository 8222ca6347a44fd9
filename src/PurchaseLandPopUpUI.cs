/*
 * Fills in and shows a purchase confirmation dialog for a PurchaseBuilderData, and on confirm
 * passes the stored data to BuilderAssetPurchaser and closes the dialog. For the purchase whose id
 * is "7", the shown price comes from the config of the current land's type, and a preview of the
 * vertex and material counts after the next pack upgrade is shown.
 */
using UnityEngine;
using TMPro;
public class PurchaseLandPopUpUI : MonoBehaviour
{
    public BuilderAssetPurchaser builderuilderAssetPurchaser;
    public TMP_Text titleText, descText;

    public GameObject packBuyExtraText;
    public GameObject buyVertexObjectText;
    public TMP_Text vertexObjectText;
    public TMP_Text matCountObjectText;
    private PurchaseBuilderData currentPurchaseData;
    public void SetInfo(PurchaseBuilderData purchaseBuilderData)
    {
        int priceToShow= purchaseBuilderData.price;

        if (purchaseBuilderData.purchaseId == "7")
        {
            LandTypeConfigs currentLandTypeConfig
                = BuilderData.Get().landTypeConfigs.Find(x =>
                    x.landTypeNumber == HomeBuilder.Instance.currentBuildingLand.landClassTypeNumber);
            priceToShow = currentLandTypeConfig.price;
            packBuyExtraText.SetActive(false);
            // The preview step is n = vertexPackUpdateAmount + 1, and it is shown only while n is
            // at most 2. For example, with initialVertex 1000, vertexToUpdate 500 and a current
            // amount of 0, n is 1 and 1500 is shown. An exception here is caught, and the dialog
            // still opens with the price text.
            try
            {
                int vectorUpdateAmount
                    = HomeBuilder.Instance.currentBuildingLand.vertexPackUpdateAmount + 1;
                if (vectorUpdateAmount <= 2)
                {
                    buyVertexObjectText.SetActive(true);
                    int vertexAmount=currentLandTypeConfig.initialVertex;
                    int materialAmount=currentLandTypeConfig.initialMaterial;
                    vertexAmount += vectorUpdateAmount * currentLandTypeConfig.vertexToUpdate;
                    materialAmount += vectorUpdateAmount * currentLandTypeConfig.materialToAdd;
                    vertexObjectText.text= vertexAmount.ToString();
                    matCountObjectText.text = materialAmount.ToString();
                    
                }

            }
            catch (System.Exception)
            {
               
            }
        }
           // The data is stored here so that ConfirmPurchase can pass it to the purchaser without
           // arguments.
           currentPurchaseData = purchaseBuilderData;
        transform.parent.gameObject.SetActive(true);
        titleText.text = "Purchase " + purchaseBuilderData.purchaseName;
        descText.text = "Are you sure to buy " + purchaseBuilderData.purchaseName + " with " +
                        priceToShow+ " $BABA ?";
    }
    public void ConfirmPurchase()
    {
        builderuilderAssetPurchaser.DoPurchase(currentPurchaseData);
        ExitPurchase();

    }
    public void ExitPurchase()
    {
        transform.parent.gameObject.SetActive(false);

    }

  

   
}
