/*
 * Drives the in-world land editor. It wires the RLD selection, gizmo and undo/redo events to two
 * lists of placed models: its own builderCreatedModels and the land's BuildedObjects. Deletion,
 * duplication, undo and redo each end in a recalculation of the vertex and material budget. Start
 * waits for the land's build data to load and then builds the pack buttons; picking a pack
 * cascades through category, type and model buttons, each level destroying the levels below it,
 * and the pack and category levels auto-select index 0 of the next level. The material side works
 * on the selected model, going from a slot list to a pack's category tabs and material grid, then
 * writing the chosen material into the model's index lists and its renderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using RLD;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cinemachine;
using DG.Tweening;
using Exoa.Cameras;
using Mirror;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Exposes itself through Instance, set in Awake; many methods read HomeBuilder.Instance and its
/// currentBuildingLand, so they need that object present and a land being edited.
/// </summary>
public class Builder : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; OnDestroy resets it to null only in player builds, because it returns
    /// early when running in the editor.
    /// </summary>
    public static Builder Instance;

    /// <summary>
    /// a variable to check if sequence playing or not
    /// </summary>
    public bool playingSequence;

    // Number of created models
    public List<BuilderCreatedModel> builderCreatedModels = new List<BuilderCreatedModel>();

    //Max possible mat
    public int maxPossibleMaterialToUse = 16;

    //current mat
    public int currMaterialUsed = 16;

    //Max possible Vertex
    public int maxPossibleVertex = 10000;

    //current vertex
    public int currVertexUsed = 16;

    /// <summary>
    /// Distinct material keys of the form pack/category/number, rebuilt from scratch by
    /// CalculateMaterialAndVerticesUsed; MatExistsInUsedMaterials builds the same format, so the
    /// two must stay in step. Example: two models both using pack 1, category 2, material 3 add a
    /// single entry "1/2/3".
    /// </summary>
    public List<string> usedMaterials = new List<string>();

    /// <summary>
    /// current object of editing my including choosed mat and rotation position
    /// </summary>
    public GameObject currentEditingObject;

    /// <summary>
    /// this is a shield bool to prevent user from picking something or press things when he uses the gizmo ui
    /// </summary>
    public bool dragingGizmoUi;

    /// <summary>
    /// an object to contain more tools objects to fade them out when another is clicked
    /// </summary>
    public List<GameObject> moreToolsObjects = new List<GameObject>();

    /// <summary>
    /// Index into builderData.packsConfig of the pack whose categories are shown; set by
    /// Select_A_Model_Pack, and CurrentModelPackNeedsPucrchase treats -1 as no pack.
    /// </summary>
    public int currSelectedPack;
    /// <summary>
    /// Category index within the current pack, set by Select_A_ModelCategory; the model buttons'
    /// click handlers read it when clicked rather than capturing it.
    /// </summary>
    public int currSelectedModelCategory;
    /// <summary>
    /// Type index within the current category, set by Select_A_ModelType and likewise read live by
    /// the spawn handlers.
    /// </summary>
    public int currSelectedModelType;

    /// <summary>
    /// While not null, the toolbox methods below return immediately, so typing in a field does not
    /// also trigger undo, delete or gizmo changes; ShowPropertiesPanel(1) resets it to null.
    /// </summary>
    public TMP_InputField focusedInputField;

    //  **********    Stat Variables from Toolbox Ui     **********

    public bool rotateSnaping;
    /// <summary>
    /// When true, SetScaleGizmo switches to the box scale gizmo instead of the normal scale gizmo.
    /// </summary>
    public bool boxScaling;
    /// <summary>
    /// When true, Duplicate opens the extrude gizmo instead of duplicating at once.
    /// </summary>
    public bool extrudeDuplicate;
    public bool multiSelecting;
    public bool snapActive;

    /// <summary>
    /// Each toolbox flag's Image shows its Press sprite while the flag is true and its Default
    /// sprite while it is false.
    /// </summary>
    public Image rotateSnapingImage;
    public Sprite rotateSnapingOffSpriteDefault;
    public Sprite rotateSnapingOnSpritePress;

    public Image boxScalingImage;
    public Sprite boxScalingOffSpriteDefault;
    public Sprite boxScalingOnSpritePress;

    public Image extrudeDuplicateImage;
    public Sprite extrudeDuplicateOffSpriteDefault;
    public Sprite extrudeDuplicateOnSpritePress;

    public Image snapActiveImage;
    public Sprite snapActiveOffSpriteDefault;
    public Sprite snapActiveOnSpritePress;

    public Image multiSelectImage;
    public Sprite multiSelectOffSpriteDefault;
    public Sprite multiSelectOnSpritePress;

    //  ***********     Pup Ups     ***********

    public GameObject componentExceedPupUp;
    /// <summary>
    /// Shown by Select_A_Mat_ForSlotAndModel when a material not yet in use is picked at the
    /// material limit.
    /// </summary>
    public GameObject matExceedPupUp;
    public GameObject veticesExceedPupUp;
    public GameObject musicPlayerExceedPupUp;
    public GameObject musicVideoExceedPupUp;

    /// <summary>
    /// Shows usedMaterials.Count over maxPossibleMaterialToUse, tinted from white toward red as the
    /// ratio grows.
    /// </summary>
    public TMP_Text materialUsedText;
    /// <summary>
    /// Shows "Vertex Limit : used/max"; written in Start and in every recalculation.
    /// </summary>
    public TMP_Text vertexUsedText;

    // #################     Panels      #################

    public GameObject propertiesPanel;
    public GameObject materialPanel;
    public GameObject componentsPanel;
    
    /// <summary>
    /// Shown or hidden by SetModelPackObjectActivation.
    /// </summary>
    public GameObject modelPackPanel;
    

    /// <summary>
    /// Slot list for the selected model; the material methods switch between this panel and the
    /// category and selection pair below, so only one view is visible at a time.
    /// </summary>
    public GameObject materialPlaceSelectPanel;

    public GameObject materialCategoryPanel;

    public GameObject materialSelectionPanel;

    /// <summary>
    /// Holds the pack buttons; hidden while a pack's model browser is open and shown again by
    /// GoBackToPackSelection.
    /// </summary>
    public GameObject packSelectionPanel;
    /// <summary>
    /// One entry per pack button in creation order; packs skipped by CreatePackTitles get no entry.
    /// </summary>
    public List<PackSelectionSampleUi> packSelectionCreatedUis = new List<PackSelectionSampleUi>();

    public GameObject modelSelectionPanel;

    // ##  Model Building Ui
        
    public List<ModelCategorySampleUi> modelCategoryCreatedUis = new List<ModelCategorySampleUi>();
    /// <summary>
    /// Buttons for the current category's types; this list and the model list below are destroyed
    /// and cleared before their level is rebuilt.
    /// </summary>
    public List<ModelTypeSampleUi> modelTypeCreatedUis = new List<ModelTypeSampleUi>();
    public List<ModelSelectionSampleUI> modelSelectionCreatedUis = new List<ModelSelectionSampleUI>();

    // ##  Material Building Ui
    public List<PackSelectionSampleUi> packMatSelectionCreatedUis = new List<PackSelectionSampleUi>();
    /// <summary>
    /// Slot buttons for the selected model, rebuilt by CreateMaterialPanelData and
    /// Select_A_Mat_ForSlotAndModel.
    /// </summary>
    public List<MatSelectionSampleUI> matPlaceSelectionCreatedUis = new List<MatSelectionSampleUI>();
    /// <summary>
    /// Category tabs of the pack being browsed; tabs of empty categories stay in the list but are
    /// hidden, so list index equals materialTypeConfigs index.
    /// </summary>
    public List<MatCategorySampleUi> matCategoryCreatedUis = new List<MatCategorySampleUi>();
    /// <summary>
    /// Material buttons of the open category, rebuilt by Select_A_MaterialCategory.
    /// </summary>
    public List<MatSelectionSampleUI> matSelectionCreatedUis = new List<MatSelectionSampleUI>();

    /// <summary>
    /// Main toolbar; hidden by the exit flow and full screen mode, and faded out by
    /// SetUiForGraphMenuOpen.
    /// </summary>
    public GameObject hudPanel;
    public GameObject savingWarningPanel;
    public GameObject exitingWarningPanel;
    public GameObject fullScreenPanel;
    public GameObject backToPacksTitleButton;
    public GameObject loadLandPanel;
    public GameObject saveLandPanel;

    /// <summary>
    /// Tab highlights for the properties panel; ShowPropertiesPanel activates only the one whose
    /// index equals the opened menu number.
    /// </summary>
    public List<GameObject> outlineOptionesProperties;

    /// <summary>
    /// Template objects: each list button is cloned from its template under the template's own
    /// parent, and the clone is activated after creation.
    /// </summary>
    public PackSelectionSampleUi packSelectionSampleUi;
    public ModelCategorySampleUi modelCategorySampleUi;
    public ModelTypeSampleUi modelTypeSampleUi;
    public ModelSelectionSampleUI modelSelectionSampleUI;
    public PackSelectionSampleUi packMatSelectionSampleUi;
    public MatSelectionSampleUI matPlaceSelectionSampleUI;
    public MatCategorySampleUi matCategorySampleUi;
    public MatSelectionSampleUI matSelectionSampleUI;

    /// <summary>
    /// Pack configuration; every pack, category, type and material index used in this class indexes
    /// into its packsConfig.
    /// </summary>
    public BuilderData builderData;
    /// <summary>
    /// Undo history; cleared in Start after the land loads, and its UndoEnd and RedoEnd events keep
    /// the model lists in sync.
    /// </summary>
    public RTUndoRedo rTUndoRedo;
    /// <summary>
    /// Gizmo component used for all SetWorkGizmo calls and for the PostDragEnd subscription in
    /// Awake.
    /// </summary>
    public RTObjectSelectionGizmos rtObjectSelectionGizmos;
    /// <summary>
    /// Selection source; its events drive currentEditingObject, the model lists and the budget
    /// recalculation.
    /// </summary>
    public RTObjectSelection rTObjectSelection;
    /// <summary>
    /// Index 0 is played as the click for the back and full screen buttons, index 1 for Focus, so
    /// the array needs at least two entries.
    /// </summary>
    public AudioClip[] sounds;
    public GameObject settingsObject;
    /// <summary>
    /// SetShortcutsActivation toggles only one of these two, chosen by
    /// Application.isMobilePlatform; MoreInfoActivation hides both.
    /// </summary>
    public GameObject shortCutsPc;
    public GameObject shortCutsMobile;
    public GameObject moreInfoObject;
    public CameraPerspective cameraPerspective;

    public PropertiesCode propertiesCode;
    public RTObjectSelectionGizmos rTObjectSelectionGizmos;
    public GameObject modelPackObject;
    public GameObject propertiesObject;
    public GameObject hierarcheyObject;
    /// <summary>
    /// ApplyAutoSaving expects six entries: the first with a Button, the other five with a
    /// CanvasGroup.
    /// </summary>
    public GameObject[] autoSaveObjects;

    /// <summary>
    /// Receives the item name from ShowPurchasePopUp.
    /// </summary>
    public BuilderAssetPurchaser assetPurchaser;
    
    /// <summary>
    /// Remembered toggle states for the shortcut and more-info panels; each method flips only its
    /// own flag, even when it hides the other panel.
    /// </summary>
    private bool _shortcutIsSet = false;
    private bool _moreInfoIsSet = false;

    #region StartAndDestroy


    /// <summary>
    /// Registers the singleton and hides the main chat and, on mobile according to GameConfig, the
    /// mobile UI; OnDestroy shows them again. The subscriptions below keep builderCreatedModels and
    /// the land's BuildedObjects matching what exists in the scene.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        ReferenceManager.Instance.mainChatObject.SetActive(false);
        if (GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(false);
        }

        // The RLD runtime's events, as the project's copy of the package called the builder.
        rTObjectSelection.Changed += args =>
        {
            // LastOrDefault gives null for an empty selection, so clearing the selection also
            // clears currentEditingObject; with several objects selected, the last one becomes the
            // edited one.
            UpdateCurrentSelectingObject(rTObjectSelection.SelectedObjects.LastOrDefault());
            if (hierarcheyObject.activeInHierarchy) ShowSelectedObjectsInHierarchy();
        };
        // Runs before the objects go away, so each selected model can still be removed from both
        // lists; the Deleted event then recalculates the budget from the shortened list.
        rTObjectSelection.WillBeDeleted += () => rTObjectSelection.SelectedObjects.ForEach(OnDeleteObject);
        rTObjectSelection.Deleted += CalculateMaterialAndVerticesUsed;
        // The gizmo and handle id are ignored; the end of any gizmo drag refreshes the transform
        // fields or gizmo UI of the edited object.
        rtObjectSelectionGizmos.PostDragEnd += (gizmo, handleId) => OnObjectDragEndedWithGizmoes();
        rTObjectSelection.Duplicated += result =>
        {
            // DuplicateRoots and SourceRoots are read by the same index, so root i must be the
            // copy of source i. Each copy receives the source's IComponentCode components and is
            // added to both lists through OnDeleteObjectUndo; each duplicate root needs a
            // BuilderCreatedModel.
            for (int i = 0; i < result.NumDuplicatedRoots; i++)
            {
                BuilderCreatedModel copy = result.DuplicateRoots[i].GetComponent<BuilderCreatedModel>();
                copy.OnDuplicateForceGetAttachedComponents(result.SourceRoots[i].GetComponents<IComponentCode>());
                OnDeleteObjectUndo(copy.gameObject);
            }
            CalculateMaterialAndVerticesUsed();
        };
        // Undo reverses the list changes: an undone deletion puts its objects back into both
        // lists, and an undone duplication takes its copies out. RedoEnd below applies the
        // opposite pairing. Other action types only trigger the recalculation.
        rTUndoRedo.UndoEnd += action =>
        {
            (action as DeleteSelectedObjectsAction)?.DeletedObjects.ForEach(OnDeleteObjectUndo);
            (action as DuplicateSelectedObjectsAction)?.DuplicateRoots.ForEach(OnDeleteObject);
            CalculateMaterialAndVerticesUsed();
        };
        rTUndoRedo.RedoEnd += action =>
        {
            (action as DeleteSelectedObjectsAction)?.DeletedObjects.ForEach(OnDeleteObjectRedo);
            (action as DuplicateSelectedObjectsAction)?.DuplicateRoots.ForEach(OnDeleteObjectUndo);
            CalculateMaterialAndVerticesUsed();
        };
    }

    /// <summary>
    /// The jetpack block set in Start is lifted whenever the permission manager exists; in the
    /// editor the early return skips the rest, so chat, mobile UI and Instance are left as they are
    /// there.
    /// </summary>
    private void OnDestroy()
    {
        if (InGamePermissionManager.Instance)
        {
            InGamePermissionManager.Instance.jetPackBlock = false;
        }
        if (Application.isEditor == true)
        {
            return;
        }
        Instance = null;
        if (ReferenceManager.Instance != null)
        {
            ReferenceManager.Instance.mainChatObject.SetActive(true);
        }
        if (GameConfig.Get() != null && GameConfig.Get().IsMobilePlatform())
        {
            ReferenceManager.Instance.MobileUiObject.SetActive(true);
        }
    }

    #endregion

    #region Start

    /// <summary>
    /// Slot index the material browser is filling; set by AssignMaterialToModelSlot and used by
    /// Select_A_Mat_ForSlotAndModel to decide which slot receives the chosen material.
    /// </summary>
    private int currentAssigningMatSlot;

    /// <summary>
    /// Removes any jetpack through SetJetPackOnCharacter(-1) and blocks it for the builder session,
    /// waits one frame, then starts loading the land's build data.
    /// </summary>
    IEnumerator Start()
    {
        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
        }

        InGamePermissionManager.Instance.jetPackBlock = true;
        
        yield return null;
        HomeBuilder.Instance.currentBuildingLand.GetComponent<MeshRenderer>().enabled = true;
        

        HomeBuilder.Instance.GetOurLandBuildData(
            HomeBuilder.Instance.currentBuildingLand, true, "", false, ""
        );

        // Polls each frame until HomeBuilder clears ourLandLoadCo; the pack titles and the undo
        // clearing come after this, so any actions recorded while the land's objects were placed
        // are dropped from the history.
        while (HomeBuilder.Instance.ourLandLoadCo != null)
        {
            yield return null;
        }
        
        CreatePackTitles();

        // Shows whatever currVertexUsed holds at this point, which is its initial value if no
        // recalculation has run yet.
        vertexUsedText.text = "Vertex Limit : " + currVertexUsed.ToString() + "/" + maxPossibleVertex.ToString();
        rTUndoRedo.ClearActions();

        // A missing PlayerPrefs key reads as 0, so both options start off until a 1 has been
        // stored.
        HomeBuilder.Instance.SetAutoSaveEnable(PlayerPrefs.GetInt("AutoSaveInLands") == 1);
        HomeBuilder.Instance.SetActivationOnOtherLands(PlayerPrefs.GetInt("OtherLandsVisibility") == 1);
    }

    /// <summary>
    /// Passing true locks the save-related controls while an auto save runs, and passing false
    /// unlocks them; index 0 is switched through its Button and indexes 1 to 5 through a
    /// CanvasGroup, so all six entries must carry those components.
    /// </summary>
    public void ApplyAutoSaving(bool _runningAutoSave)
    {
        autoSaveObjects[0].GetComponent<Button>().interactable = !_runningAutoSave;
        autoSaveObjects[1].GetComponent<CanvasGroup>().interactable = !_runningAutoSave;
        autoSaveObjects[2].GetComponent<CanvasGroup>().interactable = !_runningAutoSave;
        autoSaveObjects[3].GetComponent<CanvasGroup>().interactable = !_runningAutoSave;
        autoSaveObjects[4].GetComponent<CanvasGroup>().interactable = !_runningAutoSave;
        autoSaveObjects[5].GetComponent<CanvasGroup>().interactable = !_runningAutoSave;
    }

    /// <summary>
    /// Switches off the preview of every TransformComponentCodeUI in the scene; FindObjectsOfType
    /// skips inactive objects, so previews on disabled panels are left as they are.
    /// </summary>
    public void DisableAllTransformPreviews()
    {
        foreach (TransformComponentCodeUI transformComponentCodeUi in FindObjectsOfType<TransformComponentCodeUI>())
        {
            transformComponentCodeUi.DisableFullPreview();
        }
    }

    public void ManualSave()
    {
        HomeBuilder.Instance.ManualAutoSave();
    }

    /// <summary>
    /// First step of the exit flow: hides the HUD for the save warning. ShowPublishPanel moves on
    /// to the exit warning, and CancelExitBuilder closes both warnings and restores the HUD.
    /// </summary>
    public void ShowSaveAndExitPanel()
    {
        hudPanel.SetActive(false);
        savingWarningPanel.SetActive(true);
    }

    public void ShowPublishPanel()
    {
        savingWarningPanel.SetActive(false);
        exitingWarningPanel.SetActive(true);
    }

    public void CancelExitBuilder()
    {
        savingWarningPanel.SetActive(false);
        exitingWarningPanel.SetActive(false);
        hudPanel.SetActive(true);
    }

    /// <summary>
    /// Both exit paths hand over to the HomeBuilder.EndEditingLand coroutine, run on this
    /// component; this one passes false and true, and the method below passes the publish choice
    /// and false.
    /// </summary>
    public void EndEditingLandWithNoSave()
    {
        savingWarningPanel.SetActive(false);
        exitingWarningPanel.SetActive(false);

        StartCoroutine(HomeBuilder.Instance.EndEditingLand(false, true));
    }

    public void EndEditingLand(bool publish)
    {
        exitingWarningPanel.SetActive(false);

        StartCoroutine(HomeBuilder.Instance.EndEditingLand(publish, false));
    }

    /// <summary>
    /// Rebuilds both budgets from builderCreatedModels alone and keeps no running totals, so it can
    /// be called after any change in any order. Null entries, such as destroyed models, are
    /// skipped.
    /// </summary>
    public void CalculateMaterialAndVerticesUsed()
    {
        int verticesUsed = 0;

        usedMaterials.Clear();
        for (int i = 0; i < builderCreatedModels.Count; i++)
        {
            if (builderCreatedModels[i] == null) continue;
            int modelVertexCount = builderCreatedModels[i].modelBuilderDetails.vertextCount;
            // A stored vertex count of 0 falls back to the model's default. Example: two models
            // with counts 0 (default 120) and 300 give 420.
            if (modelVertexCount == 0)
            {
                modelVertexCount = builderCreatedModels[i].modelBuilderDetails.defaultVertexCount;
            }

            verticesUsed += modelVertexCount;

            // The loop runs over materialNumbers but also indexes materialPackNumbers and
            // materialCategoryNumbers, so the three lists are parallel and the other two must be
            // at least as long; the same material in several slots or models counts once.
            for (int j = 0; j < builderCreatedModels[i].materialNumbers.Count; j++)
            {
                string matInString = builderCreatedModels[i].materialPackNumbers[j].ToString() + "/" +
                                     builderCreatedModels[i].materialCategoryNumbers[j] + "/" +
                                     builderCreatedModels[i].materialNumbers[j];
                if (usedMaterials.Contains(matInString) == false)
                {
                    usedMaterials.Add(matInString);
                }
            }
        }

        currMaterialUsed = usedMaterials.Count;
        currVertexUsed = verticesUsed;
        vertexUsedText.text = "Vertex Limit : " + currVertexUsed.ToString() + "/" + maxPossibleVertex.ToString();
        // Color.Lerp clamps its factor to 0..1: 5000 of 10000 gives a colour halfway between white
        // and red, and any count at or above the limit shows pure red. The float cast avoids
        // integer division, which would give 0 for every count below the limit.
        vertexUsedText.color = Color.Lerp(Color.white, Color.red, (float) currVertexUsed / maxPossibleVertex);

        materialUsedText.text = usedMaterials.Count.ToString() + "/" + maxPossibleMaterialToUse.ToString();
        materialUsedText.color = Color.Lerp(Color.white, Color.red,
            (float) usedMaterials.Count / maxPossibleMaterialToUse);
    }

    /// <summary>
    /// Reports true at or above the limit, so exactly 16 of 16 already counts as over;
    /// Select_A_Mat_ForSlotAndModel still lets a material through if it is already in use.
    /// </summary>
    public bool IsMatOverMax()
    {
        if (currMaterialUsed >= maxPossibleMaterialToUse)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the same pack/category/number key as CalculateMaterialAndVerticesUsed and looks it
    /// up, so the answer reflects the last recalculation, not edits made since.
    /// </summary>
    public bool MatExistsInUsedMaterials(int matPack, int matCategory, int matNumber)
    {
        string matInString = matPack.ToString() + "/" + matCategory.ToString() + "/" + matNumber.ToString();
        if (usedMaterials.Contains(matInString))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Two land ids, compared as exact strings, are never limited; for any other land, reaching the
    /// limit exactly counts as over, as with materials.
    /// </summary>
    public bool IsVertexOverMax()
    {
        if (HomeBuilder.Instance.currentBuildingLand.LandId == "u2389" ||
            HomeBuilder.Instance.currentBuildingLand.LandId == "u532")
        {
            return false;
        }

        if (currVertexUsed >= maxPossibleVertex)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts models that carry an NftShowerOnLandForModel set to Music and skips models without
    /// the component; two or more reports the maximum.
    /// </summary>
    public bool IsMaxMusicPlayer()
    {
        int activeModels = 0;
        for (int i = 0; i < builderCreatedModels.Count; i++)
        {
            NftShowerOnLandForModel nftShowerOnLandForModel =
                builderCreatedModels[i].GetComponent<NftShowerOnLandForModel>();
            if (nftShowerOnLandForModel == null) continue;
            if (nftShowerOnLandForModel.landNftType == LandNftType.Music)
            {
                activeModels++;
            }
        }

        if (activeModels >= 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same count for Video, but a single video player already reaches the maximum.
    /// </summary>
    public bool IsMaxVideoPlayer()
    {
        int activeModels = 0;
        for (int i = 0; i < builderCreatedModels.Count; i++)
        {
            NftShowerOnLandForModel nftShowerOnLandForModel =
                builderCreatedModels[i].GetComponent<NftShowerOnLandForModel>();
            if (nftShowerOnLandForModel == null) continue;
            if (nftShowerOnLandForModel.landNftType == LandNftType.Video)
            {
                activeModels++;
            }
        }

        if (activeModels >= 1)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region BuilderUiCreationFunctions

    /// <summary>
    /// Called once from Start. A pack is skipped when showInBuilder is false unless the permission
    /// manager's showAllBuilderPackages is on, so button order can differ from pack index; each
    /// button's listener carries the real packsConfig index.
    /// </summary>
    void CreatePackTitles()
    {
        for (int i = 0; i < builderData.packsConfig.Count; i++)
        {
            if (builderData.packsConfig[i].showInBuilder == false &&
                InGamePermissionManager.Instance.showAllBuilderPackages == false)
            {
                continue;
            }

            GameObject newPackCreationObject = Instantiate(packSelectionSampleUi.gameObject,
                packSelectionSampleUi.transform.parent);
            newPackCreationObject.SetActive(true);

            PackSelectionSampleUi newPackCreationObjectCode =
                newPackCreationObject.GetComponent<PackSelectionSampleUi>();
            newPackCreationObjectCode.nameText.text = builderData.packsConfig[i].packName;

            // max purchasable pack functionality
            bool isAlreadyParchaseTheArena = false;
            // When the pack name matches this string and the land's hasMeChiledPack flag is set,
            // the pack counts as already bought and gets no purchase badge.
            if (builderData.packsConfig[i].packName == "Me Child" && HomeBuilder.Instance.currentBuildingLand.hasMeChiledPack == true)
            {
                isAlreadyParchaseTheArena = true;
            }

            // The badges are exclusive in this order: purchase, then new, then updated. The
            // purchase badge is renamed to the pack name because ShowPurchasableModelPackPopUp
            // uses the name of the object it receives as the item to buy.
            if (builderData.packsConfig[i].isPurchasablePack && isAlreadyParchaseTheArena == false)
            {
                newPackCreationObjectCode.purchasablePackObject.SetActive(true);
                newPackCreationObjectCode.purchasablePackObject.gameObject.name =
                    builderData.packsConfig[i].packName;
            }
            else if (builderData.packsConfig[i].isNewPack)
            {
                newPackCreationObjectCode.newPackObject.SetActive(true);
            }
            else if (builderData.packsConfig[i].isUpdatedPack)
            {
                newPackCreationObjectCode.updatedPackObject.SetActive(true);
            }

            // Copied into a loop-local so each listener keeps its own index; a for loop shares one
            // i across iterations, so capturing i directly would give every button the final
            // value.
            int packNumber = i;
            newPackCreationObjectCode.selectBtn.onClick.AddListener(() => { Select_A_Model_Pack(packNumber); });

            packSelectionCreatedUis.Add(newPackCreationObjectCode);
        }
    }

    public void ShowPurchasableModelPackPopUp(GameObject packNameToBuy)
    {
        ShowPurchasePopUp(packNameToBuy.name);
    }

    public void ShowPurchasePopUp(string purchaseName)
    {
        assetPurchaser.StartPurchase(purchaseName);
    }

    /// <summary>
    /// Builds one button per pack with no visibility filter and wires each one to Select_A_Mat_Pack
    /// with its pack index.
    /// </summary>
    public void CreateMatPacks()
    {
        for (int i = 0; i < builderData.packsConfig.Count; i++)
        {
            GameObject newPackCreationObject = Instantiate(packMatSelectionSampleUi.gameObject,
                packMatSelectionSampleUi.transform.parent);
            newPackCreationObject.SetActive(true);

            PackSelectionSampleUi newPackCreationObjectCode =
                newPackCreationObject.GetComponent<PackSelectionSampleUi>();
            newPackCreationObjectCode.nameText.text = builderData.packsConfig[i].packName;

            int packMatNumber = i;
            newPackCreationObjectCode.selectBtn.onClick.AddListener(() => { Select_A_Mat_Pack(packMatNumber); });

            packMatSelectionCreatedUis.Add(newPackCreationObjectCode);
        }
    }

    /// <summary>
    /// Returns false when no pack is selected (-1), when no pack buttons exist, or when the button
    /// has no purchase badge; otherwise the badge's active state decides, so a badge left hidden by
    /// CreatePackTitles counts as owned.
    /// </summary>
    public bool CurrentModelPackNeedsPucrchase()
    {
        if (currSelectedPack == -1) return false;

        if (packSelectionCreatedUis.Count <= 0) return false;

        if (packSelectionCreatedUis[currSelectedPack].purchasablePackObject == null)
        {
            return false;
        }

        return packSelectionCreatedUis[currSelectedPack].purchasablePackObject.activeSelf;
    }

    /// <summary>
    /// Passes the badge object on to the purchase popup; CreatePackTitles set its name to the pack
    /// name.
    /// </summary>
    public void ShowCurrentModelPackNeedPurchase()
    {
        ShowPurchasableModelPackPopUp(packSelectionCreatedUis[currSelectedPack].purchasablePackObject);
    }

    /// <summary>
    /// Switches from the pack list to the model browser and clears all three lower levels. It then
    /// builds one button per category and auto-selects category 0, which in turn selects type 0, so
    /// the pack needs at least one category.
    /// </summary>
    void Select_A_Model_Pack(int currNumber)
    {
        packSelectionPanel.SetActive(false);
        modelSelectionPanel.SetActive(true);
        backToPacksTitleButton.SetActive(true);

        currSelectedPack = currNumber;

        DeleteModelCategoriesCreatedUis();
        DeleteModelTypeCreatedUis();
        DeleteModelSelectionCreatedUis();

        for (int i = 0; i < builderData.packsConfig[currNumber].modelsCategories.Count; i++)
        {
            GameObject newModelCategory =
                Instantiate(modelCategorySampleUi.gameObject, modelCategorySampleUi.transform.parent);
            newModelCategory.SetActive(true);

            ModelCategorySampleUi newModelCategoryCode = newModelCategory.GetComponent<ModelCategorySampleUi>();
            // Labels show the text after the first '-': "02-Walls" becomes "Walls". With no '-',
            // IndexOf gives -1 and Substring(0) keeps the whole name.
            newModelCategoryCode.nameText.text = builderData.packsConfig[currNumber].modelsCategories[i]
                .categoryName.Substring(
                            builderData.packsConfig[currNumber].modelsCategories[i].categoryName.IndexOf('-') + 1);

            int modelCategoryNumber = i;
            newModelCategoryCode.selectBtn.onClick.AddListener(() =>
            {
                Select_A_ModelCategory(modelCategoryNumber);
            });

            modelCategoryCreatedUis.Add(newModelCategoryCode);
        }

        Select_A_ModelCategory(0);
    }

    void Select_A_Mat_Pack(int currNumber)
    {
    }

    /// <summary>
    /// Highlights the chosen category, rebuilds the type row and auto-selects type 0, so the
    /// category needs at least one type; each type button stores the pack and category it was made
    /// for.
    /// </summary>
    void Select_A_ModelCategory(int selectedNumber)
    {
        currSelectedModelCategory = selectedNumber;
        for (int i = 0; i < modelCategoryCreatedUis.Count; i++)
        {
            if (i == selectedNumber)
            {
                modelCategoryCreatedUis[i].TurnImageOn();
            }
            else
            {
                modelCategoryCreatedUis[i].TurnImageOff();
            }
        }

        DeleteModelTypeCreatedUis();
        DeleteModelSelectionCreatedUis();

        for (int i = 0;
            i < builderData.packsConfig[currSelectedPack].modelsCategories[currSelectedModelCategory]
                .modelsTypeConfigs.Count;
            i++)
        {
            GameObject newModelModelType =
                Instantiate(modelTypeSampleUi.gameObject, modelTypeSampleUi.transform.parent);
            ModelTypeSampleUi newModelTypeCode = newModelModelType.GetComponent<ModelTypeSampleUi>();

            newModelTypeCode.packNumber = currSelectedPack;
            newModelTypeCode.categoryNumber = currSelectedModelCategory;

            int modelTypeNumber = i;
            newModelTypeCode.selectBtn.onClick.AddListener(() =>
            {
                Select_A_ModelType(modelTypeNumber);
            });

            newModelTypeCode.nameText.text =
                builderData.packsConfig[currSelectedPack].modelsCategories[currSelectedModelCategory]
                    .modelsTypeConfigs[i].modelTypeName.Substring(
                        builderData.packsConfig[currSelectedPack].modelsCategories[currSelectedModelCategory]
                            .modelsTypeConfigs[i].modelTypeName.IndexOf('-') + 1);

            newModelModelType.SetActive(true);
            modelTypeCreatedUis.Add(newModelTypeCode);
        }

        Select_A_ModelType(0);
    }

    /// <summary>
    /// Builds a button for each model of the current type whose enabledToUse is true, then reorders
    /// the buttons by sort value. Index i stays the model's position in modelBuilderDetails, so
    /// disabled entries leave gaps but the spawn calls still get the right index.
    /// </summary>
    void Select_A_ModelType(int selectedNumber)
    {
        currSelectedModelType = selectedNumber;
        for (int i = 0; i < modelTypeCreatedUis.Count; i++)
        {
            if (i == selectedNumber)
            {
                modelTypeCreatedUis[i].TurnImageOn();
            }
            else
            {
                modelTypeCreatedUis[i].TurnImageOff();
            }
        }

        DeleteModelSelectionCreatedUis();


        List<GameObject> sortedObjects = new List<GameObject>();
        for (int i = 0; i < builderData.packsConfig[currSelectedPack].modelsCategories[currSelectedModelCategory]
                            .modelsTypeConfigs[currSelectedModelType].modelBuilderDetails.Count; i++)
        {
            if (builderData.packsConfig[currSelectedPack].modelsCategories[currSelectedModelCategory]
                    .modelsTypeConfigs[currSelectedModelType].modelBuilderDetails[i].enabledToUse == false) continue;

            GameObject newModel = Instantiate(modelSelectionSampleUI.gameObject,
                modelSelectionSampleUI.transform.parent);
            ModelSelectionSampleUI newModelCode = newModel.GetComponent<ModelSelectionSampleUI>();

            newModelCode.packNumber = currSelectedPack;
            newModelCode.categoryNumber = currSelectedModelCategory;
            newModelCode.typeNumber = currSelectedModelType;

            // The icon is loaded from Resources at <packName>
            // Pack/Prefabs/<categoryName>/<modelTypeName>/Icons/<modelPath>; these folder names
            // must match the config strings exactly, including any '-' prefix that the labels
            // hide.
            string previewObjImagePath = builderData.packsConfig[currSelectedPack].packName + " Pack/Prefabs/" +
                                         builderData.packsConfig[currSelectedPack].modelsCategories[
                                             currSelectedModelCategory].categoryName
                                         + "/" + builderData.packsConfig[currSelectedPack].modelsCategories[
                                             currSelectedModelCategory].modelsTypeConfigs[currSelectedModelType]
                                             .modelTypeName + "/Icons" + "/" + builderData
                                             .packsConfig[currSelectedPack].modelsCategories[
                                                 currSelectedModelCategory].modelsTypeConfigs[currSelectedModelType]
                                             .modelBuilderDetails[i].modelPath;

            // Resources.Load returns null for a missing icon, and reading its width then throws;
            // the empty catch leaves the cloned template's preview sprite in place.
            try
            {
                Texture2D matPic = Resources.Load<Texture2D>(previewObjImagePath);
                newModelCode.preview.sprite =
                    Sprite.Create(matPic, new Rect(0, 0, matPic.width, matPic.height), Vector2.one * 0.5f);
            }
            catch (Exception)
            {
            }

            int vertexCountNumber = builderData.packsConfig[currSelectedPack].modelsCategories[currSelectedModelCategory]
                .modelsTypeConfigs[currSelectedModelType].modelBuilderDetails[i].vertextCount;

            // Same 0-means-default fallback as the budget. The label tint runs from green at 0 to
            // red at 700 vertices: 350 gives the midpoint, and anything from 700 up is pure red
            // because Lerp clamps.
            if (vertexCountNumber == 0)
            {
                vertexCountNumber = builderData.packsConfig[currSelectedPack].modelsCategories[
                    currSelectedModelCategory].modelsTypeConfigs[currSelectedModelType].modelBuilderDetails[i]
                    .defaultVertexCount;
            }

            newModelCode.vertexShowText.text = vertexCountNumber.ToString() + " V";
            newModelCode.vertexShowText.color = Color.Lerp(Color.green, Color.red, vertexCountNumber / 700f);

            int inListSelectModelNumber = i;
            int sortValue = builderData.packsConfig[currSelectedPack].modelsCategories[currSelectedModelCategory]
                .modelsTypeConfigs[currSelectedModelType].modelBuilderDetails[i].sortValue;
            // A sortValue of -1 keeps config order, so entry 5 sorts as 5. The value is stored in
            // the object name because the sort below parses the names back to ints, so the names
            // must stay numeric until it runs.
            int finalSortValue = sortValue == -1 ? i : sortValue;
            newModel.name = finalSortValue.ToString();
            sortedObjects.Add(newModel);

            // Regular models spawn through Spawn_A_Model on the current land, and a spawned object
            // with a BuilderCreatedModel records its starting vectors; prebuilt models go through
            // Spawn_A_PrebuildModel. Both handlers read the selected pack, category and type when
            // clicked and capture only the model index; this matches because these buttons are
            // destroyed whenever those fields change.
            if (builderData.packsConfig[currSelectedPack].modelsCategories[currSelectedModelCategory]
                .modelsTypeConfigs[currSelectedModelType].modelBuilderDetails[i].isPrebuiltModel == false)
            {
                newModelCode.selectBtn.onClick.AddListener(() =>
                {
                    GameObject spawnedModel = HomeBuilder.Instance.Spawn_A_Model(HomeBuilder.Instance.currentBuildingLand,
                        currSelectedPack, currSelectedModelCategory, currSelectedModelType, inListSelectModelNumber,
                        null, null, null, null, false);
                    if (spawnedModel != null)
                    {
                        if (spawnedModel.GetComponent<BuilderCreatedModel>())
                        {
                            spawnedModel.GetComponent<BuilderCreatedModel>().SetInitialVectorValues();
                        }
                    }
                });
            }
            else
            {
                newModelCode.selectBtn.onClick.AddListener(() =>
                {
                    HomeBuilder.Instance.Spawn_A_PrebuildModel(currSelectedPack, currSelectedModelCategory,
                        currSelectedModelType, inListSelectModelNumber);
                });
            }

            newModel.SetActive(true);
            modelSelectionCreatedUis.Add(newModelCode);
        }

        // Equal sort values keep no guaranteed order because List.Sort is not stable.
        // SetSiblingIndex(i) places the buttons first under the shared parent in sorted order,
        // ahead of the template and any other children.
        sortedObjects.Sort((a, b) => int.Parse(a.name).CompareTo(int.Parse(b.name)));
        for (int i = 0; i < sortedObjects.Count; i++)
        {
            sortedObjects[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, while Clear empties the list at once, so a
    /// rebuild in the same call starts from an empty list; the two helpers below follow the same
    /// pattern.
    /// </summary>
    void DeleteModelCategoriesCreatedUis()
    {
        for (int i = 0; i < modelCategoryCreatedUis.Count; i++)
        {
            Destroy(modelCategoryCreatedUis[i].gameObject);
        }

        modelCategoryCreatedUis.Clear();
    }

    void DeleteModelTypeCreatedUis()
    {
        for (int i = 0; i < modelTypeCreatedUis.Count; i++)
        {
            Destroy(modelTypeCreatedUis[i].gameObject);
        }

        modelTypeCreatedUis.Clear();
    }

    void DeleteModelSelectionCreatedUis()
    {
        for (int i = 0; i < modelSelectionCreatedUis.Count; i++)
        {
            Destroy(modelSelectionCreatedUis[i].gameObject);
        }

        modelSelectionCreatedUis.Clear();
    }

    /// <summary>
    /// function to get back to pack selection
    /// </summary>
    public void GoBackToPackSelection()
    {
        // Plays the shared click sound, tears down the model browser and shows the pack list
        // again.
        GetComponent<AudioSource>().PlayOneShot(sounds[0]);
        DeleteModelCategoriesCreatedUis();
        DeleteModelTypeCreatedUis();
        DeleteModelSelectionCreatedUis();
        packSelectionPanel.SetActive(true);
        modelSelectionPanel.SetActive(false);
        backToPacksTitleButton.SetActive(false);
    }

    #endregion

    /// <summary>
    /// function that called onclick, to set the full screen panel activation
    /// </summary>
    /// <param name="setOn"></param>
    public void SetFullScreenActivation(bool setOn)
    {
        // Full screen and the HUD are mutually exclusive: turning one on turns the other off.
        GetComponent<AudioSource>().PlayOneShot(sounds[0]);
        fullScreenPanel.SetActive(setOn);
        hudPanel.SetActive(!setOn);
    }

    /// <summary>
    /// Adds a CanvasGroup to the HUD on first use, then hides the HUD through alpha and
    /// interactable instead of deactivating it, so its objects stay active while the graph menu is
    /// open.
    /// </summary>
    public void SetUiForGraphMenuOpen(bool setOn)
    {
        if (!hudPanel.GetComponent<CanvasGroup>())
        {
            hudPanel.AddComponent<CanvasGroup>();
        }

        if (setOn)
        {
            hudPanel.GetComponent<CanvasGroup>().alpha = 0;
            hudPanel.GetComponent<CanvasGroup>().interactable = false;
        }
        else
        {
            hudPanel.GetComponent<CanvasGroup>().alpha = 1;
            hudPanel.GetComponent<CanvasGroup>().interactable = true;
        }
    }

    #region toolbox_buttons_functions

    /// <summary>
    /// function to Call Undo Actions from button toolbox ui
    /// </summary>
    public void Undo()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        rTUndoRedo.Undo();
        // When the hierarchy panel is open, its lists are rebuilt so restored or removed objects
        // show up in them; Redo below does the same.
        if (hierarcheyObject.activeInHierarchy)
        {
            HierarcheyCode.Instance.CreateObjectLists();
        }
    }

    public void Redo()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        rTUndoRedo.Redo();
        if (hierarcheyObject.activeInHierarchy)
        {
            HierarcheyCode.Instance.CreateObjectLists();
        }
    }

    /// <summary>
    /// Unlike the gizmo setters below, this one has no input field or graph guard.
    /// </summary>
    public void DisableGizmoTransform()
    {
        rtObjectSelectionGizmos.DisableWorkGizmo();
    }


    /// <summary>
    /// function to set gizmo status to move
    /// </summary>
    public void SetMoveGizmo()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        // The work gizmo ids used in this class are 1 move, 2 rotate, 3 scale, 4 box scale and 6
        // extrude, as the method names pair them.
        rtObjectSelectionGizmos.SetWorkGizmo(1);
    }

    /// <summary>
    /// function to set gizmo status to rotate
    /// </summary>
    public void SetRotateGizmo()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        rtObjectSelectionGizmos.SetWorkGizmo(2);
    }

    /// <summary>
    /// function to set gizmos status to normal scaling
    /// </summary>
    public void SetScaleGizmo()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        // With box scaling on, the scale button gives the box scale gizmo; SetBoxScaleGizmo
        // repeats the same guards, which pass again.
        if (!boxScaling)
        {
            rtObjectSelectionGizmos.SetWorkGizmo(3);
        }
        else
        {
            SetBoxScaleGizmo();
        }
    }

    /// <summary>
    /// function to set gizmos status to box scaling
    /// </summary>
    public void SetBoxScaleGizmo()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        rtObjectSelectionGizmos.SetWorkGizmo(4);
    }

    /// <summary>
    /// function to set gizmo status to extrude
    /// </summary>
    public void SetExtrudeGizmo()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        rtObjectSelectionGizmos.SetWorkGizmo(6);
    }

    /// <summary>
    /// Calls SetInitialVectorValues on every selected object, so each one must carry a
    /// BuilderCreatedModel.
    /// </summary>
    public void SetInitialValuesOnSelectedModels()
    {
        for (int i = 0; i < rTObjectSelection.SelectedObjects.Count; i++)
        {
            rTObjectSelection.SelectedObjects[i].GetComponent<BuilderCreatedModel>().SetInitialVectorValues();
        }
    }

    /// <summary>
    /// function to clear the current selection
    /// </summary>
    public void ClearAllSelectedModels()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        rTObjectSelection.ClearSelection(true);
    }

    /// <summary>
    /// function to set selected objects
    /// </summary>
    /// <param name="selectedObjects"></param>
    public void SetSelectedObjects(List<GameObject> selectedObjects)
    {
        rTObjectSelection.SetSelectedObjects(selectedObjects, true);
    }

    public void AppeandSelectedObject(List<GameObject> objects)
    {
        rTObjectSelection.AppendObjects(objects, true);
    }

    /// <summary>
    /// Asks the hierarchy panel to mark the current selection; the Changed handler in Awake calls
    /// this on each selection change while the panel is active.
    /// </summary>
    public void ShowSelectedObjectsInHierarchy()
    {
        hierarcheyObject.GetComponent<HierarcheyCode>().ShowSelectedObjectOnTheList();
    }

    /// <summary>
    /// function to deselect some objects
    /// </summary>
    /// <param name="objects"></param>
    public void DeselectObjects(List<GameObject> objects)
    {
        rTObjectSelection.RemoveObjects(objects, true);
    }


    /// <summary>
    /// function to call duplicate from Toolbox Ui button
    /// </summary>
    public void Duplicate()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        
        // In extrude-duplicate mode the duplicate button opens the extrude gizmo instead; plain
        // duplicates are added to the lists by the Duplicated handler set up in Awake.
        if (!extrudeDuplicate)
        {
            rTObjectSelection.Duplicate();
        }
        else
        {
            SetExtrudeGizmo();
        }
    }

    /// <summary>
    /// function to delete object from ui button call
    /// </summary>
    public void Delete()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        // The deleted models are removed from the lists by the WillBeDeleted handler before the
        // objects are gone, not by this method.
        rTObjectSelection.Delete();
    }

    /// <summary>
    /// function delete object and manage if it in list or not
    /// </summary>
    /// <param name="deletedObject"></param>
    public void OnDeleteObject(GameObject deletedObject)
    {
        // Takes the model out of both builderCreatedModels and the land's BuildedObjects; a model
        // missing from a list leaves that list unchanged.
        if (builderCreatedModels.Contains(deletedObject.GetComponent<BuilderCreatedModel>()))
        {
            builderCreatedModels.Remove(deletedObject.GetComponent<BuilderCreatedModel>());
        }

        if (HomeBuilder.Instance.currentBuildingLand.BuildedObjects.Contains(deletedObject
                .GetComponent<BuilderCreatedModel>()))
        {
            HomeBuilder.Instance.currentBuildingLand.BuildedObjects.Remove(deletedObject
                .GetComponent<BuilderCreatedModel>());
        }
    }

    /// <summary>
    /// function to add a deleted object back to the lists when its deletion is undone
    /// </summary>
    /// <param name="deletedObject"></param>
    public void OnDeleteObjectUndo(GameObject deletedObject)
    {
        // Inverse of OnDeleteObject: adds the model back to each list only when it is missing, so
        // repeated undos or the duplicate handler never add it twice.
        if (!builderCreatedModels.Contains(deletedObject.GetComponent<BuilderCreatedModel>()))
        {
            builderCreatedModels.Add(deletedObject.GetComponent<BuilderCreatedModel>());
        }

        if (!HomeBuilder.Instance.currentBuildingLand.BuildedObjects.Contains(deletedObject
                .GetComponent<BuilderCreatedModel>()))
        {
            HomeBuilder.Instance.currentBuildingLand.BuildedObjects.Add(deletedObject
                .GetComponent<BuilderCreatedModel>());
        }
    }

    /// <summary>
    /// Same removal as OnDeleteObject, run when a deletion is redone.
    /// </summary>
    public void OnDeleteObjectRedo(GameObject deletedObject)
    {
        if (builderCreatedModels.Contains(deletedObject.GetComponent<BuilderCreatedModel>()))
        {
            builderCreatedModels.Remove(deletedObject.GetComponent<BuilderCreatedModel>());
        }

        if (HomeBuilder.Instance.currentBuildingLand.BuildedObjects.Contains(deletedObject
                .GetComponent<BuilderCreatedModel>()))
        {
            HomeBuilder.Instance.currentBuildingLand.BuildedObjects.Remove(deletedObject
                .GetComponent<BuilderCreatedModel>());
        }
    }

    /// <summary>
    /// Closes the more-tools objects and the more-info panel, then flips the shortcut flag and
    /// shows or hides the panel for the current platform.
    /// </summary>
    public void SetShortcutsActivation()
    {
        DisableMoreToolsObjects();
        moreInfoObject.SetActive(false);
        _shortcutIsSet = !_shortcutIsSet;
        if(Application.isMobilePlatform)
            shortCutsMobile.SetActive(_shortcutIsSet);
        else
            shortCutsPc.SetActive(_shortcutIsSet);
    }

    public void SetAutoSaveEnable(bool _enable)
    {
        HomeBuilder.Instance.SetAutoSaveEnable(_enable);
    }

    /// <summary>
    /// Counterpart of SetShortcutsActivation: hides both shortcut panels and toggles the more-info
    /// panel.
    /// </summary>
    public void MoreInfoActivation()
    {
        DisableMoreToolsObjects();
        shortCutsPc.SetActive(false);
        shortCutsMobile.SetActive(false);
        _moreInfoIsSet = !_moreInfoIsSet;
        moreInfoObject.SetActive(_moreInfoIsSet);
    }

    public void OpenSettingsPanel()
    {
        DisableMoreToolsObjects();
        settingsObject.SetActive(true);
    }

    /// <summary>
    /// Hides every entry of moreToolsObjects, so opening one tool view closes the others.
    /// </summary>
    private void DisableMoreToolsObjects()
    {
        for (int i = 0; i < moreToolsObjects.Count; i++)
        {
            moreToolsObjects[i].SetActive(false);
        }
    }

    #endregion

    #region other_toolbox_functions

    /// <summary>
    /// function to focus on object 
    /// </summary>
    public void Focus()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;

        // sounds[1] is the focus sound; the focus itself is done by the selection component.
        GetComponent<AudioSource>().PlayOneShot(sounds[1]);
        rTObjectSelection.DoFocus();
    }


    /// <summary>
    /// function to Activate rotate snap
    /// </summary>
    /// <param name="set"></param>
    public void SetSnapRotation(bool set)
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;

        // The Set methods take the new state and the Toggle methods below flip it; all of them
        // keep the button sprite matching the flag.
        rotateSnaping = set;
        rotateSnapingImage.sprite = set ? rotateSnapingOnSpritePress : rotateSnapingOffSpriteDefault;
    }

    public void SetBoxScaleRotation(bool set)
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        
        boxScaling = set;
        boxScalingImage.sprite = set ? boxScalingOnSpritePress : boxScalingOffSpriteDefault;
    }

    public void SetExtrudeDuplicateMode(bool set)
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        extrudeDuplicate = set;
        extrudeDuplicateImage.sprite = set ? extrudeDuplicateOnSpritePress : extrudeDuplicateOffSpriteDefault;
    }

    public void ToggleSnapActivation()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        snapActive = !snapActive;
        snapActiveImage.sprite = snapActive ? snapActiveOnSpritePress : snapActiveOffSpriteDefault;
    }

    /// <summary>
    /// function to Activate multiselect
    /// </summary>
    public void ToggleMultiSelectingActivation()
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        multiSelecting = !multiSelecting;
        multiSelectImage.sprite = multiSelecting ? multiSelectOnSpritePress : multiSelectOffSpriteDefault;
    }

    /// <summary>
    /// Called from the selection Changed handler; receives null when nothing is selected.
    /// </summary>
    public void UpdateCurrentSelectingObject(GameObject selectedObj)
    {
        currentEditingObject = selectedObj;
    }

    /// <summary>
    /// Menu 0 opens the material tab and menu 1 the components tab. Both content panels are hidden
    /// first, and then only the chosen one may be shown.
    /// </summary>
    public void ShowPropertiesPanel(int openMenuNumber)
    {
        if (focusedInputField != null) return;
        if (HomeBuilder.Instance.editingGraph) return;
        DisableAllPropertiesPanels();
        propertiesCode.gameObject.SetActive(true);

        if (openMenuNumber == 0)
        {
            propertiesCode.mainNamingObject.SetActive(false);
            NpcMeshComponentCode npcMeshComponentCode = currentEditingObject != null
                ? currentEditingObject.GetComponent<NpcMeshComponentCode>()
                : null;
            // For an NPC whose avatar has loaded, the material tab stops here: the material panel
            // stays hidden and the tab highlights are not changed.
            if (npcMeshComponentCode != null && npcMeshComponentCode.avatarLoaded)
            {
                return;
            }

            // The material panel is shown only when CreateMaterialPanelData built at least one
            // slot button; it returns false when no object is selected.
            materialPanel.SetActive(CreateMaterialPanelData());
        }
        else if (openMenuNumber == 1)
        {
            propertiesCode.mainNamingObject.SetActive(true);
            if (currentEditingObject != null)
            {
                propertiesCode.OnActive();
            }
            // The components panel appears only with an object selected; focusedInputField is
            // cleared so the toolbox shortcuts work again.
            componentsPanel.SetActive(currentEditingObject != null);
            focusedInputField = null;
        }

        // Activates the outline whose index matches the menu number; a number outside the list
        // hides all of them.
        for (int i = 0; i < outlineOptionesProperties.Count; i++)
        {
            outlineOptionesProperties[i].gameObject.SetActive(openMenuNumber == i);
        }

        // Material tab only: notifies the edited object's DefaultComponentCode, when it has one,
        // that the object was selected.
        if (openMenuNumber == 0)
        {
            if (currentEditingObject == null) return;

            DefaultComponentCode defaultComponentCode = currentEditingObject.GetComponent<DefaultComponentCode>();
            if (defaultComponentCode != null)
            {
                defaultComponentCode.OnSelectedInHomeBuilder();
            }
        }
    }

    /// <summary>
    /// After a gizmo drag, updates the transform display of the edited object: the input fields
    /// plus the gizmo UI when the components panel is visible, the gizmo UI alone otherwise.
    /// Nothing happens without an edited object or a propertiesCode.
    /// </summary>
    public void OnObjectDragEndedWithGizmoes()
    {
        if (currentEditingObject == null) return;
        if (propertiesCode != null)
        {
            if (componentsPanel.gameObject.activeInHierarchy)
            {
                HandleComponentsWhilePropertiesUiIsOpen();
            }

            else
            {
                HandleComponentsWhilePropertiesUiIsClosed();
            }
        }
    }

    private void HandleComponentsWhilePropertiesUiIsOpen()
    {
        for (int i = 0; i < propertiesCode.createdComponentUiObjects.Count; i++)
        {
            IComponentCodeUI newComp = propertiesCode.createdComponentUiObjects[i].GetComponent<IComponentCodeUI>();
            if (newComp is DefaultComponentUI)
            {
                var defaultComponentUI = newComp as DefaultComponentUI;
                // Only the active UI bound to the object's IComponentCode is refreshed;
                // GetComponent returns the first such component, and the cast below assumes it is
                // a DefaultComponentCode.
                if (defaultComponentUI.gameObject.activeInHierarchy &&
                    defaultComponentUI.relatedCodeComponent == currentEditingObject.GetComponent<IComponentCode>())
                {
                    defaultComponentUI.ShowObjectTransformDetailsOnInputFiled();
                    (defaultComponentUI.relatedCodeComponent as DefaultComponentCode)
                        .UpdateGizmoUiOnUsingCustomWorldPoint();
                }
            }
        }
    }

    private void HandleComponentsWhilePropertiesUiIsClosed()
    {
        if (currentEditingObject == null) return;
        DefaultComponentCode defaultComponentCode = currentEditingObject.GetComponent<DefaultComponentCode>();
        if (defaultComponentCode != null)
        {
            defaultComponentCode.UpdateGizmoUiOnUsingCustomWorldPoint();
        }
    }

    public void ClosePropertiesPanel()
    {
        propertiesPanel.SetActive(false);
    }

    private void DisableAllPropertiesPanels()
    {
        materialPanel.SetActive(false);
        componentsPanel.SetActive(false);
    }

    
    public void SetModelPackObjectActivation(bool _set)
    {
        if (_set)
        {
            modelPackPanel.SetActive(true);
        }
        else
        {
            modelPackPanel.SetActive(false);
        }
    }

    #endregion

    #region material_selection_functions

    /// <summary>
    /// function to create needed data of current model used material
    /// </summary>
    private bool CreateMaterialPanelData()
    {
        // Opens the slot view and rebuilds one button per used slot, skipping slots whose pack
        // number is -1. Index i is kept as the slot number, so it still lines up with the
        // renderer's material array. Returns whether any button was made.
        if (currentEditingObject == null) return false;

        materialPlaceSelectPanel.SetActive(true);
        materialCategoryPanel.SetActive(false);
        materialSelectionPanel.SetActive(false);

        for (int i = 0; i < matPlaceSelectionCreatedUis.Count; i++)
        {
            Destroy(matPlaceSelectionCreatedUis[i].gameObject);
        }

        matPlaceSelectionCreatedUis.Clear();
        BuilderCreatedModel currentModel = currentEditingObject.GetComponent<BuilderCreatedModel>();

        bool atLeastOneMatCreated = false;
        
        for (int i = 0; i < currentModel.materialPackNumbers.Count; i++)
        {

            if (currentModel.materialPackNumbers[i] != -1)
            {
                GameObject matView =
                    Instantiate(matPlaceSelectionSampleUI.gameObject, matPlaceSelectionSampleUI.transform.parent);
                MatSelectionSampleUI matViewCreationObjectCode = matView.GetComponent<MatSelectionSampleUI>();

                matPlaceSelectionCreatedUis.Add(matViewCreationObjectCode);

                matView.SetActive(true);
                int matPackNum = currentModel.materialPackNumbers[i];
                int matCategoryNum = currentModel.materialCategoryNumbers[i];
                int matNum = currentModel.materialNumbers[i];
                // The icon path follows <packName> Pack/Materials/<materialTypeName>/Icons/<prefab
                // name>; when no icon is found, the material's main texture is used if it is a
                // Texture2D.
                string matImagePath = builderData.packsConfig[matPackNum].packName + " Pack/Materials/" +
                                      builderData.packsConfig[matPackNum].materialTypeConfigs[matCategoryNum]
                                          .materialTypeName + "/Icons/" +
                                      builderData.packsConfig[matPackNum].materialTypeConfigs[matCategoryNum]
                                          .materialTypePrefabs[matNum];


                Material currApperianceMaterial =
                    HomeBuilder.Instance.ReturnMaterialForHomeBuilder(matPackNum, matCategoryNum, matNum);

                Texture2D matPic = Resources.Load<Texture2D>(matImagePath);
                
                if (matPic == null)
                {
                    matPic = currApperianceMaterial.mainTexture as Texture2D;
                }

                // The tint defaults to white and takes the material's colour except for two named
                // shaders; any exception in that check, such as one from a null material, keeps
                // white.
                Color tintColor = Color.white;
                try
                {
                    if (currApperianceMaterial.shader.name != "Unlit/Texture" &&
                        currApperianceMaterial.shader.name != "LitAnimatedSpriteShader")
                    {
                        tintColor = currApperianceMaterial.color;
                    }
                }
                catch (Exception)
                {
                }

                // With a picture, the button shows it untinted; without one, it shows a plain
                // block in the tint colour, so untextured materials still show their colour.
                if (matPic != null)
                {
                    matViewCreationObjectCode.matPic.sprite =
                        Sprite.Create(matPic, new Rect(0, 0, matPic.width, matPic.height),
                            Vector2.one * 0.5f);
                    matViewCreationObjectCode.matPic.color = Color.white;
                }
                else
                {
                    matViewCreationObjectCode.matPic.color = tintColor;
                    matViewCreationObjectCode.matPic.sprite = null;
                }
                

                int matSlotNumber = i;

                // Clicking a slot opens the material browser on that slot's current pack and
                // category.
                matViewCreationObjectCode.selectBtn.onClick.AddListener(() =>
                {
                    AssignMaterialToModelSlot(matSlotNumber, matPackNum, matCategoryNum, matNum);
                });

                atLeastOneMatCreated = true;
            }
        }

        return atLeastOneMatCreated;
    }

    /// <summary>
    /// function to open list of mats for the current model slot number and current mat
    /// </summary>
    /// <param name="slotNumber"></param>
    /// <param name="matPackNum"></param>
    /// <param name="matCatNum"></param>
    /// <param name="matNum"></param>
    public void AssignMaterialToModelSlot(int slotNumber, int matPackNum, int matCatNum, int matNum)
    {
        // Remembers the slot, switches to the category and material views, rebuilds the category
        // tabs of the slot's current pack only and opens its current category, so a slot's
        // material can only be replaced from within the same pack.
        currentAssigningMatSlot = slotNumber;
        materialPlaceSelectPanel.SetActive(false);
        materialCategoryPanel.SetActive(true);
        materialSelectionPanel.SetActive(true);

        for (int i = 0; i < matCategoryCreatedUis.Count; i++)
        {
            Destroy(matCategoryCreatedUis[i].gameObject);
        }

        matCategoryCreatedUis.Clear();

        for (int i = 0; i < matSelectionCreatedUis.Count; i++)
        {
            Destroy(matSelectionCreatedUis[i].gameObject);
        }

        matSelectionCreatedUis.Clear();


        for (int i = 0; i < builderData.packsConfig[matPackNum].materialTypeConfigs.Count; i++)
        {
            GameObject newMatCategory =
                Instantiate(matCategorySampleUi.gameObject, matCategorySampleUi.transform.parent);
            MatCategorySampleUi newMatCategoryCode = newMatCategory.GetComponent<MatCategorySampleUi>();

            newMatCategory.SetActive(true);

            newMatCategoryCode._text.text = builderData.packsConfig[matPackNum].materialTypeConfigs[i]
                .materialTypeName.Substring(
                    builderData.packsConfig[matPackNum].materialTypeConfigs[i].materialTypeName.IndexOf('-') + 1);
            matCategoryCreatedUis.Add(newMatCategoryCode);

            int matCategoryNum = i;

            newMatCategoryCode.selectBtn.onClick.AddListener(() =>
            {
                Select_A_MaterialCategory(matPackNum, matCategoryNum);
            });

            // An empty category gets a hidden tab rather than none, so tab index still equals
            // category index when Select_A_MaterialCategory highlights tabs by number.
            if (builderData.packsConfig[matPackNum].materialTypeConfigs[i].materialTypePrefabs.Count == 0)
            {
                newMatCategory.SetActive(false);
            }
        }

        Select_A_MaterialCategory(matPackNum, matCatNum);
    }

    /// <summary>
    /// open mat list for that category
    /// </summary>
    /// <param name="categoryNumber"></param>
    public void Select_A_MaterialCategory(int matPackNum, int categoryNumber)
    {
        // Rebuilds the material grid for one category and highlights its tab; the icon fallback
        // and tint rules run for every material in the category.
        for (int i = 0; i < matSelectionCreatedUis.Count; i++)
        {
            Destroy(matSelectionCreatedUis[i].gameObject);
        }

        matSelectionCreatedUis.Clear();

        for (int i = 0; i < matCategoryCreatedUis.Count; i++)
        {
            if (i == categoryNumber)
            {
                matCategoryCreatedUis[i].TurnImageOn();
            }
            else
            {
                matCategoryCreatedUis[i].TurnImageOff();
            }
        }

        for (int i = 0; i < builderData.packsConfig[matPackNum].materialTypeConfigs[categoryNumber]
                .materialTypePrefabs.Count;
            i++)
        {
            GameObject matView =
                Instantiate(matSelectionSampleUI.gameObject, matSelectionSampleUI.transform.parent);
            MatSelectionSampleUI matViewCreationObjectCode = matView.GetComponent<MatSelectionSampleUI>();
            matView.SetActive(true);
            matSelectionCreatedUis.Add(matViewCreationObjectCode);

            int matSelectionNum = i;
            string matImagePath = builderData.packsConfig[matPackNum].packName + " Pack/Materials/" +
                                  builderData.packsConfig[matPackNum].materialTypeConfigs[categoryNumber]
                                      .materialTypeName + "/Icons/" +
                                  builderData.packsConfig[matPackNum].materialTypeConfigs[categoryNumber]
                                      .materialTypePrefabs[matSelectionNum];

            Material currApperianceMaterial = HomeBuilder.Instance.ReturnMaterialForHomeBuilder(matPackNum,
                categoryNumber, matSelectionNum);
            Texture2D matPic =
                Resources.Load<Texture2D>(matImagePath);

            Color tintColor = Color.white;
            try
            {
                if (currApperianceMaterial.shader.name != "Unlit/Texture" &&
                    currApperianceMaterial.shader.name != "LitAnimatedSpriteShader")
                {
                    tintColor = currApperianceMaterial.color;
                }
            }
            catch (Exception)
            {
                
            }
            
            if (matPic == null)
            {
                matPic = currApperianceMaterial.mainTexture as Texture2D;
            }

            if (matPic != null)
            {
                matViewCreationObjectCode.matPic.sprite =
                    Sprite.Create(matPic, new Rect(0, 0, matPic.width, matPic.height),
                        Vector2.one * 0.5f);
                matViewCreationObjectCode.matPic.color = Color.white;
            }
            else
            {
                matViewCreationObjectCode.matPic.color = tintColor;
                matViewCreationObjectCode.matPic.sprite = null;
            }
            

            // Despite its name, this holds the material index i; each button passes the pack, the
            // category and this index to Select_A_Mat_ForSlotAndModel.
            int matCategoryNum = matSelectionNum;
            matViewCreationObjectCode.selectBtn.onClick.AddListener(() =>
            {
                Select_A_Mat_ForSlotAndModel(matPackNum, categoryNumber, matCategoryNum);
            });
        }
    }

    /// <summary>
    /// Applies a chosen material to currentAssigningMatSlot of the edited model, switches back to
    /// the slot view and redraws the slot buttons.
    /// </summary>
    public void Select_A_Mat_ForSlotAndModel(int matPackNum, int matCategoryNum, int matNum)
    {
        for (int i = 0; i < matPlaceSelectionCreatedUis.Count; i++)
        {
            Destroy(matPlaceSelectionCreatedUis[i].gameObject);
        }

        matPlaceSelectionCreatedUis.Clear();

        materialPlaceSelectPanel.SetActive(true);
        materialCategoryPanel.SetActive(false);
        materialSelectionPanel.SetActive(false);

        bool currOnUseChangingMat = MatExistsInUsedMaterials(matPackNum, matCategoryNum, matNum);

        // The limit blocks only a material not yet in use. Example: at 16 of 16, picking one
        // already used elsewhere goes through, while a new one opens matExceedPupUp and leaves the
        // model unchanged. The count comes from the last recalculation, so it still includes the
        // material being replaced.
        if (IsMatOverMax() == true && currOnUseChangingMat == false)
        {
            matExceedPupUp.SetActive(true);
            return;
        }


        BuilderCreatedModel currentModel = currentEditingObject.GetComponent<BuilderCreatedModel>();
        for (int k = 0; k < currentModel.materialPackNumbers.Count; k++)
        {
            if (currentModel.materialPackNumbers[k] != -1)
            {
                GameObject matView = Instantiate(matPlaceSelectionSampleUI.gameObject,
                    matPlaceSelectionSampleUI.transform.parent);
                MatSelectionSampleUI matViewCreationObjectCode = matView.GetComponent<MatSelectionSampleUI>();
                matPlaceSelectionCreatedUis.Add(matViewCreationObjectCode);

                matView.SetActive(true);

                // Other slots are redrawn from their stored indices, using the same icon and tint
                // rules as CreateMaterialPanelData.
                if (k != currentAssigningMatSlot)
                {
                    int matPackNum1 = currentModel.materialPackNumbers[k];

                    int matCategoryNum1 = currentModel.materialCategoryNumbers[k];
                    int matNum1 = currentModel.materialNumbers[k];
                    string matImagePath = builderData.packsConfig[matPackNum1].packName + " Pack/Materials/" +
                                          builderData.packsConfig[matPackNum1].materialTypeConfigs[matCategoryNum1]
                                              .materialTypeName + "/Icons/" +
                                          builderData.packsConfig[matPackNum1].materialTypeConfigs[matCategoryNum1]
                                              .materialTypePrefabs[matNum1];


                    Material currApperianceMaterial = HomeBuilder.Instance.ReturnMaterialForHomeBuilder(matPackNum1,
                        matCategoryNum1, matNum1);

                    Color tintColor = Color.white;
                    try
                    {
                        if (currApperianceMaterial.shader.name != "Unlit/Texture" &&
                            currApperianceMaterial.shader.name != "LitAnimatedSpriteShader")
                        {
                            tintColor = currApperianceMaterial.color;
                        }
                    }
                    catch (Exception)
                    {
                    }


                    Texture2D matPic = Resources.Load<Texture2D>(matImagePath);
                    
                    if (matPic == null)
                    {
                        matPic = currApperianceMaterial.mainTexture as Texture2D;
                    }
                    if (matPic != null)
                    {
                        matViewCreationObjectCode.matPic.sprite =
                            Sprite.Create(matPic, new Rect(0, 0, matPic.width, matPic.height),
                                Vector2.one * 0.5f);
                        matViewCreationObjectCode.matPic.color = Color.white;
                    }
                    else
                    {
                        matViewCreationObjectCode.matPic.color = tintColor;
                        matViewCreationObjectCode.matPic.sprite = null;
                    }
                }

                else
                {
                    // The chosen slot stores the new indices in the model's three lists, which the
                    // budget recalculation and later redraws read.
                    currentModel.materialPackNumbers[k] = matPackNum;
                    currentModel.materialCategoryNumbers[k] = matCategoryNum;
                    currentModel.materialNumbers[k] = matNum;
                    string matImagePath = builderData.packsConfig[matPackNum].packName + " Pack/Materials/" +
                                          builderData.packsConfig[matPackNum].materialTypeConfigs[matCategoryNum]
                                              .materialTypeName + "/Icons/" +
                                          builderData.packsConfig[matPackNum].materialTypeConfigs[matCategoryNum]
                                              .materialTypePrefabs[matNum];

                    Material newMatToAssign = HomeBuilder.Instance.ReturnMaterialForHomeBuilder(matPackNum,
                        matCategoryNum, matNum);
                    // The array read from sharedMaterials has to be assigned back for the renderer
                    // to use the change. The slot number indexes it directly, so the model's slot
                    // order must match the renderer's material order.
                    Material[] newMaterials =
                        currentModel.GetComponent<MeshRenderer>().sharedMaterials;
                    newMaterials[currentAssigningMatSlot] = newMatToAssign;
                    currentModel.GetComponent<MeshRenderer>().sharedMaterials = newMaterials;

                    Color tintColor = Color.white;
                    try
                    {
                        if (newMatToAssign.shader.name != "Unlit/Texture" &&
                            newMatToAssign.shader.name != "LitAnimatedSpriteShader")
                        {
                            tintColor = newMatToAssign.color;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    Texture2D matPic = Resources.Load<Texture2D>(matImagePath);
                    

                    if (matPic == null)
                    {
                        matPic = newMatToAssign.mainTexture as Texture2D;
                    }

                    if (matPic != null)
                    {
                        matViewCreationObjectCode.matPic.sprite =
                            Sprite.Create(matPic, new Rect(0, 0, matPic.width, matPic.height),
                                Vector2.one * 0.5f);
                        matViewCreationObjectCode.matPic.color = Color.white;
                    }
                    else
                    {
                        matViewCreationObjectCode.matPic.color = tintColor;
                        matViewCreationObjectCode.matPic.sprite = null;
                    }
                }

                int matSlotNumber = k;

                matViewCreationObjectCode.selectBtn.onClick.AddListener(() =>
                {
                    AssignMaterialToModelSlot(matSlotNumber, matPackNum, matCategoryNum, matNum);
                });
            }
        }

        // Recalculates the budget from the updated lists, then reopens the material tab, which
        // rebuilds the slot list once more through CreateMaterialPanelData.
        CalculateMaterialAndVerticesUsed();
        ShowPropertiesPanel(0);
    }

    #endregion

    #region Model_Purchase_Functions

    public void UnlockModelPackByPurchase(int packNum)
    {
    }

    public void UnlockVertexLimitByPurchase(int packNum)
    {
    }
#endregion
}
