/*
 * Tracks a placed builder model's catalogue indices, the material indices for each renderer slot,
 * its starting local transform and the component scripts attached to it. Material indices are
 * either matched by name against the pack configuration in HomeBuilder's builder data or taken
 * from supplied lists. The renderer's shared materials are then replaced through HomeBuilder, and
 * a Default component is ensured. Components are added through AttachNewComponentToThisObject,
 * which records each one in attachedComponents, and the existence, limit and removal methods work
 * from that list rather than from GetComponents. Server data arrives as a '%'-separated string
 * that is turned into components, each filled by its own LoadValuesFromStringData.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuilderCreatedModel : MonoBehaviour
{
    /// <summary>
    /// Left null until SetInitialVectorValues finds the nearest ancestor carrying a LandCode.
    /// </summary>
    public LandCode landCode;
    public string modelId = "";

    //Model Place Data
    public int modelPackNumber;
    public int modelCategoryNumber;
    public int modelTypeNumber;
    public int modelNumber;
    public string modelName;

    public ModelBuilderDetails modelBuilderDetails;


    /// <summary>
    /// Three parallel lists where index i describes renderer material slot i; a -1 in all three
    /// marks a slot whose material was not found in the pack config and is left untouched when
    /// materials are reloaded.
    /// </summary>
    public List<int> materialPackNumbers = new List<int>();
    public List<int> materialCategoryNumbers = new List<int>();
    public List<int> materialNumbers = new List<int>();


    /// <summary>
    /// Holds only components added or rebuilt through this class, so scripts added to the
    /// GameObject by other means are not seen by ComponentExist or the limit check.
    /// </summary>
    public List<IComponentCode> attachedComponents = new List<IComponentCode>();

    /// <summary>
    /// Captured as local values, with rotation stored as Euler angles, by SetInitialVectorValues.
    /// </summary>
    public Vector3 initialPosition;
    public Vector3 initialRotation;
    public Vector3 initialScale;

    /// <summary>
    /// If any of the three lists is null, all three are rebuilt from the renderer's current
    /// materials; otherwise the given lists are used as they are, by reference. Both paths then
    /// reload the materials and make sure a Default component exists.
    /// </summary>
    public void AssignInitialMaterialNumbers(List<int> matPackNum, List<int> matTypeNum, List<int> matNum)
    {
        if (matPackNum == null || matTypeNum == null || matNum == null)
        {
            materialPackNumbers = new List<int>();
            materialCategoryNumbers = new List<int>();
            materialNumbers = new List<int>();
            Material[] allMaterials = GetComponent<MeshRenderer>().sharedMaterials;
            for (int i = 0; i < allMaterials.Length; i++)
            {
                // Strips the suffixes Unity adds to instantiated or cloned materials so the name
                // can be compared with prefab names in the config, e.g. "Brick (Instance)" becomes
                // "Brick".
                string actualName = allMaterials[i].name.Replace(" (Instance)", "").Replace("(Clone)", "");
                BuilderData builderData = HomeBuilder.Instance.builderData;
                // The flag makes the first match win in pack, material type, prefab order; the
                // break only leaves the innermost loop, so the !cc checks in the outer loop
                // conditions stop the other levels.
                bool cc=false;
                for (int j = 0; j < builderData.packsConfig.Count && !cc; j++)
                {
                    for (int k = 0; k < builderData.packsConfig[j].materialTypeConfigs.Count && !cc; k++)
                    {
                        for (int l = 0; l < builderData.packsConfig[j].materialTypeConfigs[k].materialTypePrefabs.Count && !cc; l++)
                        {
                            if (builderData.packsConfig[j].materialTypeConfigs[k].materialTypePrefabs[l] == actualName)
                            {
                                // Assigning values
                                materialPackNumbers.Add(j); // Add pack number
                                materialCategoryNumbers.Add(k); // Add category number
                                materialNumbers.Add(l); // Add material number
                                cc = true; // Set flag to true to exit loop
                                break; // Exit loop since mat found
                            }
                        }
                    }
                }
                // Writing -1 to all three lists for an unmatched slot keeps them aligned with the
                // renderer's slots.
                if (!cc)
                {
                    // Assigning -1 for pack number, category number, and material number
                    materialPackNumbers.Add(-1);
                    materialCategoryNumbers.Add(-1);
                    materialNumbers.Add(-1);
                }
            }

            LoadAllMaterialsFromHomeBuilder();
        }
        else
        {
            materialPackNumbers = matPackNum;
            materialCategoryNumbers = matTypeNum;
            materialNumbers = matNum;

            LoadAllMaterialsFromHomeBuilder();
        }

        CheckToAttachDefaultComponent();
    }

    /// <summary>
    /// Works on the array returned by sharedMaterials and writes the whole array back, since
    /// changing the returned array alone does not update the renderer. All three lists must be no
    /// longer than the slot count, or the index into mats fails.
    /// </summary>
    public void LoadAllMaterialsFromHomeBuilder()
    {
        Material[] mats = GetComponent<MeshRenderer>().sharedMaterials;
        for (int i = 0; i < materialNumbers.Count; i++)
        {
            if (materialNumbers[i] != -1)
            {
                mats[i] = HomeBuilder.Instance.ReturnMaterialForHomeBuilder(materialPackNumbers[i],
                    materialCategoryNumbers[i],
                    materialNumbers[i]);
            }
        }

        GetComponent<MeshRenderer>().sharedMaterials = mats;
    }

    /// <summary>
    /// Skips while a TransformComponentCode is animating, so a pose reached during an animation is
    /// not stored as the starting state.
    /// </summary>
    public void SetInitialVectorValues()
    {
        TransformComponentCode trc = GetComponent<TransformComponentCode>();
        if (trc != null && trc.animating)
        {
            return;
        }

        initialPosition = transform.localPosition;
        initialRotation = transform.localEulerAngles;
        initialScale = transform.localScale;

        // Starts at the parent, not this object, and stops at the first ancestor with a LandCode;
        // a landCode that is already set is kept.
        for (Transform t = transform.parent; t != null && landCode == null; t = t.parent)
        {
            landCode = t.GetComponent<LandCode>();
        }
    }

    #region Handling Components

    /// <summary>
    /// Returns the first listed Default-type component, otherwise adds a new DefaultComponentCode
    /// and records it, so repeated calls yield one shared default. The as cast gives null if the
    /// Default-type entry is a different class.
    /// </summary>
    private DefaultComponentCode CheckToAttachDefaultComponent()
    {
        for (int i = 0; i < attachedComponents.Count; i++)
        {
            if (attachedComponents[i].ComponentType == ComponentType.Default)
            {
                return attachedComponents[i] as DefaultComponentCode;
            }
        }

        DefaultComponentCode dcm = gameObject.AddComponent<DefaultComponentCode>();
        dcm.ComponentType = ComponentType.Default;
        attachedComponents.Add(dcm);

        return dcm;
    }

    /// <summary>
    /// Default requests go to CheckToAttachDefaultComponent, so only one default exists. Any other
    /// type is looked up in a map rebuilt on every call, and a type missing from the map adds
    /// nothing and returns null.
    /// </summary>
    public IComponentCode AttachNewComponentToThisObject(ComponentType componentType)
    {
        // Handle the default component specifically
        if (componentType == ComponentType.Default)
        {
            return CheckToAttachDefaultComponent();
        }

        // Define a dictionary that maps component types to their corresponding component classes
        Dictionary<ComponentType, System.Type> componentCodeTypes = new Dictionary<ComponentType, System.Type>
        {
            { ComponentType.Default, typeof(DefaultComponentCode) },
            { ComponentType.Activation, typeof(ActivisionComponentCode) },
            { ComponentType.Transform, typeof(TransformComponentCode) },
            { ComponentType.Collision, typeof(CollisionComponentCode) },
            { ComponentType.Visibility, typeof(VisibilityComponentCode) },
            { ComponentType.Prize, typeof(PrizeComponentCode) },
            { ComponentType.Sound, typeof(SoundComponentCode) },
            { ComponentType.Trigger, typeof(TriggerComponentCode) },
            { ComponentType.ValueCounter, typeof(ValueCounterComponentCode) },
            { ComponentType.Npc_Mesh, typeof(NpcMeshComponentCode) },
            { ComponentType.DisplayText, typeof(DisplayTextComponentCode) },
            { ComponentType.Npc_DialogueSystem, typeof(NpcDialogueSystemComponentCode) },
            { ComponentType.Npc_RigAnimation, typeof(NpcRigAnimationComponentCode) },
            { ComponentType.VFX, typeof(VfxComponentCode) },
            { ComponentType.ClickInput, typeof(ClickInputComponentCode) },
            { ComponentType.LetterInput, typeof(LetterInputComponentCode) },
            { ComponentType.LookAt, typeof(LookAtComponentCode) },
            { ComponentType.Follow, typeof(FollowComponentCode) },
            { ComponentType.Music, typeof(MusicComponentCode) },
            { ComponentType.Templates, typeof(TemplateTextComponentCode) },
            { ComponentType.Timer, typeof(TimerComponentCode) },
            { ComponentType.Reset, typeof(ResetComponentCode) },
            { ComponentType.GameStarter, typeof(GameStartComponentCode) },
            { ComponentType.EventSplitter, typeof(EventSplitterComponentCode) },
            { ComponentType.EventMerger, typeof(EventMergerComponentCode) },
            { ComponentType.EventRandomizer, typeof(EventRandomizerComponentCode) },
            { ComponentType.NftLimiter, typeof(NftLimiterComponentCode) },
            { ComponentType.AbilityLimiter, typeof(AbilityLimiterComponentCode) },
            { ComponentType.NftRequirement, typeof(NftRequirementComponentCode) },
            { ComponentType.Teleport, typeof(TeleportComponentCode) },
            { ComponentType.CameraShot, typeof(CameraShotComponentCode) },
            { ComponentType.CameraEffect, typeof(CameraEffectComponentCode) },
            { ComponentType.Grab, typeof(GrabComponentCode) },
            { ComponentType.ChainEvent, typeof(ChainEventComponentCode) },
            { ComponentType.BubbleDialogue, typeof(BubbleDialougeComponentCode) },
            { ComponentType.PlayerAnimation, typeof(PlayerAnimationComponentCode) },
            { ComponentType.RigidBody, typeof(RigidbodyComponentCode) },
            { ComponentType.TimeOfDay, typeof(TimeOfDayComponentCode) },
            { ComponentType.Force, typeof(ForceonComponentCode) },
            { ComponentType.InputButton, typeof(InputButtonComponentCode) },
            { ComponentType.Text3D, typeof(Text3DComponentCode) },
            { ComponentType.TextPlanar, typeof(PlanarTextComponentCode) },
            { ComponentType.Light, typeof(LightComponentCode) },
            { ComponentType.BeamLight, typeof(BeamLightComponentCode) },
            { ComponentType.GlbImporter, typeof(GlbImporterComponentCode) },
            { ComponentType.ConditionalEvent, typeof(ConditionalEventComponentCode) },
            { ComponentType.Destroy, typeof(DestroyComponentCode) },
            { ComponentType.Spawner, typeof(SpawnerComponentCode) },
            { ComponentType.TagChanger, typeof(TagChangerComponentCode) },
            { ComponentType.Parent, typeof(ParentComponentCode) },

            { ComponentType.HUDController, typeof(HudControllerComponentCode) },

            { ComponentType.PlayerSettings, typeof(PlayerSettingsComponentCode) },
            { ComponentType.RotateAround, typeof(RotateAroundComponentCode) },
            { ComponentType.SetPosition, typeof(SetPositionComponentCode) },
            
        };

        // Check if the component type is defined in our dictionary
        if (componentCodeTypes.TryGetValue(componentType, out System.Type selectedComponentType))
        {
            // Add the component and set its type
            IComponentCode newComponent = gameObject.AddComponent(selectedComponentType) as IComponentCode;
            // The requested type is stamped on the new component and it is recorded, which is what
            // later lookups by type rely on.
            newComponent.ComponentType = componentType;
            attachedComponents.Add(newComponent);

            return newComponent;
        }

        // If the component type is not found, return null
        return null;
    }


    /// <summary>
    /// Matches by reference and removes only the first match; DestroyImmediate removes the script
    /// at once rather than at the end of the frame. A component not in the list is neither removed
    /// nor destroyed.
    /// </summary>
    public void RemoveComponent(IComponentCode componentCode)
    {
        for (int i = 0; i < attachedComponents.Count; i++)
        {
            if (attachedComponents[i] == componentCode)
            {
                DestroyImmediate(attachedComponents[i] as MonoBehaviour);
                attachedComponents.RemoveAt(i);
                break;
            }
        }
    }

    public bool ComponentExist(ComponentType componentType)
    {
        for (int i = 0; i < attachedComponents.Count; i++)
        {
            if (attachedComponents[i].ComponentType == componentType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts listed components of the type, e.g. two Timer entries with a limit of 2 returns true.
    /// A limitCount of 0 or below always returns true.
    /// </summary>
    public bool HasReachedLimitOnComponentsAttached(ComponentType componentType, int limitCount)
    {
        int currentCount = 0;
        for (int i = 0; i < attachedComponents.Count; i++)
        {
            if (attachedComponents[i].ComponentType == componentType)
            {
                currentCount++;
            }
        }

        return currentCount >= limitCount;
    }

    /// <summary>
    /// Each '%'-separated entry is split on '{'. The first piece is either a bare type name or
    /// "Type[customName[id[orderName", and the full piece array goes to the component. Empty input
    /// or "-1" means no components.
    /// </summary>
    public void HandleComponentDataFromServer(string _componentsData, string extraData = "")
    {
        if (string.IsNullOrEmpty(_componentsData) || _componentsData == "-1")
        {
            return;
        }


        string[] allComponents = _componentsData.Split('%');

        for (int i = 0; i < allComponents.Length; i++)
        {
            // Skips empty or single-space entries, such as the one left after a trailing '%'.
            if (allComponents[i] == "" || allComponents[i] == " ")
            {
                continue;
            }

            string[] allComponentData = allComponents[i].Split('{');
            ComponentType cType = ComponentType.Default;
            bool isPrespawnedAndSceneComponnet = false;
            IComponentCode cc;

            // A header without '[' has no name, id or order data and is treated as a prespawned
            // scene component.
            if (!allComponentData[0].Contains('['))
            {
                // Enum.Parse throws on a name that is not a ComponentType member, which ends the
                // whole load.
                cType = (ComponentType)System.Enum.Parse(typeof(ComponentType), allComponentData[0]);
                isPrespawnedAndSceneComponnet = true;
            }
            else
            {
                string[] nameData = allComponentData[0].Split('[');
                cType = (ComponentType)System.Enum.Parse(typeof(ComponentType), nameData[0]);
            }

            // Every entry of a non-Default type adds a new component, while a Default entry reuses
            // the existing one.
            cc = AttachNewComponentToThisObject(cType);
            if (!isPrespawnedAndSceneComponnet)
            {
                // For example, the header "Timer[Door Timer[t1[2" gives the custom name "Door
                // Timer", id "t1" and order name "2".
                string[] nameData = allComponentData[0].Split('[');
                cc.customName = nameData[1];
                cc.id = nameData[2];
                cc.orderName = nameData[3];
            }

            // Basic information is set before the component reads its values from the split data.
            HomeBuilder.CheckAndSetComponentBasicInformation(cc, gameObject);


            cc.LoadValuesFromStringData(allComponentData);
        }
    }

    /// <summary>
    /// Rebuilds the list from the scripts actually present and copies each ComponentType from the
    /// source at the same index, so both arrays must list components in the same order and the
    /// source must be at least as long.
    /// </summary>
    public void OnDuplicateForceGetAttachedComponents(IComponentCode[] iComponentCodesSource)
    {
        attachedComponents.Clear();

        IComponentCode[] iComponentCodes = GetComponents<IComponentCode>();
        for (int i = 0; i < iComponentCodes.Length; i++)
        {
            iComponentCodes[i].ComponentType = iComponentCodesSource[i].ComponentType;
            attachedComponents.Add(iComponentCodes[i]);
        }
    }

    #endregion
}
