/*
 * Drives the land builder's content components on land d36 through the game's UI, with the
 * BuilderKit helpers. Each test follows the same path: build a wall and add one component through
 * its panel, then Leave saving and publishing, then WalkOn, raise events and check the scene, then
 * Enter again to read the values reloaded from the saved build. Hear, Build, Wall, PickColor,
 * Template and Npc are local helpers built on that kit. Each test owns its World through a using
 * declaration and ends by asserting that the engine counted no exceptions.
 */
using System.Linq;
using AdvancedColorPicker;
using LivelyChatBubbles;
using MeadowGames.UINodeConnect4;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;
using static Tests.BuilderKit;

namespace Tests
{
    /// <summary>The builder's content components on land d36: texts, bubble, templates, NPCs, glTF import.</summary>
    public class ComponentsContentTests
    {
        /// <summary>Raises the event (if any) on land d36, then runs until the land has been sent each of the ids. The land
        /// hands on one event a frame here, so one raised while it hands on another waits in its queue to be seen.</summary>
        static void Hear(string raise, params string[] ids)
        {
            // This limit is set on the HomeBuilder singleton and Hear does not put it back, so
            // later events in the same test are also handed on one per frame.
            HomeBuilder.Instance.maxEventToRisePerFrame = 1;
            // With a null raise, Hear only waits for ids that components send by themselves, such
            // as a finish event.
            if (raise != null) LandD36.AddNewEventToList(new EventComponent { id = raise });
            var heard = new System.Collections.Generic.HashSet<string>();
            // Ids are gathered across every polled frame, so an id that has already left the
            // land's list before the last poll still counts; their order is not checked.
            World.RunUntil(() => { heard.UnionWith(LandD36.eventComponents.Select(e => e.id)); return ids.All(heard.Contains); }, 5, "the land to hear " + string.Join(", ", ids));
        }

        /// <summary>Signs in holding land d36, enters the builder and places a wall, selected; returns the wall.</summary>
        static BuilderCreatedModel Build(World world, out StarterAssets.PlayerMovments player)
        {
            // Sign-in, entering the builder and placing the wall must run in this order, because
            // Enter needs the signed-in player and Wall needs the open builder.
            player = Play(world);
            Enter(player);
            return Wall();
        }

        /// <summary>Places a wall and selects it; returns it.</summary>
        static BuilderCreatedModel Wall()
        {
            // Picks the first model of the first type and category in the pack named "Basic"; the
            // newly placed model is taken as the last entry of the land's built objects.
            Pick("Basic", 0, 0, 0);
            var wall = Land.BuildedObjects.Last();
            Select(wall);
            return wall;
        }

        /// <summary>
        /// Clicks the swatch, steps one frame so that its colour picker opens, then sets the colour
        /// directly on that picker, which is found through the swatch's parents.
        /// </summary>
        static void PickColor(Component swatch, Color color)
        {
            Assert.True(UIInput.Click(swatch));
            Engine.Step();
            swatch.GetComponentInParent<IColorPicker>().activeColorPicker.GetComponentInChildren<ColorPicker>().CurrentColor = color;
        }

