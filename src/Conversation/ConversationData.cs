using Localization;
using Microsoft.Xna.Framework.Content;
using RunScript;
using System;
using TestScript;

namespace Conversation
{
    /// <summary>
    /// Conversation data is in the form of an ordered array of ResponseData with corresponding
    /// MetaData (RunScript, TestScript)
    /// </summary>
    public class ConversationData
    {
        private string m_strOptionText = string.Empty;
        private ResponseData[] m_responseArray;
        private string m_strLinkFile = string.Empty;
        private RunScriptData[] m_runScriptArray;
        private TestScriptData[] m_testScriptArray;

        /// <summary>
        /// Sets the option text literal string for this option in the NPC conversation dialogue
        /// </summary>
        [ LocalizableString( ExcludeRegexString = "#.+#" ) ]
        [ ContentSerializer( Optional = true ) ]
        public string OptionText
        {
            get { return m_strOptionText; }
            set { m_strOptionText = value; }
        }

        [LocalizableString()]
        [ ContentSerializer( Optional = true, ElementName = "Response" ) ]
        internal string[] ResponseInternal
        {
            // The XML holds each response as a "Person:text#tag#" string. Converting it rebuilds
            // the tags, with generated pauses included.
            get { return ResponseData.ConvertToStringArray( m_responseArray ); }
            // Parsing each string regenerates the implied pauses and em-dash tags from the text.
            set { m_responseArray = ResponseData.ConvertToResponseArray( value ); }
        }

        /// <summary>
        /// Responses given when this reply option is chosen - each written as "Person:Response"
        /// </summary>
        [ ContentSerializerIgnore ]
        public ResponseData[] Response
        {
            get { return m_responseArray; }
            set { m_responseArray = value; }
        }

        /// <summary>
        /// Name of another conversation file linked to from this option
        /// </summary>
        [ContentSerializer( Optional = true )]
        public string Link
        {
            get { return m_strLinkFile; }
            set { m_strLinkFile = value; }
        }

        /// <summary>
        /// Scripts to run when this conversation is chosen
        /// </summary>
        [ ContentSerializer( Optional = true, ElementName = "RunScript" ) ]
        internal string[] RunScriptInternal
        {
            // The same string round trip as the responses, for the script arrays.
            get { return global::RunScript.RunScriptData.ConvertToStringArray( m_runScriptArray ); }
            set { m_runScriptArray = global::RunScript.RunScriptData.ConvertToRunScriptArray( value ); }
        }

        /// <summary>
        /// Array of RunScriptData associated with the OptionText
        /// </summary>
        [ ContentSerializerIgnore ]
        public RunScriptData[] RunScript
        {
            get { return m_runScriptArray; }
            set { m_runScriptArray = value; }
        }

        /// <summary>
        /// Test expressions to test against when deciding to display this conversation option
        /// </summary>
        [ ContentSerializer( Optional = true, ElementName = "TestScript" ) ]
        internal string[] TestScriptInternal
        {
            get { return global::TestScript.TestScriptData.ConvertToStringArray(m_testScriptArray); }
            set { m_testScriptArray = global::TestScript.TestScriptData.ConvertToTestScriptArray(value); }
        }

        /// <summary>
        /// Array of TestScriptData associated with the OptionText
        /// </summary>
        [ ContentSerializerIgnore ]
        public TestScriptData[] TestScript
        {
            get { return m_testScriptArray; }
            set { m_testScriptArray = value; }
        }
    }
}
