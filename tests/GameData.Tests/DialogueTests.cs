/*
 * Exercises dialogue parsing round trips and their localization data. ResponseData splits a
 * "Person:text" line into plain text plus pause and format markers, recorded by character index
 * into that text, and writes the line back with generated pauses added. ConversationData and
 * InteractionData parse their string arrays into typed script data on set and write them back on
 * get. The localization tests encode marker offsets as Base64 bytes stored under resource keys,
 * then read them back through a ResourceManager to replace the characters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Conversation;
using Interaction;
using Localization;
using RunScript;
using TestScript;
using Xunit;

namespace GameData.Tests
{
    /// <summary>
    /// Jobs 7, 8 and 9: authored responses and scripts parsed from text and written back, and
    /// their localization.
    /// </summary>
    public class DialogueTests
    {
        /// <summary>
        /// Builds a fresh ResponseData for each line, so no test sees state left by another.
        /// </summary>
        private static ResponseData Parse(string strValue)
        {
            ResponseData response = new ResponseData();
            response.Initialize(strValue);
            return response;
        }

        [Fact]
        public void ResponseParsesWritesBackAndStripsGeneratedMetaData()
        {
            ResponseData response = Parse("Bob: Hello, Mr. Smith. It costs $3.50 today! He said \"Go.\" Then left\u2014" +
                "#TextColor(255,0,0)#fast#TextDefault()#, #TextItalic()#softly#TextDefault()##TextImage(icon)# #Box.PlaySound(ding)#a ## sign?");

            Assert.Equal("Bob", response.Person);
            Assert.Equal("Hello, Mr. Smith. It costs $3.50 today! He said \"Go.\" Then left\u2014fast, softly a # sign?", response.Text);
            // Each index counts plain-text characters before the marker. For example, "Hello,"
            // puts the comma at 5, so its 0.1 pause sits at 6. "Mr." and "$3.50" get no pause. The
            // stop inside "Go." gets its pause after the closing quote, at 53.
            Assert.Equal(new[] { "6 Wait(0.1)", "17 Wait(0.3)", "39 Wait(0.3)", "53 Wait(0.3)", "69 Wait(0.1)", "77 Box.PlaySound(ding)" },
                Array.ConvertAll(response.ScriptMetaData, s => s.Character + " " + s.Script));
            // Script tags such as Box.PlaySound go to ScriptMetaData, and only format tags land
            // here. A generated TextEmDash follows the em dash, sharing index 64 with the colour
            // tag written there.
            Assert.Equal(new[] { "64 TextColor(255,0,0)", "64 TextEmDash()", "68 TextDefault()", "70 TextItalic()", "76 TextDefault()", "76 TextImage(icon)" },
                Array.ConvertAll(response.FormatMetaData, f => f.Character + " " + f));
            Assert.Equal(new Microsoft.Xna.Framework.Color(255, 0, 0, 255), response.FormatMetaData[0].Color);
            Assert.Equal("icon", response.FormatMetaData[5].StringParam);
            // ToString drops the space after "Bob:", puts each pause before the following space,
            // and keeps "##" as the escape for a literal "#".
            Assert.Equal("Bob:Hello,#Wait(0.1)# Mr. Smith.#Wait(0.3)# It costs $3.50 today!#Wait(0.3)# He said \"Go.\"#Wait(0.3)# " +
                "Then left\u2014#TextColor(255,0,0)##TextEmDash()#fast#TextDefault()#,#Wait(0.1)# " +
                "#TextItalic()#softly#TextDefault()##TextImage(icon)# #Box.PlaySound(ding)#a ## sign?", response.ToString());

            response.RemoveTextBasedMetaData();
            // After the strip, the expected string no longer has the comma pauses, the plain-stop
            // pauses or the em-dash marker. The pause after the quoted stop is still there.
            Assert.Equal("Bob:Hello, Mr. Smith. It costs $3.50 today! He said \"Go.\"#Wait(0.3)# Then left\u2014#TextColor(255,0,0)#fast" +
                "#TextDefault()#, #TextItalic()#softly#TextDefault()##TextImage(icon)# #Box.PlaySound(ding)#a ## sign?", response.ToString());
        }

        [Fact]
        public void ResponseEdgeCases()
        {
            // No person; a stop followed only by a closing quote ends the line; a hand-written
            // pause beside a generated one survives the strip; an unclosed tag stays as text.
            ResponseData response = Parse("Stop.#Wait(0.3)# Go.\"");
            Assert.Null(response.Person);
            // Both entries sit at 5: the hand-written Wait(0.3) and the one generated after
            // "Stop.".
            Assert.Equal(new[] { 5, 5 }, Array.ConvertAll(response.ScriptMetaData, s => s.Character));
            response.RemoveTextBasedMetaData();
            // With no person, the line is written back with an empty name before the colon.
            Assert.Equal(":Stop.#Wait(0.3)# Go.\"", response.ToString());

            Assert.Equal("Hi there", Parse("Ann:Hi #there").Text);
            // A tag that is neither a format nor a known script is refused.
            Assert.Throws<ArgumentException>(() => Parse("Ann:Hi #Dance()#"));
        }

        [Fact]
        public void ConversationAndInteractionStringArrayViews()
        {
            ConversationData conversation = new ConversationData();
            // Setting an Internal array parses each string at once. Reading it back rebuilds the
            // strings from the parsed data.
            conversation.ResponseInternal = new[] { "Bob:Yes, sir.", "Ann:#TextItalic()#No#TextDefault()#" };
            conversation.RunScriptInternal = new[] { "Player.Box.PlaySound(ding, 2)" };
            conversation.TestScriptInternal = new[] { "!HasMemory(Key)" };

            Assert.Equal(new[] { "Bob", "Ann" }, Array.ConvertAll(conversation.Response, r => r.Person));
            Assert.Equal("Yes, sir.", conversation.Response[0].Text);
            // The write-back includes the pause generated after "Yes,", so it does not match the
            // strings that were set.
            Assert.Equal(new[] { "Bob:Yes,#Wait(0.1)# sir.", "Ann:#TextItalic()#No#TextDefault()#" }, conversation.ResponseInternal);
            Assert.Equal(RunScriptData.ScriptType.PlaySound, (RunScriptData.ScriptType)conversation.RunScript[0].Type);
            Assert.Equal(new[] { "Player.Box.PlaySound(ding, 2)" }, conversation.RunScriptInternal);
            Assert.True(conversation.TestScript[0].Negated);
            Assert.Equal(new[] { "!HasMemory(Key)" }, conversation.TestScriptInternal);

            InteractionData interaction = new InteractionData();
            interaction.RunScriptInternal = new[] { "LoadLevel(Street)", "Door.Fade()" };
            // An empty array is expected to leave both the parsed and the string views null.
            interaction.TestScriptInternal = new string[0];
            Assert.Equal("Door", interaction.RunScript[1].ToEntity);
            Assert.Equal(new[] { "LoadLevel(Street)", "Door.Fade()" }, interaction.RunScriptInternal);
            Assert.Null(interaction.TestScript);
            Assert.Null(interaction.TestScriptInternal);
        }

        [Fact]
        public void RunAndTestScriptsParseAndWriteBack()
        {
            RunScriptData run = new RunScriptData();
            // Spaces around arguments are trimmed, and ToString rejoins them with ", ".
            run.Initialize("Player.Box.PlaySound( ding , 2 )");
            Assert.Equal(("Player", "Box", RunScriptData.ScriptType.PlaySound), (run.FromEntity, run.ToEntity, (RunScriptData.ScriptType)run.Type));
            Assert.Equal(new[] { "ding", "2" }, run.Arguments);
            Assert.Equal("Player.Box.PlaySound(ding, 2)", run.ToString());
            run = new RunScriptData();
            run.Initialize("Box.Fade()");
            // With only one dotted prefix, the name is taken as ToEntity and FromEntity is the
            // empty string.
            Assert.Equal(("", "Box"), (run.FromEntity, run.ToEntity));
            Assert.Empty(run.Arguments);
            Assert.Equal("Box.Fade()", run.ToString());

            TestScriptData test = new TestScriptData();
            test.Initialize("!Player.Box.IsDestName(Box, 2)");
            Assert.True(test.Negated);
            Assert.Equal(("Player", "Box", TestScriptData.ScriptType.IsDestName), (test.FromEntity, test.ToEntity, (TestScriptData.ScriptType)test.Type));
            Assert.Equal(new[] { "Box", "2" }, test.Arguments);
            Assert.Equal("!Player.Box.IsDestName(Box, 2)", test.ToString());
            // Reusing the instance shows that Initialize resets Negated. The write-back then
            // expects "Player" and "Box" where the input named no entities.
            test.Initialize("HasMemory(Key)");
            Assert.False(test.Negated);
            Assert.Equal("Player.Box.HasMemory(Key)", test.ToString());

            // Unknown script names are refused with ArgumentException for both kinds.
            Assert.Throws<ArgumentException>(() => new RunScriptData().Initialize("Box.Dance()"));
            Assert.Throws<ArgumentException>(() => new TestScriptData().Initialize("!IsDancing()"));
        }

        private static LocalizableString Attribute(Type type, string property)
        {
            // Searches non-public instance properties too. The helper yields null when the
            // property has no LocalizableString attribute.
            return type.GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetCustomAttribute<LocalizableString>();
        }

        [Fact]
        public void LocalizableStringAttributesNameTheirConverterCharSetAndExclusion()
        {
            Assert.Equal(typeof(ResponseStringLocalizableCharSet), Attribute(typeof(ResponseData), "Text").CharSet);
            Assert.Equal(typeof(ScriptMetaDataLocalizableConverter), Attribute(typeof(ResponseData), "ScriptMetaData").Converter);
            Assert.Equal(typeof(FormatMetaDataLocalizableConverter), Attribute(typeof(ResponseData), "FormatMetaData").Converter);
            // ResponseInternal carries the attribute but names no converter.
            Assert.Null(Attribute(typeof(ConversationData), "ResponseInternal").Converter);
            Assert.Equal("#.+#", Attribute(typeof(ConversationData), "OptionText").ExcludeRegexString);
            Assert.Equal("#.+#", Attribute(typeof(InteractionData), "DisplayText").ExcludeRegexString);
            // "#.+#" is greedy, so it removes everything from the first "#" to the last and leaves
            // both spaces around the tag.
            Assert.Equal("Open  now", Attribute(typeof(InteractionData), "DisplayText").ExcludeRegex.Replace("Open #Wait(1)# now", ""));
        }

        [Fact]
        public void ResponseCharSetsSplitRegularAndItalicCharacters()
        {
            ResponseData response = Parse("Ann:ab#TextItalic()#cd#TextDefault()#ef");
            // Characters between TextItalic and TextDefault are collected apart from the rest,
            // presumably so italic glyphs can be built separately.
            LocalizableCharSetReturn charSets = ResponseStringLocalizableCharSet.GetCharSets(response, typeof(ResponseData).GetProperty("Text"), response.Text);
            Assert.Equal("abef", charSets.Chars);
            Assert.Equal("cd", charSets.CharsItalic);
        }

        /// <summary>A ResourceManager over a fixed table, as a game's localized string table.</summary>
        private sealed class StringTable : ResourceManager
        {
            private readonly Dictionary<string, string> m_strings;

            public StringTable(Dictionary<string, string> strings)
            {
                m_strings = strings;
            }

            /// <summary>
            /// Ignores the culture and returns null for an unknown key, which lets the tests
            /// exercise the missing-key path.
            /// </summary>
            public override string GetString(string name, CultureInfo culture)
            {
                string value;
                return m_strings.TryGetValue(name, out value) ? value : null;
            }
        }

        [Fact]
        public void OffsetsAreLocalizedAsBase64AndRestored()
        {
            ResponseData response = Parse("Ann:Well, go#TextItalic()#now#TextDefault()#!");
            // "Well, gonow!" has its comma at 4, so the pause is at 5. The italic run starts at 8
            // and ends at 11. The final "!" ends the line and adds no pause.
            LocalizableConverterReturn script = ScriptMetaDataLocalizableConverter.ConvertToLocalizedString("Line1_Script", response, response.ScriptMetaData);
            LocalizableConverterReturn format = FormatMetaDataLocalizableConverter.ConvertToLocalizedString("Line1_Format", response, response.FormatMetaData);
            // Each offset is written as a single byte, so the resource string is that byte array
            // in Base64.
            Assert.Equal(Convert.ToBase64String(new byte[] { 5 }), script.Text);
            Assert.Equal(Convert.ToBase64String(new byte[] { 8, 11 }), format.Text);
            Assert.False(script.AddToCharSet || format.AddToCharSet);
            // The converters store their resource keys on the response, to be resolved later by
            // InitializeLocalizedCharOffsets.
            Assert.Equal(("Line1_Script", "Line1_Format"), (response.ScriptMetaDataCharOffsets, response.FormatMetaDataCharOffsets));

            ScriptResponseMetaData[] far = { new ScriptResponseMetaData(256, response.ScriptMetaData[0].Script) };
            // An offset of 256 no longer fits a byte. Assert.Throws requires exactly
            // System.Exception here, not a subclass.
            Assert.Throws<Exception>(() => ScriptMetaDataLocalizableConverter.ConvertToLocalizedString("Far", response, far));
            FormatResponseMetaData[] farFormat = { new FormatResponseMetaData(0, 256) };
            Assert.Throws<Exception>(() => FormatMetaDataLocalizableConverter.ConvertToLocalizedString("Far", response, farFormat));

            Dictionary<string, string> strings = new Dictionary<string, string>
            {
                { "Line1_Script", Convert.ToBase64String(new byte[] { 2 }) },
                { "Line1_Format", Convert.ToBase64String(new byte[] { 3, 6 }) },
            };
            // Looks up both keys, decodes the bytes and overwrites each marker's Character in
            // order.
            response.InitializeLocalizedCharOffsets(new StringTable(strings), CultureInfo.InvariantCulture);
            Assert.Equal(2, response.ScriptMetaData[0].Character);
            Assert.Equal(new[] { 3, 6 }, Array.ConvertAll(response.FormatMetaData, f => f.Character));
            // The key is cleared once its offsets are applied.
            Assert.Null(response.ScriptMetaDataCharOffsets);

            response.ScriptMetaDataCharOffsets = "Line1_Script";
            response.FormatMetaDataCharOffsets = "Missing";
            // A null lookup raises an exception whose message names the missing key.
            Exception missing = Assert.Throws<Exception>(() => response.InitializeLocalizedCharOffsets(new StringTable(strings), CultureInfo.InvariantCulture));
            Assert.Contains("Missing", missing.Message);

            strings["Line1_Script"] = Convert.ToBase64String(new byte[] { 1, 2 });
            Exception count = Assert.Throws<Exception>(() => response.InitializeLocalizedCharOffsets(new StringTable(strings), CultureInfo.InvariantCulture));
            // Two decoded offsets for one script marker are refused with this count message.
            Assert.StartsWith("Incorrect number of offsets 2 instead of 1", count.Message);
        }
    }
}
