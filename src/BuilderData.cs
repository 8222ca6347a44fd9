/*
 * Defines the builder's catalogue as a ScriptableObject asset: packs of model categories, model
 * types and models plus material types, per-component settings, purchasable items, land types and
 * fonts. Get returns the instance held by ReferenceManager. The positions in the nested pack lists
 * are the numbers BuilderCreatedModel stores for models and materials.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;


[CreateAssetMenu(fileName = "Builder Data", menuName = "Data/Game/Builder Data")]
public class BuilderData : ScriptableObject
{
    public List<PacksConfig> packsConfig = new List<PacksConfig>();
    public List<ComponentsConfig> componentsConfig = new List<ComponentsConfig>();
    public List<PurchaseBuilderData> purchaseBuilderDatas = new List<PurchaseBuilderData>();
    public List<LandTypeConfigs> landTypeConfigs = new List<LandTypeConfigs>();
    public List<GameObject> font3dObjects = new List<GameObject>();
    public List<TMP_FontAsset> palanarFonts = new List<TMP_FontAsset>();

    public static BuilderData Get()
    {
        return ReferenceManager.Instance.BuilderData;
    }

    public ComponentsConfig ReturnComponentConfigByType(ComponentType componentType)
    {
        // Returns the first config whose type matches, or null when none does.
        ComponentsConfig f = componentsConfig.Find(x => x.componentType == componentType);

        return f;
    }

    /// <summary>
    /// Searches packs, categories, types and models in that order for the first model whose
    /// modelPath equals modelName. The four index arguments are only overwritten with the found
    /// positions and are never read.
    /// </summary>
    public (int packNumber, int categoryNumber, int typeNumber, int modelNumber, ModelBuilderDetails
        modelBuilderDetails) ReturnModelDefineNumbersByModelName(int packNumber, int categoryNumber, int typeNumber,
            int modelNumber, string modelName)
    {
        for (int i = 0; i < packsConfig.Count; i++)
        {
            for (int j = 0; j < packsConfig[i].modelsCategories.Count; j++)
            {
                var modelCategory = packsConfig[i].modelsCategories[j];

                for (int k = 0; k < modelCategory.modelsTypeConfigs.Count; k++)
                {
                    var modelTypeConfig = modelCategory.modelsTypeConfigs[k];

                    for (int l = 0; l < modelTypeConfig.modelBuilderDetails.Count; l++)
                    {
                        var modelBuilderDetails = modelTypeConfig.modelBuilderDetails[l];
                        if (modelBuilderDetails.modelPath == modelName)
                        {
                            // Return the packNumber, categoryNumber, typeNumber, and modelNumber
                            packNumber = i;
                            categoryNumber = j;
                            typeNumber = k;
                            modelNumber = l;

                            return (packNumber, categoryNumber, typeNumber, modelNumber, modelBuilderDetails);
                        }
                    }
                }
            }
        }

        // No match gives zeros and null details; since (0,0,0,0) is also a valid position, callers
        // must check the details for null.
        return (0, 0, 0, 0, null);
    }
}


[System.Serializable]
public class ComponentsConfig
{
    public string componentName;
    public ComponentType componentType;
    public bool isEnable = true;
    public int limitToAttach = -1;
    public int overallLimit = -1;
}

[System.Serializable]
public class LandTypeConfigs
{
    public string landSize;
    public int landTypeNumber;
    public int initialVertex;
    public int vertexToUpdate;
    public int initialMaterial;
    public int materialToAdd;
    public int price;
}

[System.Serializable]
public class PacksConfig
{
    public string packName;
    public bool isPurchasablePack;
    public bool isNewPack;
    public bool isUpdatedPack;
    public bool showInBuilder = true;
    public List<ModelCategory> modelsCategories = new List<ModelCategory>();
    public List<MaterialTypeConfig> materialTypeConfigs = new List<MaterialTypeConfig>();
}

[System.Serializable]
public class PurchaseBuilderData
{
    public string purchaseName;
    public string purchaseId;
    public int price;
}

[System.Serializable]
public class ModelCategory
{
    public string categoryName;

    public List<ModelTypeConfig> modelsTypeConfigs = new List<ModelTypeConfig>();
}

[System.Serializable]
public class ModelTypeConfig
{
    public string modelTypeName;
    public List<ModelBuilderDetails> modelBuilderDetails = new List<ModelBuilderDetails>();
}

[System.Serializable]
public class ModelBuilderDetails
{
    /// <summary>
    /// This is the key that ReturnModelDefineNumbersByModelName compares with the model name.
    /// </summary>
    public string modelPath;
    public int vertextCount;
    public int defaultVertexCount;
    public bool isPrebuiltModel;
    public Vector3 customPrebuiltOffset;
    public bool hideInUi;
    public bool enabledToUse=true;
    public int sortValue = -1;
    public bool canScale = true;
    public float maxScale = 6;
}

[System.Serializable]
public class MaterialTypeConfig
{
    public string materialTypeName;
    /// <summary>
    /// Entries are compared with renderer material names after the instance and clone suffixes are
    /// removed, and an entry's index becomes the stored material number.
    /// </summary>
    public List<string> materialTypePrefabs = new List<string>();
}