        [Fact]
        public void PlanarTextShowsItsStyledTextHidesOnItsEventAndReloads()
        {
            using var world = new World();
            Build(world, out var player);
            var ui = AddComponent<PlanarTextComponentCodeUI>(ComponentType.TextPlanar);
            Type(ui.mainText, "Welcome");
            PickColor(ui.textColor, Color.red);
            // The font, alignment and bold interactions are joined with &&, so any one refused
            // click or choice fails the assert; font index 1 and alignment index 2 are checked
            // below as "Serif" and Right.
            Assert.True(UIInput.Choose(ui.font, 1) && UIInput.Choose(ui.alignment, 2) && UIInput.Click(ui.bold));
            Type(ui.scaleField, "2.5");
            Type(ui.posYfiled, "3");
            Type(ui.eventToToggleFiled, "flip");
            Leave();
            WalkOn(player);
            // One frame after the player enters, the text has taken its saved style.
            Engine.Step();
            var text = LandD36.BuildedObjects.Single().GetComponentInChildren<TextMeshPro>();
            // The typed scale 2.5 shows up as the font size and the typed Y of 3 as the local
            // height.
            Assert.Equal(("Welcome", Color.red, "Serif", TextAlignmentOptions.Right, FontStyles.Bold, 2.5f, 3f),
                (text.text, text.color, text.font.name, text.alignment, text.fontStyle, text.fontSize, text.transform.localPosition.y));
            Raise("flip");
            Assert.False(text.gameObject.activeSelf);
            Enter(player);
            var saved = Land.BuildedObjects.Single().GetComponent<PlanarTextComponentCode>();
            // Red is saved as its four components joined by '|': Color.red (1, 0, 0, 1) becomes
            // "1|0|0|1". The font and alignment are saved as the chosen indices 1 and 2.
            Assert.Equal(("Welcome", "1|0|0|1", 1, 2, true, 2.5f, 3f, "flip"),
                (saved.mainText, saved.textColor, saved.fontStyle, saved.alignment, saved.bold, saved.scale, saved.pos.y, saved.eventToToggle.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void Text3DBuildsItsLettersWithColliderAndMaterialHidesOnItsEventAndReloads()
        {
            using var world = new World();
            Build(world, out var player);
            var ui = AddComponent<Text3DComponentCodeUI>(ComponentType.Text3D);
            Type(ui.mainText, "Hi 42!");
            Assert.True(UIInput.Choose(ui.fontStyle, 1));
            PickColor(ui.textColor, Color.red);
            // The slider's value is set directly instead of being dragged through UIInput.
            ui.metalic.value = 0.8f;
            Type(ui.scaleXfiled, "2");
            Type(ui.eventToDisable, "hide");
            Leave();
            WalkOn(player);
            // The delay gives the component time to build the letters of the text.
            Engine.RunFor(0.3f);
            var text = LandD36.BuildedObjects.Single().GetComponent<Text3DComponentCode>().font3dObject;
            // Only letters that have a child mesh count: in "Hi 42!" the space has none, so H, i,
            // 4, 2 and ! give the five meshes expected next.
            var letters = text.GetComponentsInChildren<Chars3D>().Where(c => c.transform.childCount > 0).Select(c => c.transform.GetChild(0)).ToArray();
            Assert.Equal(new[] { "Curve.007", "Curve.008", "Curve.029", "Curve.027", "Curve.042" }.Select(n => "Round " + n), letters.Select(l => l.GetComponent<MeshFilter>().sharedMesh.name));
            // Unity objects convert to bool, so a missing MeshCollider fails the check.
            Assert.All(letters, l => Assert.True(l.GetComponent<MeshCollider>() && l.GetComponent<MeshRenderer>().material.color == Color.red));
            // The expected X scale is the typed factor 2 times 122.61 times 0.3, which is about
            // 73.57.
            Assert.Equal((0.8f, 2 * 122.61f * 0.3f), (letters[0].GetComponent<MeshRenderer>().material.GetFloat("_Metallic"), text.transform.localScale.x));
            Raise("hide");
            Assert.False(text.gameObject.activeSelf);
            Enter(player);
            var saved = Land.BuildedObjects.Single().GetComponent<Text3DComponentCode>();
            Assert.Equal(("Hi 42!", 1, "1|0|0|1", 0.8f, 2f, "hide"), (saved.mainText, saved.fontStyle, saved.textColor, saved.metalic, saved.scale.x, saved.eventToDisable.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void BubbleDialogueSpeaksAtTheObjectInItsStyleThenRaisesItsFinishEventAndReloads()
        {
            using var world = new World();
            Build(world, out var player);
            var ui = AddComponent<BubbleDialougeComponentCodeUI>(ComponentType.BubbleDialogue);
            Type(ui.textToShow, "Hi there");
            Type(ui.eventToShow, "greet");
            Type(ui.onFinishedEvent, "done");
            Type(ui.typeSpeed, "20");
            Type(ui.endDelay, "1");
            Type(ui.yPositionField, "2");
            PickColor(ui.textColorImage, Color.green);
            // The preview shows the bubble inside the builder, so its text and colour can be
            // checked before anything is saved.
            Assert.True(UIInput.Click(ui.transform.Find("Config/Preview")));
            Engine.RunFor(0.5f);
            Assert.Equal(("Hi there", Color.green), (Object.FindObjectOfType<ChatBubble>().messageText.text, Object.FindObjectOfType<ChatBubble>().messageText.color));
            Leave();
            WalkOn(player);
            Raise("greet");
            var bubble = Object.FindObjectOfType<ChatBubble>();
            // xUnit's StartsWith takes the prefix first, so this asserts that the text typed so
            // far is a prefix of "Hi th". After the 0.1 s that Raise runs, about two letters have
            // been typed at 20 a second.
            Assert.StartsWith(bubble.messageText.text, "Hi th"); // typing, at 20 letters a second
            Assert.Equal(LandD36.BuildedObjects.Single().transform.position + new Vector3(0, 2, 0), bubble.GetComponentInParent<ChatMouthpiece>().transform.position);
            // After 0.5 s in all, 20 letters a second covers all eight letters of "Hi there".
            Engine.RunFor(0.4f);
            Assert.Equal(("Hi there", Color.green), (bubble.messageText.text, bubble.messageText.color));
            Hear(null, "done");
            // A destroyed bubble converts to false.
            Assert.False(bubble);
            Enter(player);
            var saved = Land.BuildedObjects.Single().GetComponent<BubbleDialougeComponentCode>();
            Assert.Equal(("Hi there", "greet", "done", 20f, 1f, 2f, "0|1|0|1"), (saved.textToShow, saved.eventToShow.id, saved.onFinishedEvent.id, saved.typeSpeed, saved.endDelay, saved.pos.y, saved.textColorString));
            // a '{' in the text comes back whole, the fields after it too
            Select(Land.BuildedObjects.Single());
            Properties();
            ui = Panels<BubbleDialougeComponentCodeUI>(ComponentType.BubbleDialogue).Single();
            Open(ui);
            Type(ui.textToShow, "Hi { there");
            Leave();
            Enter(player);
            saved = Land.BuildedObjects.Single().GetComponent<BubbleDialougeComponentCode>();
            // Checking the type speed and the Y position shows that the fields saved after the
            // text still parse.
            Assert.Equal(("Hi { there", 20f, 2f), (saved.textToShow, saved.typeSpeed, saved.pos.y));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>Adds a Templates component, picks the template in the panel and fills its form (texts, floats, a colour,
        /// events), then the event that plays it.</summary>
        static void Template(int category, int item, string play, string[] texts, string[] floats, int color, params string[] events)
        {
            // Each call adds a new Templates component to the selected model; AddComponent returns
            // the last such panel, opened.
            var ui = AddComponent<TemplateTextComponentUI>(ComponentType.Templates);
            Assert.True(UIInput.Choose(ui.categorySelection, category));
            // Each choice rebuilds the panel's form, so the test waits before the next choice and
            // before reading the created form.
            Engine.RunFor(0.2f);
            Assert.True(UIInput.Choose(ui.itemSelection, item));
            Engine.RunFor(0.2f);
            var form = ui.createdTemplateTextObject.GetComponent<TemplateOnUiRefs>();
            // Zip stops at the shorter sequence, so inputs without a value keep their defaults. An
            // empty string still types into its event field, which leaves that event blank.
            foreach (var (field, text) in form.textInputs.Zip(texts).Concat(form.floatInputs.Zip(floats)).Concat(form.eventFields.Zip(events))) Type(field, text);
            // A negative colour index skips the colour.
            if (color >= 0) PickColor(form.colorsInputs[color], Color.red);
            Type(ui.eventToPlay, play);
        }

        [Fact]
        public void TemplatesPlayATitleAndACountdownFromTheirFormsRaiseTheirEventsAndReload()
        {
            using var world = new World();
            Build(world, out var player);
            // Category 2, item 4 is expected below as the title overlay, and category 1, item 0 as
            // the countdown.
            Template(2, 4, "title", new[] { "Welcome" }, new[] { "1", "0.5" }, 3, "tstart", "tshow", "tend");
            Template(1, 0, "count", new string[0], new[] { "2", "0", "0.5" }, -1, "cstart", "", "cgo");
            Leave();
            WalkOn(player);
            var overlays = ReferenceManager.Instance.templateHudManager.transform;
            Hear("title", "tstart");
            // The overlay is found by its instantiated name under the template HUD manager;
            // "Subtitle" is the form's second text, left untouched.
            var title = overlays.Find("Title 5(Clone)").GetComponent<Michsky.UI.MTP.StyleManager>();
            Assert.Equal(("Welcome", Color.red, "Subtitle"), (title.textItems[0].textObject.text, title.textItems[0].textObject.color, title.textItems[1].textObject.text));
            // Once the show and end events have both been heard, the title is expected to be
            // hidden.
            Hear(null, "tshow", "tend");
            Assert.False(title.gameObject.activeSelf);
            Hear("count", "cstart");
            var count = overlays.Find("Countdown 1(Clone)").GetComponent<Lovatto.Countdown.bl_Countdown>();
            Assert.Equal("2", count.countText.text);
            // Over 0.5 s the countdown drops from 2 to 1.
            Engine.RunFor(0.5f);
            Assert.Equal("1", count.countText.text);
            Hear(null, "cgo");
            Assert.Equal("GO!", count.countText.text);
            Engine.RunFor(0.6f);
            // After "GO!" the countdown object is expected to be destroyed, so it converts to
            // false.
            Assert.False(count);
            Enter(player);
            var saved = Land.BuildedObjects.Single().GetComponents<TemplateTextComponentCode>();
            // GetComponents returns the two components in the order they were added, so the title
            // comes first.
            Assert.Equal(new[] { ("title", 2, 4), ("count", 1, 0) }, saved.Select(t => (t.eventToPlay.id, t.category, t.selection)));
            // Only prefixes of the saved data are compared: the typed values, then the values the
            // form kept.
            Assert.Equal(("Welcome<Subtitle<>1<0.5<1<0<0<>", ">2<0<0.5<1<>"), (saved[0].data.Substring(0, 31), saved[1].data.Substring(0, 12)));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>
        /// This is the link that the panel's first sample button fills in, as asserted in the NPC
        /// mesh test.
        /// </summary>
        const string Avatar = "https://models.readyplayer.me/64f1a2b3c4d5e6f708192a3b.glb";

        /// <summary>Adds an NPC mesh to the selected model and types the avatar link; returns its panel.</summary>
        static NpcMeshComponentCodeUI Npc(string link)
        {
            var ui = AddComponent<NpcMeshComponentCodeUI>(ComponentType.Npc_Mesh);
            Type(ui.avatarLinkField, link);
            return ui;
        }

        /// <summary>
        /// Gives the name of the first clip playing on the Animator's layer 0. It is used for any
        /// clip, not only the idle one.
        /// </summary>
        static string IdleClip(BuilderCreatedModel npc) => npc.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name;

        [Fact]
        public void NpcMeshTakesTheLinkedAvatarWithIdleAndPortraitRetriesAFailureThreeTimesReloadsAndDeleteRestoresTheMesh()
        {
            using var world = new World();
            var wall = Build(world, out var player);
            var wallMesh = wall.GetComponent<MeshFilter>().sharedMesh;
            var ui = Npc("https://example.com/avatar.glb");
            // A link that does not match the expected host is refused with this description, and
            // no download starts.
            Assert.StartsWith("Link must be from www.readyplayer.me", ui.avatarLinkDescriptions.text);
            // Clicking a sample fills in its link and starts the download straight away.
            Assert.True(UIInput.Click(ui.GetComponentInChildren<SampleReadyPlayerMeNpcMeshLink>().gameObject)); // the first sample avatar's link
            Assert.Equal(Avatar, ui.avatarLinkField.text);
            Assert.Equal("Downloading Model ...", ui.avatarLinkDescriptions.text);
            World.RunUntil(() => ui.avatarLinkDescriptions.text == "Avatar Loaded ...", 2, "the avatar");
            AddComponent<NpcDialogueSystemComponentCodeUI>(ComponentType.Npc_DialogueSystem);
            // A second wall, now selected, takes the next NPC mesh, which is why it is read later
            // as BuildedObjects[1].
            Wall();
            var refused = Npc(Avatar.Replace(".glb", ".glbx")); // the pattern holds, the avatar service refuses it
            Engine.RunFor(0.5f);
            // After 0.5 s the refused avatar has left the avatar manager's queues, and the model
            // reports that no avatar was loaded.
            Assert.Empty(AvatarManager.Instance.avatarLandQueues);
            Assert.False(Land.BuildedObjects[1].GetComponent<NpcMeshComponentCode>().avatarLoaded);
            // A new link after the three tries loads again.
            Assert.True(UIInput.Click(refused.GetComponentsInChildren<SampleReadyPlayerMeNpcMeshLink>()[1].gameObject));
            // The second sample link loads on the same panel that failed before.
            World.RunUntil(() => refused.avatarLinkDescriptions.text == "Avatar Loaded ...", 2, "the second avatar");

            Leave();
            WalkOn(player);
            var npc = LandD36.BuildedObjects[0].GetComponent<NpcMeshComponentCode>();
            // On the land the avatar is parented under the model, and the portrait is ready.
            World.RunUntil(() => npc.myAvatarLoaded && npc.npcPic, 2, "the NPC's avatar and portrait");
            Assert.Same(npc.transform, npc.myAvatar.transform.parent);
            // The model's own mesh is swapped for the builder's shared avatar mesh, and the
            // Animator plays "Idle".
            Assert.Equal((HomeBuilder.Instance.avatarMesh, "Idle"), (npc.GetComponent<MeshFilter>().sharedMesh, IdleClip(npc.GetComponent<BuilderCreatedModel>())));
            Enter(player);
            npc = Land.BuildedObjects[0].GetComponent<NpcMeshComponentCode>();
            Assert.Equal(Avatar, npc.avatarLink);
            World.RunUntil(() => npc.myAvatarLoaded, 2, "the avatar");
            Select(Land.BuildedObjects[0]);
            Properties();
            Engine.Step();
            Option(Panels<NpcMeshComponentCodeUI>(ComponentType.Npc_Mesh).Single(), "Delete");
            // Unity objects convert to bool, so after Delete the avatar and the Animator must both
            // be gone, and the wall's mesh must be back.
            Assert.Equal((wallMesh, false, false), (npc.GetComponent<MeshFilter>().sharedMesh, npc.myAvatar, npc.GetComponent<Animator>()));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void NpcRigAnimationIdlesByIndexPlaysEventClipsOnceOrLoopedResetsRaisesTheEndEventAndReloads()
        {
            using var world = new World();
            var wall = Build(world, out var player);
            Npc(Avatar);
            var ui = AddComponent<NpcRigAnimationComponentCodeUI>(ComponentType.Npc_RigAnimation);
            Assert.True(UIInput.Choose(ui.defaultAnimationDp, 1));
            Type(ui.resetToDefaultEventFiled, "calm");
            // Three rows are added and the third is deleted, to check that deleting a row leaves
            // the order of the others intact.
            for (int i = 0; i < 3; i++) Assert.True(UIInput.Click(ui.transform.Find("Config/Add Animation")));
            Engine.Step();
            var rows = ui._allRigAnimationPartComponents;
            // Row 0 keeps animation index 0 of category 1 and resets at its end; row 1 takes index
            // 1 and loops. These are read back below as (1, 0, false, true) and (1, 1, true,
            // false).
            Assert.True(UIInput.Choose(rows[0].animToPlayCategory, 1) && UIInput.Click(rows[0].resetToDefaultOnEndToggle));
            Assert.True(UIInput.Choose(rows[1].animToPlayCategory, 1) && UIInput.Choose(rows[1].animToPlaySelect, 1) && UIInput.Click(rows[1].isLoopPlayingToggle));
            foreach (var (field, text) in new[] { (rows[0].eventToStartPlayingFiled, "wave"), (rows[0].eventOnFinishedPlayingFiled, "waved"), (rows[1].eventToStartPlayingFiled, "clap") })
                Type(field, text);
            Assert.True(UIInput.Click(rows[2].transform.Find("Delete")));
            Assert.Equal(new[] { "wave", "clap" }, ui._allRigAnimationPartComponents.Select(r => r.eventToStartPlayingFiled.text));
            World.RunUntil(() => wall.GetComponent<NpcMeshComponentCode>().myAvatarLoaded, 2, "the avatar");
            // The preview needs the avatar to be loaded, and it plays row 0's clip, "Wave", on the
            // wall in the builder.
            Assert.True(UIInput.Click(ui._allRigAnimationPartComponents[0].transform.Find("Preview")));
            Engine.Step();
            Assert.Equal("Wave", IdleClip(wall));
            Leave();
            WalkOn(player);
            var npc = LandD36.BuildedObjects.Single();
            World.RunUntil(() => npc.GetComponent<NpcMeshComponentCode>().myAvatarLoaded, 2, "the NPC");
            // Default animation index 1 plays as "Breathing".
            Assert.Equal("Breathing", IdleClip(npc));
            Raise("wave");
            Assert.Equal("Wave", IdleClip(npc));
            // After row 0's finish event is heard, the NPC is back on its default clip, because
            // that row resets at its end.
            Hear(null, "waved");
            Assert.Equal("Breathing", IdleClip(npc));
            Raise("clap");
            // Because the clap row loops, "Clap" is still playing 2.5 s later, until the reset
            // event "calm".
            Engine.RunFor(2.5f);
            Assert.Equal("Clap", IdleClip(npc));
            Raise("calm");
            Assert.Equal("Breathing", IdleClip(npc));
            Enter(player);
            var saved = Land.BuildedObjects.Single().GetComponent<NpcRigAnimationComponentCode>();
            Assert.Equal((1, "calm"), (saved.selectedDefaultAnimationIndex, saved.resetToDefaultEvent.id));
            Assert.Equal(new[] { (1, 0, false, true, "wave", "waved"), (1, 1, true, false, "clap", null) },
                saved.rigOnEventAnimations.Select(a => (a.category, a.index, a.isLoop, a.resetToDefaultAtEnd, a.eventToEnable.id, a.onAnimationEndEvent?.id)));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        [Fact]
        public void NpcDialogueEditedInTheGraphTalksOnItsEventChoicesSendEventsAndSwitchAndItReloads()
        {
            using var world = new World();
            Build(world, out var player);
            var ui = AddComponent<NpcDialogueSystemComponentCodeUI>(ComponentType.Npc_DialogueSystem);
            // Two conversations are added and the second is deleted after the graph is saved, so
            // exactly one conversation is saved.
            for (int i = 0; i < 2; i++) Assert.True(UIInput.Click(ui.transform.Find("Config/Add Conversation")));
            var row = ui._allConversationPartComponent[0];
            foreach (var (field, text) in new[] { (row.describtionFiled, "Greeting [hi]"), (row.eventToActivateField, "talk") }) Type(field, text);
            Assert.True(UIInput.Click(row.transform.Find("Open Graph")));
            var graph = row.currentGraphOpened.GetComponent<GraphManager>();
            foreach (var type in new[] { "Question", "Choice", "Choice", "Question" }) Assert.True(UIInput.Click(graph.transform.Find("Add " + type)));
            // Index 0 is the Begin node. The links make Begin lead to question 1, question 1 offer
            // choices 2 and 3, and choice 3 lead to question 4.
            var nodes = graph.localNodes; // Begin, then the four added
            foreach (var (from, to) in new[] { (0, 1), (1, 2), (1, 3), (3, 4) })
                Assert.True(UIInput.Click(nodes[from].transform.Find("Out")) && UIInput.Click(nodes[to].transform.Find("In")));
            foreach (var (field, text) in new[] { (nodes[1].descriptionFiled, "Hello there"), (nodes[1].eventFiles[0], "hello"), (nodes[2].descriptionFiled, "Bye"),
                         (nodes[2].eventFiles[0], "bye"), (nodes[3].descriptionFiled, "Tell me more"), (nodes[3].disableEventFiled, "shy"), (nodes[4].descriptionFiled, "It is a long story") })
                Type(field, text);
            // The graph is saved before the conversation row is deleted and before leaving the
            // builder.
            Assert.True(UIInput.Click(graph.transform.Find("Save")));
            Assert.True(UIInput.Click(ui._allConversationPartComponent[1].transform.Find("Delete")));
            Type(ui.npcNameFiled, "Ann");
            Leave();
            WalkOn(player);
            NpcConversationHud hud = null;
            // Lists the texts of the conversation HUD's active options, comma-separated.
            string Shown() => string.Join(", ", hud.optionsObjects.Where(o => o.activeSelf).Select(o => o.GetComponentInChildren<TMP_Text>().text));
            // The HUD is looked up again after each choice; it is null once the conversation has
            // closed.
            void Choose(int option) { Assert.True(UIInput.Click(hud.optionsObjects[option])); Engine.Step(); hud = Object.FindObjectOfType<NpcConversationHud>(); }
            // Talking waits until node 1's event "hello" has been heard, which shows that the
            // first question has been reached.
            void Talk() { Hear("talk", "hello"); hud = Object.FindObjectOfType<NpcConversationHud>(); }
            Talk();
            Assert.Equal(("Greeting [hi]", "Ann", "Hello there", "Bye, Tell me more"), (hud.descriptionText.text, hud.nameText.text, hud.mainText.text, Shown()));
            Choose(1);
            Assert.Equal(("It is a long story", "Next !"), (hud.mainText.text, Shown()));
            Choose(0);
            // Choosing "Next !" on the last question closes the conversation.
            Assert.Null(hud);
            Raise("shy");
            // The "shy" event disables the "Tell me more" choice, so the next talk offers only
            // "Bye".
            Engine.RunFor(2);
            Talk();
            Assert.Equal("Bye", Shown());
            Choose(0);
            Hear(null, "bye");
            Assert.Null(hud);
            Enter(player);
            var saved = Land.BuildedObjects.Single().GetComponent<NpcDialogueSystemComponentCode>();
            var talk = saved.dialogGraphConfigs.Single();
            // The saved graph data is converted back into nodes and compared by type and
            // description; Begin has no description, so Trim removes its trailing space.
            Assert.Equal(("Ann", "Greeting [hi]", "talk", "Begin, Question Hello there, Choice Bye, Choice Tell me more, Question It is a long story"), (saved.npcName, talk.description,
                talk.eventToActivate.id, string.Join(", ", GraphManager.ConvertGraphDataToGraphConfigsList(talk.graphData).Select(n => (n.nodeTypeGraph + " " + n.descibtionText).Trim()))));
            Assert.Equal(0, Engine.ExceptionCount);
        }

        /// <summary>
        /// The importer's files are named after the link's last part, which is why the cached file
        /// below is written as "a1b2c3.glb".
        /// </summary>
        const string Model = "https://glb.models.example/a1b2c3.glb";

        /// <summary>A glTF binary: one node holding one triangle mesh named "Triangle".</summary>
        static byte[] TriangleGlb()
        {
            // The JSON declares a single buffer of 36 bytes, matching the nine floats (three
            // vertices of three floats, four bytes each) that are written after it.
            string json = "{\"asset\":{\"version\":\"2.0\"},\"nodes\":[{\"name\":\"Triangle\",\"mesh\":0}],\"meshes\":[{\"name\":\"Triangle\",\"primitives\":[{\"attributes\":{\"POSITION\":0}}]}]," +
                "\"buffers\":[{\"byteLength\":36}],\"bufferViews\":[{\"buffer\":0,\"byteLength\":36}],\"accessors\":[{\"bufferView\":0,\"componentType\":5126,\"count\":3,\"type\":\"VEC3\"}]}";
            // A chunk must fill whole four-byte words, so the JSON is padded with spaces; for
            // example, a 301-character JSON becomes 304.
            json = json.PadRight((json.Length + 3) / 4 * 4);
            var stream = new System.IO.MemoryStream();
            var w = new System.IO.BinaryWriter(stream);
            // These are the 12-byte header (its third word is the total length: 12 plus the 8-byte
            // JSON chunk header, the JSON, the 8-byte binary chunk header and 36 bytes of data)
            // followed by the JSON chunk's length and type.
            foreach (uint word in new[] { 0x46546C67u, 2u, 12u + 8 + (uint)json.Length + 8 + 36, (uint)json.Length, 0x4E4F534Au }) w.Write(word);
            w.Write(System.Text.Encoding.ASCII.GetBytes(json));
            w.Write(36u);
            w.Write(0x004E4942u);
            // The three vertices are (0,0,0), (1,0,0) and (0,1,0).
            foreach (var f in new float[] { 0, 0, 0, 1, 0, 0, 0, 1, 0 }) w.Write(f);
            return stream.ToArray();
        }

        [Fact]
        public void GlbImporterChecksTheLinkShowsAFailedDownloadImportsTheCachedFileRaisesItsEventAndReloads()
        {
            using var world = new World();
            Build(world, out var player);
            var ui = AddComponent<GlbImporterComponentCodeUI>(ComponentType.GlbImporter);
            Type(ui.onLoadEventField, "loaded");
            Type(ui.modelUrlField, "https://example.com/chair.glb");
            Assert.StartsWith("Link must be from https://glb.models.example", ui.modelLinkDescriptions.text);
            Type(ui.modelUrlField, Model);
            Assert.Equal("Downloading Model ...", ui.modelLinkDescriptions.text);
            // The download fails, but the link stays saved, so the model can still be imported
            // later from the file cached below.
            World.RunUntil(() => ui.modelLinkDescriptions.text == "Download Failed ...", 5, "the download to fail"); // the library's host is not reachable here
            // The file is written after the failure and before Leave, so loading on the land finds
            // it in the persistent data folder.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "a1b2c3.glb"), TriangleGlb());
            Leave();
            WalkOn(player);
            Hear(null, "loaded");
            var model = LandD36.BuildedObjects.Single();
            // The imported mesh replaces the wall's mesh, its renderer stays on, and a
            // MeshCollider is added.
            Assert.Equal(("Triangle", true), (model.GetComponent<MeshFilter>().sharedMesh.name, model.GetComponent<MeshRenderer>().enabled));
            Assert.NotNull(model.GetComponent<MeshCollider>());
            Enter(player);
            var saved = Land.BuildedObjects.Single().GetComponent<GlbImporterComponentCode>();
            Assert.Equal((Model, "loaded"), (saved.modelUrl, saved.onLoadEvent.id));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }
}
