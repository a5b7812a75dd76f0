/*
 * Writes .xnb content for each GameData type field by field with the Xnb writer, loads it through
 * the matching content reader and asserts that every field comes back. Each chained write sequence
 * therefore also records the order in which its reader consumes fields. Array fields go through
 * Ref(ArrayOf(...)), with each element under its own reader reference, and element readers such as
 * Vector2Reader or SingleReader are declared before the arrays that use them. RunScripts,
 * TestScripts and ParticleEffect build the repeated script and emitter blocks; the particle tests
 * also fire emitters and check the generated positions and velocities. The last test loads one UI
 * canvas from .xnb and from XML and expects the same values from both.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GameData.Tests
{
    /// <summary>
    /// Jobs 1 to 6, 10 and 13: content loaded with ContentManager.Load from .xnb bytes.
    /// </summary>
    public class ContentTests
    {
        /// <summary>
        /// Assembly-qualified element type names handed to ArrayOf for the array fields below.
        /// </summary>
        private static readonly string Vector2Type = "Microsoft.Xna.Framework.Vector2, Microsoft.Xna.Framework";
        private static readonly string RunScriptType = "RunScript.RunScriptData, GameData";
        private static readonly string TestScriptType = "TestScript.TestScriptData, GameData";

        [Fact]
        public void LevelListEntryAndLevelWithEntities()
        {
            // LevelListEntry reads seven strings in the order level, attachment, particle,
            // lighting, routing image, inventory items and goal items, matching the array asserted
            // next.
            GameLevel.LevelListEntry entry = new Xnb(Xnb.Own("GameLevel.LevelListEntryContentReader"))
                .S("Levels/Office", "Attach", "Particles", "Lights", "Routing", "Inventory", "Goals")
                .Load<GameLevel.LevelListEntry>();
            Assert.Equal(new[] { "Levels/Office", "Attach", "Particles", "Lights", "Routing", "Inventory", "Goals" },
                new[] { entry.LevelFilename, entry.AttachmentFilename, entry.ParticleFilename, entry.LightingFilename,
                        entry.RoutingImageFilename, entry.InventoryItemsFilename, entry.GoalItemsFilename });

            // The level header is six strings, the LoadPersonInfo and EnablePauseMenu flags, then
            // the 2 that matches the two entity blocks that follow and Entities.Length.
            Xnb level = new Xnb(Xnb.Own("GameLevel.LevelDataContentReader"))
                .S("save.dat", "Episode 1", "Office", "Indoor", "Common", "Theme").B(false, true).I(2);
            // An entity block runs type, name and file, position, orientation, five state and
            // group strings, the Visible flag, init script, controller and interact distance. The
            // orientation (0,0,0.6,0.8) has unit length, since 0.36+0.64=1.
            level.S("Person", "Bob", "bob.fbx").F(1, 2, 3).F(0, 0, 0.6f, 0.8f)
                .S("BobStates", "BobTextures", "Plain", "People", "BobTalk").B(false).S("Init()", "Walker").F(2.5f);
            // The Desk block shows empty strings are read back as they are where an entity has no
            // file, states, script or controller; (0,0,0,1) is the identity rotation.
            level.S("Prop", "Desk", "").F(4, 5, 6).F(0, 0, 0, 1).S("", "", "", "", "").B(true).S("", "").F(0);
            GameLevel.LevelData data = level.Load<GameLevel.LevelData>();

            Assert.Equal(new[] { "save.dat", "Episode 1", "Office", "Indoor", "Common", "Theme" },
                new[] { data.SaveFileName, data.EpisodeName, data.LevelName, data.EnvironmentType, data.CommonFile, data.MusicName });
            Assert.False(data.LoadPersonInfo);
            Assert.True(data.EnablePauseMenu);
            Assert.Equal(2, data.Entities.Length);
            GameLevel.LevelEntityData bob = data.Entities[0];
            Assert.Equal(new[] { "Person", "Bob", "bob.fbx", "BobStates", "BobTextures", "Plain", "People", "BobTalk", "Init()", "Walker" },
                new[] { bob.EntityType, bob.Name, bob.Filename, bob.AnimationStates, bob.TextureStates, bob.CurTextureState,
                        bob.CollisionGroup, bob.Interactions, bob.InitScript, bob.Controller });
            Assert.Equal(new Vector3(1, 2, 3), bob.Position);
            Assert.Equal(new Quaternion(0, 0, 0.6f, 0.8f), bob.Orientation);
            Assert.False(bob.Visible);
            Assert.Equal(2.5f, bob.InteractDistance);
            // Model is not among the written fields, so a loaded entity leaves it null.
            Assert.Null(bob.Model);
            Assert.Equal("Desk", data.Entities[1].Name);
            Assert.Equal(new Vector3(4, 5, 6), data.Entities[1].Position);
            Assert.True(data.Entities[1].Visible);
        }

        [Fact]
        public void AnimationStateSetWithStates()
        {
            // Each state element goes under its own AnimationStateDataContentReader reference
            // inside the array.
            string state = Xnb.Own("AnimationState.AnimationStateDataContentReader");
            Xnb xnb = new Xnb(Xnb.Own("AnimationState.AnimationStateSetContentReader")).S("Bob")
                .Ref(Xnb.ArrayOf("AnimationState.AnimationStateData, GameData")).U(2);
            // A state is three strings (name, animation, sound), Looping and KeepMemoryResident,
            // the multiplier, then Interactable after the float.
            xnb.Ref(state).S("Idle", "bob_idle", "idle.snd").B(true, false).F(1.5f).B(true);
            xnb.Ref(state).S("Sit", "bob_sit", "").B(false, true).F(0.5f).B(false);
            AnimationState.AnimationStateSet set = xnb.Load<AnimationState.AnimationStateSet>();

            Assert.Equal("Bob", set.Name);
            Assert.Equal(2, set.StateData.Length);
            AnimationState.AnimationStateData idle = set.StateData[0];
            Assert.Equal(new[] { "Idle", "bob_idle", "idle.snd" }, new[] { idle.Name, idle.Animation, idle.SoundFX });
            Assert.Equal(new[] { true, false, true }, new[] { idle.Looping, idle.KeepMemoryResident, idle.Interactable });
            Assert.Equal(1.5f, idle.Multiplier);
            AnimationState.AnimationStateData sit = set.StateData[1];
            Assert.Equal(new[] { "Sit", "bob_sit", "" }, new[] { sit.Name, sit.Animation, sit.SoundFX });
            Assert.Equal(new[] { false, true, false }, new[] { sit.Looping, sit.KeepMemoryResident, sit.Interactable });
            Assert.Equal(0.5f, sit.Multiplier);
        }

        [Fact]
        public void AttachmentSoundEventTextureStateAndPersonInfo()
        {
            // AttachmentData is two strings, name then model.
            Attachment.AttachmentData attachment = new Xnb(Xnb.Own("Attachment.AttachmentDataContentReader"))
                .S("Hat", "hat_model").Load<Attachment.AttachmentData>();
            Assert.Equal("Hat", attachment.Name);
            Assert.Equal("hat_model", attachment.Model);

            // The sound name comes before its delay, here 1500.
            AudioData.SoundEvent sound = new Xnb(Xnb.Own("AudioData.SoundEventContentReader"))
                .S("door").I(1500).Load<AudioData.SoundEvent>();
            Assert.Equal("door", sound.Sound);
            Assert.Equal(1500, sound.Delay);

            // TextureStateData reads its name, the source texture names, the scrolling offsets as
            // a Vector2 array, then the destination names; the values given to Strings come back
            // as string arrays.
            Xnb texture = new Xnb(Xnb.Own("TextureState.TextureStateDataContentReader")).S("Screen").Strings("a.png", "b.png");
            // Vector2Reader is declared before the offsets array, whose four floats make the two
            // offsets (0.5,0) and (0,-1).
            texture.Need(Xnb.Builtin("Vector2Reader"));
            texture.Ref(Xnb.ArrayOf(Vector2Type)).U(2).F(0.5f, 0, 0, -1).Strings("c.png");
            TextureState.TextureStateData state = texture.Load<TextureState.TextureStateData>();
            Assert.Equal("Screen", state.Name);
            Assert.Equal(new[] { "a.png", "b.png" }, state.SourceTextureNames);
            Assert.Equal(new[] { new Vector2(0.5f, 0), new Vector2(0, -1) }, state.ScrollingOffsets);
            Assert.Equal(new[] { "c.png" }, state.DestTextureNames);

            // PersonInfoData reads the dialog text colour first, then an array of skill floats
            // with SingleReader declared ahead of it.
            Xnb person = new Xnb(Xnb.Own("PersonInfo.PersonInfoDataContentReader")).Color(new Color(10, 20, 30, 255));
            person.Need(Xnb.Builtin("SingleReader"));
            person.Ref(Xnb.ArrayOf("System.Single, mscorlib")).U(3).F(0.25f, 0.5f, 1);
            PersonInfo.PersonInfoData info = person.Load<PersonInfo.PersonInfoData>();
            Assert.Equal(new Color(10, 20, 30, 255), info.m_colorDialogText);
            Assert.Equal(new[] { 0.25f, 0.5f, 1f }, info.m_skillsArray);
        }

        [Fact]
        public void InventoryGoalAndScheduleItems()
        {
            // Five strings in the order memory, receive icon, icon, description and interactions.
            InventoryItem.InventoryItemData item = new Xnb(Xnb.Own("InventoryItem.InventoryItemDataContentReader"))
                .S("HasKey", "key_big.png", "key.png", "A brass key", "KeyInteractions").Load<InventoryItem.InventoryItemData>();
            Assert.Equal(new[] { "HasKey", "key_big.png", "key.png", "A brass key", "KeyInteractions" },
                new[] { item.Memory, item.ReceiveIcon, item.Icon, item.Description, item.Interactions });

            GoalItem.GoalItemData goal = new Xnb(Xnb.Own("GoalItem.GoalItemDataContentReader"))
                .S("MetBoss", "Meet the boss").Load<GoalItem.GoalItemData>();
            Assert.Equal("MetBoss", goal.Memory);
            Assert.Equal("Meet the boss", goal.Description);

            // The schedule's Type goes in as the enum's int value between the ID and the pattern
            // string; Visible ends the record.
            ScheduleItem.ScheduleItemData schedule = new Xnb(Xnb.Own("ScheduleItem.ScheduleItemDataContentReader"))
                .S("Lunch").I(7).I((int)ScheduleItem.ScheduleItemData.ItemType.BREAK).S("12:00").B(false).Load<ScheduleItem.ScheduleItemData>();
            Assert.Equal("Lunch", schedule.DisplayText);
            Assert.Equal(7, schedule.ID);
            Assert.Equal(ScheduleItem.ScheduleItemData.ItemType.BREAK, schedule.Type);
            Assert.Equal("12:00", schedule.Pattern);
            Assert.False(schedule.Visible);
        }

        [Fact]
        public void LightSetWithLights()
        {
            string light = Xnb.Own("LightSet.LightDataContentReader");
            // LightSetData reads a name, then an array of lights, each under its own
            // LightDataContentReader reference.
            Xnb xnb = new Xnb(Xnb.Own("LightSet.LightSetDataContentReader")).S("Night")
                .Ref(Xnb.ArrayOf("LightSet.LightData, GameData")).U(2);
            // A light is its type as an int, then colour, direction and position as three floats
            // each; the ambient light still writes zero direction and position, so both lights
            // share one layout.
            xnb.Ref(light).I((int)LightSet.LightData.Type.TYPE_AMBIENT).F(0.1f, 0.1f, 0.2f).F(0, 0, 0).F(0, 0, 0);
            xnb.Ref(light).I((int)LightSet.LightData.Type.TYPE_SPOTLIGHT).F(1, 1, 0.5f).F(0, -1, 0).F(3, 4, 5);
            LightSet.LightSetData set = xnb.Load<LightSet.LightSetData>();

            Assert.Equal("Night", set.Name);
            Assert.Equal(2, set.LightDatas.Length);
            Assert.Equal(LightSet.LightData.Type.TYPE_AMBIENT, set.LightDatas[0].LightType);
            Assert.Equal(new Vector3(0.1f, 0.1f, 0.2f), set.LightDatas[0].Color);
            LightSet.LightData spot = set.LightDatas[1];
            Assert.Equal(LightSet.LightData.Type.TYPE_SPOTLIGHT, spot.LightType);
            Assert.Equal(new[] { new Vector3(1, 1, 0.5f), new Vector3(0, -1, 0), new Vector3(3, 4, 5) },
                new[] { spot.Color, spot.Direction, spot.Position });
        }

        /// <summary>Writes run scripts through ReadObject: From.To.Command(args) as type, from, to, arguments.</summary>
        private static Xnb RunScripts(Xnb xnb, params (RunScript.RunScriptData.ScriptType type, string from, string to, string[] args)[] scripts)
        {
            // The array reference precedes the scripts, each written as type, from, to and
            // argument list. ToString later prints them as From.To.Command(args) and leaves out an
            // empty from or to, as the LoadLevel and Fade cases show.
            xnb.Ref(Xnb.ArrayOf(RunScriptType)).U((uint)scripts.Length);
            foreach (var script in scripts)
            {
                xnb.Ref(Xnb.Own("RunScript.RunScriptDataContentReader")).I((int)script.type).S(script.from, script.to).Strings(script.args);
            }
            return xnb;
        }

        /// <summary>
        /// Writes a one-script array: negation flag, type, an empty from, the to name and the
        /// arguments; a negated script prints with a leading "!".
        /// </summary>
        private static Xnb TestScripts(Xnb xnb, bool negated, TestScript.TestScriptData.ScriptType type, string to, params string[] args)
        {
            return xnb.Ref(Xnb.ArrayOf(TestScriptType)).U(1)
                .Ref(Xnb.Own("TestScript.TestScriptDataContentReader")).B(negated).I((int)type).S("", to).Strings(args);
        }

        [Fact]
        public void ConversationAndInteractionWithResponsesAndScripts()
        {
            // ConversationData reads the option text, then the response array; each response is
            // person, text and script offsets string, followed by its script metadata array, its
            // format offsets string and its format metadata array.
            Xnb xnb = new Xnb(Xnb.Own("Conversation.ConversationDataContentReader")).S("Ask about lunch");
            xnb.Ref(Xnb.ArrayOf("Conversation.ResponseData, GameData")).U(1).Ref(Xnb.Own("Conversation.ResponseDataContentReader"))
                .S("Bob", "Sure, later.", "Lunch_Script");
            // A script metadata element wraps one run script, here Wait with argument 0.1, which
            // prints as "Wait(0.1)" because from and to are empty.
            xnb.Ref(Xnb.ArrayOf("Conversation.ScriptResponseMetaData, GameData")).U(1)
                .Ref(Xnb.Own("Conversation.ScriptResponseMetaDataContentReader"))
                .Ref(Xnb.Own("RunScript.RunScriptDataContentReader")).I((int)RunScript.RunScriptData.ScriptType.Wait).S("", "").Strings("0.1");
            // A format element is its type as an int, a colour and a trailing string.
            xnb.S("Lunch_Format").Ref(Xnb.ArrayOf("Conversation.FormatResponseMetaData, GameData")).U(1)
                .Ref(Xnb.Own("Conversation.FormatResponseMetaDataContentReader"))
                .I((int)Conversation.FormatResponseMetaData.FormatType.TextColor).Color(new Color(255, 0, 0, 255)).S("");
            // After the responses come the link, the run scripts and the test scripts.
            xnb.S("Conversations/Lunch");
            RunScripts(xnb, (RunScript.RunScriptData.ScriptType.PlaySound, "Bob", "Radio", new[] { "song", "2" }));
            TestScripts(xnb, true, TestScript.TestScriptData.ScriptType.HasMemory, "Player", "AteLunch");
            Conversation.ConversationData conversation = xnb.Load<Conversation.ConversationData>();

            Assert.Equal("Ask about lunch", conversation.OptionText);
            Assert.Equal("Conversations/Lunch", conversation.Link);
            Conversation.ResponseData response = Assert.Single(conversation.Response);
            Assert.Equal("Bob", response.Person);
            Assert.Equal("Sure, later.", response.Text);
            Assert.Equal("Lunch_Script", response.ScriptMetaDataCharOffsets);
            Assert.Equal("Lunch_Format", response.FormatMetaDataCharOffsets);
            Assert.Equal("Wait(0.1)", Assert.Single(response.ScriptMetaData).Script.ToString());
            Conversation.FormatResponseMetaData format = Assert.Single(response.FormatMetaData);
            Assert.Equal((int)Conversation.FormatResponseMetaData.FormatType.TextColor, format.Type);
            Assert.Equal(new Color(255, 0, 0, 255), format.Color);
            Assert.Equal("Bob.Radio.PlaySound(song, 2)", Assert.Single(conversation.RunScript).ToString());
            Assert.Equal("!Player.HasMemory(AteLunch)", Assert.Single(conversation.TestScript).ToString());

            // InteractionData reads display text and link, the run and test script arrays, then
            // AutoSelect and Cancellable.
            Xnb interaction = new Xnb(Xnb.Own("Interaction.InteractionDataContentReader")).S("Use the door", "Interactions/Door");
            RunScripts(interaction, (RunScript.RunScriptData.ScriptType.LoadLevel, "", "", new[] { "Street" }),
                                    (RunScript.RunScriptData.ScriptType.Fade, "", "Player", new string[0]));
            TestScripts(interaction, false, TestScript.TestScriptData.ScriptType.IsDestVisible, "Door").B(false, true);
            Interaction.InteractionData data = interaction.Load<Interaction.InteractionData>();

            Assert.Equal("Use the door", data.DisplayText);
            Assert.Equal("Interactions/Door", data.Link);
            Assert.Equal(new[] { "LoadLevel(Street)", "Player.Fade()" }, Array.ConvertAll(data.RunScript, s => s.ToString()));
            Assert.Equal("Door.IsDestVisible()", Assert.Single(data.TestScript).ToString());
            Assert.False(data.AutoSelect);
            Assert.True(data.Cancellable);
        }

        /// <summary>A particle effect whose emitter has the given name and parameters, with a null Effect.</summary>
        private static Xnb ParticleEffect(string emitter, string blend, params string[] parameters)
        {
            // The effect starts with a null Effect, then the emitter: its name, parameter strings
            // and four floats, the minimum and maximum emit delay and then the 3 to 4 speed range
            // checked on emitted velocities. Then come the technique name, max particles,
            // duration, the five velocity floats and the blend state name.
            return new Xnb(Xnb.Own("ParticleEffect.ParticleEffectDataReader")).Null()
                .Ref(Xnb.Own("ParticleEffect.ParticleEmitterDataReader")).S(emitter).Strings(parameters).F(0.1f, 0.2f, 3, 4)
                .S("Smoke").I(50).Time(2)
                .F(0.5f, -1, 1, 2, 3).S(blend);
        }

        [Fact]
        public void ParticleSystemAndEffectMakeTheirEmitter()
        {
            ParticleEffect.ParticleSystemData system = new Xnb(Xnb.Own("ParticleEffect.ParticleSystemDataReader"))
                .S("Chimney", "Effects/Smoke").Load<ParticleEffect.ParticleSystemData>();
            Assert.Equal("Chimney", system.Name);
            Assert.Equal("Effects/Smoke", system.ParticleEffect);

            // Box takes three parameters; "Additive" resolves to the shared BlendState.Additive
            // instance.
            ParticleEffect.ParticleEffectData effect = ParticleEffect("Box", "Additive", "2", "3", "4").Load<ParticleEffect.ParticleEffectData>();
            Assert.Null(effect.ParticleEffect);
            Assert.Equal("Smoke", effect.TechniqueName);
            Assert.Equal(50, effect.MaxParticles);
            Assert.Equal(TimeSpan.FromSeconds(2), effect.Duration);
            Assert.Equal(new[] { 0.5f, -1, 1, 2, 3 }, new[] { effect.EmitterVelocitySensitivity, effect.MinHorizontalVelocity,
                effect.MaxHorizontalVelocity, effect.MinVerticalVelocity, effect.MaxVerticalVelocity });
            Assert.Same(BlendState.Additive, effect.BlendState);
            Assert.IsType<ParticleEffect.BoxParticleEmitter>(effect.Emitter);
            Assert.Equal("Box(2,3,4)", effect.Emitter.ToString());
            Assert.Equal(0.1f, effect.Emitter.MinEmitDelay);
            Assert.Equal(0.2f, effect.Emitter.MaxEmitDelay);

            int emitted = 0;
            // Box(2,3,4) spreads positions over width 2, height 3 and depth 4, centred on X and Z
            // but starting at 0 on Y, so X lies in [-1,1], Y in [0,3] and Z in [-2,2]. X velocity
            // is 0 and Y velocity lies in the 3 to 4 range.
            effect.Emitter.OnEmitParticle += (position, velocity) =>
            {
                emitted++;
                Assert.InRange(position.X, -1, 1);
                Assert.InRange(position.Y, 0, 3);
                Assert.InRange(position.Z, -2, 2);
                Assert.Equal(0, velocity.X);
                Assert.InRange(velocity.Y, 3, 4);
            };
            for (int i = 0; i < 50; i++)
            {
                effect.Emitter.Emit();
            }
            Assert.Equal(50, emitted);

            // Sphere takes one parameter, radius 5; each particle starts on the surface and moves
            // outward along its position direction at a speed of 3 to 4.
            ParticleEffect.BaseParticleEmitter sphere = ParticleEffect("Sphere", "AlphaBlend", "5").Load<ParticleEffect.ParticleEffectData>().Emitter;
            Assert.IsType<ParticleEffect.SphereParticleEmitter>(sphere);
            sphere.OnEmitParticle += (position, velocity) =>
            {
                emitted++;
                Assert.Equal(5, position.Length(), 3);
                Assert.InRange(velocity.Length(), 3 - 1e-4f, 4 + 1e-4f);
                Assert.True(Vector3.Dot(Vector3.Normalize(position), Vector3.Normalize(velocity)) > 0.999f);
            };
            sphere.Emit();
            Assert.Equal(51, emitted);
        }

        [Fact]
        public void ParticleEffectRefusesUnknownNamesAndWrongParameterCounts()
        {
            // The emitter name becomes the type name ParticleEffect.<name>ParticleEmitter, so an
            // unknown name fails with that type in the message.
            Exception unknown = Assert.ThrowsAny<Exception>(() => ParticleEffect("Cone", "Additive", "1").Load<ParticleEffect.ParticleEffectData>());
            Assert.Contains("ParticleEffect.ConeParticleEmitter not found", unknown.Message);
            // A Box given one parameter and a Sphere given two are refused, since they need three
            // and one respectively.
            Exception box = Assert.ThrowsAny<Exception>(() => ParticleEffect("Box", "Additive", "1").Load<ParticleEffect.ParticleEffectData>());
            Assert.Contains("BoxParticleEmitter requires", box.Message);
            Exception sphere = Assert.ThrowsAny<Exception>(() => ParticleEffect("Sphere", "Additive", "1", "2").Load<ParticleEffect.ParticleEffectData>());
            Assert.Contains("SphereParticleEmitter requires", sphere.Message);
            // With a valid Sphere, only the blend name "Opaque" is left to fail, and it throws
            // ArgumentException, while Additive and AlphaBlend load above.
            Assert.Throws<ArgumentException>(() => ParticleEffect("Sphere", "Opaque", "1").Load<ParticleEffect.ParticleEffectData>());
        }

        /// <summary>The canvas that XuiCanvasFromXnb writes, as the XML it is built from.</summary>
        private const string CanvasXml =
            "<XuiCanvas><Properties><Width>640</Width><Height>480</Height></Properties>" +
            "<XuiScene><Properties><Width>600</Width><Height>400</Height><Id>Pause</Id><DefaultFocus>Resume</DefaultFocus>" +
            "<Position>10,20,0</Position><Show>true</Show><Enabled>true</Enabled></Properties>" +
            "<XuiButton><Properties><Width>100</Width><Height>30</Height><Id>Resume</Id><Position>1.5,2,0</Position>" +
            "<NavDown>Quit</NavDown><Text>Resume</Text><Scale>2,2,1</Scale></Properties></XuiButton>" +
            "<XuiText><Properties><Width>200</Width><Height>20</Height><PointSize>12</PointSize><TextStyle>3</TextStyle>" +
            "<Id>Title</Id><Position>0,5,0</Position><Text>Paused</Text><TextColor>White</TextColor></Properties></XuiText>" +
            "<XuiImage><Properties><Height>50</Height><Opacity>0.5</Opacity><SizeMode>1</SizeMode><Id>Logo</Id>" +
            "<Position>3,4,0</Position><ImagePath>logo.png</ImagePath></Properties></XuiImage>" +
            "</XuiScene></XuiCanvas>";

        [Fact]
        public void XuiCanvasFromXnbAndFromXml()
        {
            // Canvas width and height, then the scene count; the scene is id, size, default focus,
            // position, Show and Enabled as strings, then its child count 3.
            Xnb xnb = new Xnb(Xnb.Own("Xui.XuiCanvasContentReader")).F(640, 480).I(1)
                .S("Pause").F(600, 400).S("Resume").F(10, 20, 0).S("true", "true").I(3);
            // Each child starts with its class name and id. A button then has its size, its
            // position, the NavLeft, NavRight, NavUp and NavDown targets and its text, followed by
            // its scale and two more strings the test leaves unchecked.
            xnb.S("CXuiButton", "Resume").F(100, 30).F(1.5f, 2, 0).S("", "", "", "Quit", "Resume").F(2, 2, 1).S("", "");
            // A text element has size, position, text, text colour and drop shadow colour, point
            // size, text style, scale and one more string.
            xnb.S("CXuiText", "Title").F(200, 20).F(0, 5, 0).S("Paused", "White", "").F(12).I(3).F(1, 1, 1).S("");
            // An image has size, position, scale, opacity, size mode, image path and one more
            // string.
            xnb.S("CXuiImage", "Logo").F(60, 50).F(3, 4, 0).F(1, 1, 1).F(0.5f).I(1).S("logo.png", "");
            Xui.CXuiCanvas loaded = xnb.Load<Xui.CXuiCanvas>();
            // The same canvas parsed from CanvasXml with XmlSerializer must match the .xnb load
            // field for field; the XML gives no nav targets, image width or text and image scale,
            // yet both canvases are expected to report empty navs, width 60 and unit scale.
            Xui.CXuiCanvas parsed = (Xui.CXuiCanvas)new XmlSerializer(typeof(Xui.CXuiCanvas)).Deserialize(new StringReader(CanvasXml));

            foreach (Xui.CXuiCanvas canvas in new[] { loaded, parsed })
            {
                Assert.Equal(640, canvas.Properties.Width);
                Assert.Equal(480, canvas.Properties.Height);
                Xui.CXuiCanvas.CXuiScene scene = Assert.Single(canvas.XuiScene);
                Assert.Equal(new[] { "Pause", "Resume", "true", "true" },
                    new[] { scene.Properties.Id, scene.Properties.DefaultFocus, scene.Properties.Show, scene.Properties.Enabled });
                Assert.Equal(new Vector2(600, 400), new Vector2(scene.Properties.Width, scene.Properties.Height));
                // Positions come from strings such as "10,20,0" in the XML and are compared
                // through the Vector property.
                Assert.Equal(new Vector3(10, 20, 0), scene.Properties.Position.Vector);
                // objArray keeps the scene's children in written order: button, text, image.
                Assert.Equal(3, scene.objArray.Length);

                var button = Assert.IsType<Xui.CXuiCanvas.CXuiScene.CXuiButton>(scene.objArray[0]).Properties;
                Assert.Equal(new[] { "Resume", "", "", "", "Quit", "Resume" },
                    new[] { button.Id, button.NavLeft, button.NavRight, button.NavUp, button.NavDown, button.Text });
                Assert.Equal(new Vector2(100, 30), new Vector2(button.Width, button.Height));
                Assert.Equal(new Vector3(1.5f, 2, 0), button.Position.Vector);
                Assert.Equal(new Vector3(2, 2, 1), button.Scale.Vector);

                var text = Assert.IsType<Xui.CXuiCanvas.CXuiScene.CXuiText>(scene.objArray[1]).Properties;
                Assert.Equal(new[] { "Title", "Paused", "White", "" }, new[] { text.Id, text.Text, text.TextColor, text.DropShadowColor });
                Assert.Equal(new Vector3(200, 20, 12), new Vector3(text.Width, text.Height, text.PointSize));
                Assert.Equal(3, text.TextStyle);
                Assert.Equal(new Vector3(0, 5, 0), text.Position.Vector);
                Assert.Equal(Vector3.One, text.Scale.Vector);

                var image = Assert.IsType<Xui.CXuiCanvas.CXuiScene.CXuiImage>(scene.objArray[2]).Properties;
                Assert.Equal(new[] { "Logo", "logo.png" }, new[] { image.Id, image.ImagePath });
                Assert.Equal(new Vector3(60, 50, 0.5f), new Vector3(image.Width, image.Height, image.Opacity));
                Assert.Equal(1, image.SizeMode);
                Assert.Equal(new Vector3(3, 4, 0), image.Position.Vector);
                Assert.Equal(Vector3.One, image.Scale.Vector);
            }
        }
    }
}
