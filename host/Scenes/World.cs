// Scene "1-Game", the world's part: the crosshair's sprites and the popups it opens (billboard goods, NFT market, kick),
// billboards and goods boards, NFT exhibits and the NFT frames' picture popups, the menu's perk and land pages, gift pads,
// place triggers with the places Sections loads, and the lands (MeshCreator from Resources "mapdata", LandCode,
// HomeBuilder, the other lands' visibility, the mobile land buttons). Composed from the game's classes.
using System.Collections.Generic;
using System.Linq;
using Michsky.UI.MTP;
using StarterAssets;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        const int TriggerLayer = 1, DetectorLayer = 2, InteractorLayer = 7, PlayerLayer = 8, PlayersOnlyLayer = 9, EnteredLandOrbLayer = 17, LandOrbLayer = 20;

        /// <summary>The world's objects of "1-Game" (one call in BuildGame).</summary>
        static void GameWorldArea()
        {
            GameInteractionUi();
            GameBoards();
            GameNfts();
            GameGiftPads();
            GamePlaceTriggers();
            GameLands();
        }

        /// <summary>The player's world parts: the "Player" tag CallTrigger compares and a layer outside the crosshair's
        /// mask, the land detector meeting only the lands' orbs, and the item interactor (a body-sized trigger the
        /// crosshair finds other players by and the lands' orbs see entering). Both triggers carry a kinematic Rigidbody,
        /// as trigger-to-trigger contacts need one.</summary>
        static void PlayerWorldParts(GameObject player)
        {
            player.tag = "Player";
            player.layer = PlayerLayer;
            var detector = player.transform.Find("Land Detector").gameObject;
            detector.layer = DetectorLayer;
            detector.Add<Rigidbody>(("isKinematic", true));
            var interactor = Compose.Object("Item Interactor", player);
            interactor.layer = InteractorLayer;
            interactor.Add<BoxCollider>(("isTrigger", true), ("center", new Vector3(0, 1, 0)), ("size", new Vector3(0.6f, 2, 0.6f)));
            interactor.Add<Rigidbody>(("isKinematic", true));
            interactor.Add<PlayerItemInteractor>();
            interactor.transform.SetSiblingIndex(10); // where LandCode.OnStartEditThisLand finds it
        }

        static GameObject Zone(string name, Transform parent, Vector3 position, Vector3 size, int layer = TriggerLayer)
        {
            var zone = Compose.Object(name, parent);
            zone.layer = layer;
            zone.transform.localPosition = position;
            zone.Add<BoxCollider>(("isTrigger", true), ("size", size));
            return zone;
        }

        static GameObject Solid(string name, Transform parent, Vector3 position, Vector3 size)
        {
            var go = Compose.Object(name, parent);
            go.transform.localPosition = position;
            go.Add<MeshFilter>();
            go.Add<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/" + name);
            go.Add<BoxCollider>(("size", size));
            return go;
        }

        /// <summary>The crosshair's sprites, the billboard's goods popup (its sound, QR image and spinner are also what the game
        /// menu's calls read), the NFT market popup, the kick window and the message the menu's perk page shows.</summary>
        static void GameInteractionUi()
        {
            var g = GameManager;
            g.normalCursor = Resources.Load<Sprite>("UI/Crosshair Normal");
            g.pointerCursor = Resources.Load<Sprite>("UI/Crosshair Pointer");
            g.CrossHair.sprite = g.normalCursor;

            g.popupBillboard = Compose.Ui("Billboard Popup", GameHud, active: false);
            g.popupBillboard.Add<AudioSource>();
            var bill = g.popupBillboard.Add<Ricimi.Popup>();
            var p = g.popupBillboard.transform;
            g.bill_title = Compose.Text("Title", p);
            g.bill_price = Compose.Text("Price", p);
            g.bill_desc = Compose.Text("Description", p);
            g.bill_buyResultText = Compose.Text("Result", p, active: false);
            g.qrImage = Compose.Image("QR", p, active: false);
            g.spiner = Compose.Ui("Spinner", p);
            Compose.Button("Buy", p, "Buy", bill.BuyGood);
            Compose.Button("Close", p, "Close", bill.hidePopup);

            g.popupNFT = Compose.Ui("NFT Popup", GameHud, active: false);
            g.popupNFT.Add<AudioSource>();
            g.popupNFT.Add<Animator>();
            var n = g.popupNFT.transform;
            var market = g.popupNFT.Add<Ricimi.Popup>(("titleText", Compose.Text("Title", n, "Loading")), ("priceText", Compose.Text("Price", n)),
                ("remainingText", Compose.Text("Remaining", n, "0")), ("descriptionText", Compose.Text("Description", n, "Description :")),
                ("loadingObject", Compose.Ui("Loading", n)), ("nftImage", Compose.Image("Image", n, active: false)),
                ("buyingNftObject", Compose.Ui("Buying", n, active: false)));
            market.approveBtn = Compose.Button("Approve", n, "Buy", market.StartApproveFunction);
            market.approveBtn.interactable = false;
            market.musicPlayButton = Compose.Button("Play Music", n, "Play", market.PlayCurrentNftMusic);
            market.musicPlayButton.gameObject.Add<AudioSource>();
            market.approvePanel = Compose.Ui("Approve Panel", n, active: false);
            market.approveResultText = Compose.Text("Approve Result", market.approvePanel.transform);
            Compose.Button("Cancel", market.approvePanel.transform, "Cancel", market.CancelApprove);
            market.buyConfrimPanel = Compose.Ui("Buy Confirm Panel", n, active: false);
            Compose.Button("Confirm", market.buyConfrimPanel.transform, "Confirm", market.FinalBuyConfirmation);
            market.buyResultPanel = Compose.Ui("Buy Result Panel", n, active: false);
            market.buyResultText = Compose.Text("Result", market.buyResultPanel.transform);
            market.buyResultTitleText = Compose.Text("Result Link", market.buyResultPanel.transform);
            Compose.Button("Open Link", market.buyResultPanel.transform, "Open", market.FinalResultLinkClicked);
            Compose.Button("Close", n, "Close", market.ClosePupUp);

            g.UserFinalKickWindow = Compose.Ui("Kick Window", GameHud, active: false);
            g.UserFinalKickText = Compose.Text("Question", g.UserFinalKickWindow.transform);
            var kick = Compose.Button("Kick", g.UserFinalKickWindow.transform, "Kick", GameRefs.InteractionsManager.KickUserFromServer);
            UnityEventTools.AddBoolPersistentListener(kick.onClick, g.UserFinalKickWindow.SetActive, false);
            var cancel = Compose.Button("Cancel", g.UserFinalKickWindow.transform, "Cancel");
            UnityEventTools.AddBoolPersistentListener(cancel.onClick, g.UserFinalKickWindow.SetActive, false);
            GameRefs.jetPackNotOnSky = Compose.Ui("Jetpack Not On Sky", GameHud, active: false);
        }

        /// <summary>Billboard "b1" polls its details while the player is near (billTrig) and goods boards "g1", "g2" are
        /// filled together (goodsTriger); each board carries its listing (billBoardDetail) and a label facing the camera.</summary>
        static void GameBoards()
        {
            var boards = Compose.Object("Boards");
            boards.transform.position = new Vector3(-40, 0, -200);
            var b1 = Board("b1", boards.transform, new Vector3(0, 2, 15));
            Zone("Billboard Zone", b1.transform, Vector3.zero, new Vector3(16, 6, 16)).Add<billTrig>();

            var shop = Zone("Goods Zone", boards.transform, new Vector3(3, 0, 35), new Vector3(20, 6, 14));
            shop.Add<goodsTriger>().myBillboard = new[] { Board("g1", boards.transform, new Vector3(0, 2, 40)), Board("g2", boards.transform, new Vector3(6, 2, 40)) };
        }

        static GameObject Board(string assetId, Transform parent, Vector3 position)
        {
            var board = Solid("Board " + assetId, parent, position, new Vector3(5, 4, 0.2f));
            board.Add<billBoardDetail>(("assetID", assetId));
            var label = Compose.Canvas("Label", board.transform);
            label.gameObject.Add<bill>(("cg", label.GetComponent<CanvasGroup>()));
            return board;
        }

        /// <summary>The NFT exhibits the crosshair opens the market popup for (an art piece and a music piece), and the
        /// NFT frames' picture popups (landscape, portrait, square) with Visit and Close.</summary>
        static void GameNfts()
        {
            var exhibits = Compose.Object("NFT Exhibits");
            exhibits.transform.position = new Vector3(-80, 0, -185);
            Solid("NFT Sunset Gallery", exhibits.transform, new Vector3(0, 1.5f, 0), new Vector3(3, 3, 0.2f)).Add<NFTdetails>(("nftAssetId", "7"));
            Solid("NFT Night Drive", exhibits.transform, new Vector3(-6, 1.5f, 0), new Vector3(3, 3, 0.2f))
                .Add<NFTdetails>(("nftAssetId", "8"), ("isMusic", true), ("isArtGallery", false));

            var nft = Object.FindObjectOfType<NftManager>(true);
            (nft.nftLandscapeObjectPopUp, nft.nftLandscapeImagePopUp) = FramePopup("Landscape", nft);
            (nft.nftPortraitObjectPopUp, nft.nftPortraitImagePopUp) = FramePopup("Portrait", nft);
            (nft.nftSquareObjectPopUp, nft.nftSquareImagePopUp) = FramePopup("Square", nft);
        }

        static (GameObject, Image) FramePopup(string shape, NftManager nft)
        {
            var popup = Compose.Ui("NFT " + shape + " Popup", GameHud, active: false);
            var image = Compose.Image("Picture", popup.transform);
            var visit = Compose.Button("Visit", popup.transform, "Visit", nft.VisitLastSelectedLinkNftImage);
            var close = Compose.Button("Close", popup.transform, "Close", nft.ClosePupUpNftImage);
            UnityEventTools.AddBoolPersistentListener(visit.onClick, popup.SetActive, false);
            UnityEventTools.AddBoolPersistentListener(close.onClick, popup.SetActive, false);
            return (popup, image);
        }

        /// <summary>The pages this area fills in the menu popup (SessionFeatures' MenuPrefab): "My Items" (the perk items with
        /// their levels and allow ticks; the jetpacks exclude each other) and "My Lands" (AssetsLoaderMeunu: one item a land,
        /// with path and teleport). The page buttons switch pages; Exit quits the game.</summary>
        static void MenuPages(Transform menu)
        {
            Compose.Button("Exit", menu, "Exit", menu.gameObject.Add<exit>().exitGame);
            var items = Compose.Ui("My Items", menu, active: false);
            var lands = Compose.Ui("My Lands", menu, active: false);
            foreach (var page in new[] { items, lands })
            {
                var tab = Compose.Button(page.name + " Tab", menu, page.name);
                UnityEventTools.AddBoolPersistentListener(tab.onClick, page.SetActive, true);
                UnityEventTools.AddBoolPersistentListener(tab.onClick, (page == items ? lands : items).SetActive, false);
            }

            foreach (var type in new[] { NftType.Running, NftType.Jumping, NftType.CatWalk, NftType.Skate })
                PerkItem(type.ToString(), items.transform, type);
            var jetpacks = Enumerable.Range(0, 3).Select(i => PerkItem("Jetpack " + i, items.transform, NftType.Jetpack0 + i)).ToList();
            for (int i = 0; i < jetpacks.Count; i++)
            {
                jetpacks[i].isJetPack = true;
                jetpacks[i].jetPackIndex = i;
                jetpacks[i].jetpacksList = jetpacks;
            }

            var landItem = PerkItem("Land Item", lands.transform, NftType.Land);
            landItem.gameObject.SetActive(false);
            var loader = lands.Add<AssetsLoaderMeunu>(("sampleLandnftItem", landItem));
            UnityEventTools.AddObjectPersistentListener(Compose.Button("Path", landItem.transform, "Path").onClick, loader.ShowNavigationToPath, landItem);
            UnityEventTools.AddObjectPersistentListener(Compose.Button("Teleport", landItem.transform, "Teleport").onClick, loader.TeleportToPath, landItem);
        }

        static NftMenuShowItem PerkItem(string name, Transform parent, NftType type)
        {
            var go = Compose.Ui(name, parent);
            var picture = Compose.Image("Picture", go.transform, active: false);
            var toggle = Compose.Button("Toggle", go.transform);
            var item = go.Add<NftMenuShowItem>(("NftType", type), ("nftName", name), ("cg", go.Add<CanvasGroup>()), ("title", Compose.Text("Title", go.transform)),
                ("landIdText", Compose.Text("Land", go.transform)), ("mainPicImage", picture), ("mainPicObject", picture.gameObject),
                ("tikObject", Compose.Ui("Tick", toggle.transform)), ("imageDownloadLink", GameConfig.Get().assetBaseURL + "perks/" + name + ".jpg"),
                ("MyLandData", new MyLandData()));
            Compose.Wire(toggle.onClick, item.ToggleThisNft);
            return item;
        }

        /// <summary>A gift pad: music, the dance and the teleport to the tagged spot on the client; the reward saved for the
        /// stepping player on the server.</summary>
        static void GameGiftPads()
        {
            var gifts = Compose.Object("Gifts");
            gifts.transform.position = new Vector3(-120, 0, -200);
            var pad = Zone("Gift Pad", gifts.transform, new Vector3(0, 0, 10), new Vector3(3, 2, 3));
            pad.Add<gift>(("teleportTo", "GiftTarget"), ("rewardCode", 5), ("myMusic", pad.Add<AudioSource>(("clip", Resources.Load<AudioClip>("Sounds/Gift")))));
            var target = Compose.Object("Gift Target", gifts);
            target.tag = "GiftTarget";
            target.transform.localPosition = new Vector3(0, 0, 60);
        }

        /// <summary>Place triggers: teleport pads, the enter/exit detectors of a place, the Maya house and nature park
        /// entries, the mayor building's welcome, and the Sections that load the places from Resources "Places/&lt;name&gt;".</summary>
        static void GamePlaceTriggers()
        {
            var places = Compose.Object("Places");
            places.transform.position = new Vector3(-160, 0, -200);
            var t = places.transform;
            Zone("Teleport Pad", t, new Vector3(0, 0, 10), new Vector3(3, 2, 3)).Add<teleportTo>(("location", "PlaceTarget"));
            var target = Compose.Object("Place Target", t);
            target.tag = "PlaceTarget";
            target.transform.localPosition = new Vector3(0, 0, 60);
            Zone("Nature Teleport Pad", t, new Vector3(-10, 0, 10), new Vector3(3, 2, 3)).Add<teleportToNature>();
            var natureTarget = Compose.Object("Nature Target", t);
            natureTarget.tag = "natureteleport";
            natureTarget.transform.localPosition = new Vector3(-100, 0, 60);

            var enter = Zone("Club Enter Detector", t, new Vector3(-20, 0, 10), new Vector3(3, 2, 1));
            var exit = Zone("Club Exit Detector", t, new Vector3(-20, 0, 14), new Vector3(3, 2, 1));
            exit.SetActive(false);
            enter.Add<Enter_detector>(("ExitDetector", exit), ("places", Enter_detector.Places.NightClub));
            exit.Add<Exit_detector>(("EnterDetector", enter));
            var mayaExit = Compose.Object("Maya House Exit", t, active: false);
            Zone("Maya House Entry", t, new Vector3(-30, 0, 10), new Vector3(3, 2, 1)).Add<EnterMayaHouse_Colider>(("ExitDetector", mayaExit));
            Zone("Nature Park Entry", t, new Vector3(-40, 0, 10), new Vector3(3, 2, 1)).Add<EnterNaturePark_Colider>();

            // The project's collision matrix: the mayor building's trigger meets only the players' bodies.
            Zone("Mayor Building Entry", t, new Vector3(-50, 0, 10), new Vector3(3, 2, 1), PlayersOnlyLayer).Add<enterBilding>();
            Physics.IgnoreLayerCollision(PlayersOnlyLayer, DetectorLayer);
            Physics.IgnoreLayerCollision(PlayersOnlyLayer, InteractorLayer);
            var g = GameManager;
            var welcome = Compose.Ui("Welcome Popup", GameHud, active: false);
            g.welcomePopup = welcome.Add<StyleManager>(("animator", welcome.Add<Animator>()));
            foreach (var name in new[] { "welcomeText1", "welcomeText11", "welcomeText2", "welcomeText22", "welcomeText3" })
                Compose.Set(g, name, Compose.Text(name, welcome.transform));

            var maze = Compose.Object("Maze", t);
            maze.transform.localPosition = new Vector3(-100, 0, 40);
            var swag = Compose.Object("Swag", maze);
            swag.Add<Swag>(("standSwag", Compose.Object("Stand", swag)), ("animatedSwag", Compose.Object("Animated", swag, active: false)), ("swapModelTime", 2f),
                ("swapPositionTime", 5f), ("positions", new List<Transform> { Compose.Object("Spot 1", maze).transform, Compose.Object("Spot 2", maze).transform }));

            foreach (var (name, x) in new[] { ("Night Club", -60f), ("Nature Park", -100f), ("Shop Mall", -140f) })
            {
                var section = Zone(name + " Section", t, new Vector3(x, 0, 40), new Vector3(30, 20, 30), 0);
                Compose.Get<List<Sections>>(g, "placeCreators").Add(section.Add<Sections>(("sourceObjectName", name)));
            }
        }

        /// <summary>The places Sections loads from Resources "Places/&lt;name&gt;": the night club (its geometry shown on
        /// clients, the DJ table open to the "djtable" access point, the lights group switched by the door's triggers, the
        /// interior hidden step by step), the nature park (the maze shown, destroyed on the server) and the shop mall.</summary>
        static void RegisterWorldPrefabs()
        {
            Engine.RegisterPrefab("Places/Night Club", () =>
            {
                var club = new GameObject("Night Club");
                club.transform.position = new Vector3(-220, 0, -160);
                var geometry = Compose.Object("Geometry", club, active: false);
                var dj = Solid("DJ Table", club.transform, new Vector3(0, 1, 5), new Vector3(3, 2, 1));
                club.Add<NightClubeCode>(("geometryObject", geometry), ("djTableCollider", dj.GetComponent<BoxCollider>()), ("djTableCode", "djtable"));
                var lights = Compose.Object("Lights", club, active: false);
                var street = Compose.Object("Street", club);
                var calls = club.Add<CallManager>(("objs", new[] { new objs { name = "Inside", objects = new[] { lights } }, new objs { name = "Outside", objects = new[] { street } } }));
                var door = Zone("Door In", club.transform, new Vector3(0, 0, -5), new Vector3(3, 2, 1));
                var back = Zone("Door Out", club.transform, new Vector3(0, 0, -8), new Vector3(3, 2, 1));
                back.SetActive(false);
                door.Add<CallTrigger>(("nameActive", "Inside"), ("nameDeActive", "Outside"), ("MeshCaller", calls), ("NeighborCollider", back));
                back.Add<CallTrigger>(("nameActive", "Outside"), ("nameDeActive", "Inside"), ("MeshCaller", calls), ("NeighborCollider", door));
                var interior = Compose.Object("Interior", club);
                interior.Add<CallInteriorEvent>(("objects", new[] { Compose.Object("Bar", interior), Compose.Object("Stage", interior) }));
                var entrance = Compose.Object("Entrance", club);
                entrance.Add<CallInterior>(("objects", new[] { Compose.Object("Sign", entrance, active: false) }));
                return club;
            });
            Engine.RegisterPrefab("Places/Nature Park", () =>
            {
                var park = new GameObject("Nature Park");
                park.transform.position = new Vector3(-260, 0, -160);
                park.Add<NatureCode>(("mazeObject", Compose.Object("Maze Walls", park)));
                return park;
            });
            Engine.RegisterPrefab("Places/Shop Mall", () =>
            {
                var mall = new GameObject("Shop Mall");
                mall.transform.position = new Vector3(-300, 0, -160);
                mall.Add<ShopMall>().shopMaterials.Add(Resources.Load<Material>("Places/Shop Floor"));
                return mall;
            });
            foreach (var shape in new[] { "Landscape", "Portrait", "Square" })
                Engine.RegisterPrefab("Basic Pack/Prefabs/Media/Frames/" + shape + " Frame", () => NftFrame(shape + " Frame"));
        }

        /// <summary>A picture frame model: its picture part is what the crosshair explores (NtfInteract).</summary>
        static GameObject NftFrame(string name)
        {
            var frame = new GameObject(name);
            frame.Add<MeshFilter>();
            frame.Add<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/Frame");
            frame.Add<NftShowerOnLandForModel>();
            var picture = Compose.Object("Picture", frame);
            picture.Add<MeshFilter>();
            picture.Add<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Materials/Picture");
            picture.Add<BoxCollider>();
            picture.Add<NtfInteract>();
            return frame;
        }

        /// <summary>
        /// The lands: MeshCreator reads Resources "mapdata" and each land becomes an object with its plate mesh, a solid
        /// plate collider and renderer (switched on for the player's own lands), the orb trigger (child 0, layer 20) the
        /// player's interactor enters, the click detector and the stop collider; every land is one of MeshCreator's lands to
        /// load, and the lands the map search (LocationManager) finds. HomeBuilder loads the published builds the land detector queues; a HUD button toggles the other lands'
        /// visibility; the mobile land buttons press a land's numbered inputs; a wall around land "d36" opens for its owner.
        /// </summary>
        static void GameLands()
        {
            var r = GameRefs;
            var creator = Compose.Object("MeshCreator").Add<MeshCreator>();
            creator.RetriveDataFromList();
            Object.FindObjectOfType<LocationManager>(true).meshCreator = creator;
            var lands = Compose.Object("Lands");
            foreach (var data in creator.landsMeshDataCreatedList) data.landObject = Land(data, lands.transform);
            creator.StartBuilding();
            creator.EnableColliderOnAllActiveLands(string.Join(",", creator.landsMeshDataCreatedList.Select(d => d.id)));
            // The project's collision matrix: the land detector meets only the lands' orbs.
            for (int layer = 0; layer < 32; layer++)
                Physics.IgnoreLayerCollision(DetectorLayer, layer, layer != LandOrbLayer && layer != EnteredLandOrbLayer);

            (Object.FindObjectOfType<HomeBuilder>(true) ?? Compose.Object("HomeBuilder").Add<HomeBuilder>()).builderData = r.BuilderData;
            r.hudObject = GameHud.Find("Top Left Details").gameObject;
            r.pathLand = Compose.Object("Path Target").transform;
            Compose.Object("Marker", r.pathLand, active: false);

            r.uICanvasControllerInput = r.MobileUiObject.Add<UICanvasControllerInput>();
            for (int i = 0; i < 8; i++)
            {
                var button = Compose.Button("Land Button " + i, r.MobileUiObject.transform, i.ToString(), active: false).gameObject;
                var trigger = button.Add<EventTrigger>();
                foreach (var (type, call) in new (EventTriggerType, UnityEngine.Events.UnityAction<int>)[]
                             { (EventTriggerType.PointerDown, r.uICanvasControllerInput.LandButtonPressedDown), (EventTriggerType.PointerUp, r.uICanvasControllerInput.LandButtonPressedUp) })
                {
                    var entry = new EventTrigger.Entry { eventID = type };
                    UnityEventTools.AddIntPersistentListener(entry.callback, call, i);
                    trigger.triggers.Add(entry);
                }
                r.uICanvasControllerInput.landButtonInputObjects.Add(button);
            }

            var d36 = creator.ReturnLandByLandId("d36");
            var wall = Solid("Temporary Wall", lands.transform, d36.landObject.transform.position + new Vector3(15, 1.5f, -1), new Vector3(30, 3, 0.5f));
            wall.Add<TemporyLandColliderDisabler>(("boxColls", new[] { wall.GetComponent<BoxCollider>() }));
        }

        static GameObject Land(LandMeshCreateData data, Transform parent)
        {
            var land = Compose.Object(data.id, parent);
            land.transform.position = new Vector3(float.Parse(data.X, System.Globalization.CultureInfo.InvariantCulture), data.Y,
                float.Parse(data.Z, System.Globalization.CultureInfo.InvariantCulture));
            var size = new Vector3(data.W, data.H, data.L);
            land.Add<MeshFilter>();
            land.Add<MeshRenderer>().enabled = false;
            land.Add<BoxCollider>(("center", size / 2), ("size", size)).enabled = false;
            var code = land.Add<LandCode>();
            var orb = Zone("Orb", land.transform, Vector3.zero, new Vector3(data.W, code.height, data.L), LandOrbLayer);
            orb.GetComponent<BoxCollider>().center = new Vector3(data.W, code.height, data.L) / 2;
            code.clickDetectorObject = Compose.Object("Click Detector", land);
            code.stopColliderObject = Compose.Object("Stop Collider", land, active: false);
            code.stopColliderObject.Add<BoxCollider>(("center", new Vector3(data.W, code.height, data.L) / 2), ("size", new Vector3(data.W, code.height, data.L)));
            return land;
        }
    }
}
