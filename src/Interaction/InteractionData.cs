using Microsoft.Xna.Framework.Content;

namespace Interaction
{
    /// <summary>
    /// Data to populate interaction
    /// </summary>
    public class InteractionData
    {
        private string m_strDisplayText = string.Empty;
        private string m_strLink = string.Empty;
        /// <summary>
        /// Both flags default to true, which is what applies when the content omits them.
        /// </summary>
        private bool m_bAutoSelect = true;
        private bool m_bCancellable = true;

        /// <summary>
        /// Both script arrays are stored here and exposed twice: as typed arrays for code and as
        /// string arrays for the serializer.
        /// </summary>
        private global::RunScript.RunScriptData[] m_runScriptArray;
        private global::TestScript.TestScriptData[] m_testScriptArray;

        /// <summary>
        /// Text to display within the interaction UI
        /// </summary>
        [Localization.LocalizableString(ExcludeRegexString="#.+#")]
        [ContentSerializer(Optional=true)]
        public string DisplayText
        {
            get { return m_strDisplayText; }
            set { m_strDisplayText = value; }
        }

        /// <summary>
        /// Content Path for the next interaction within the chain
        /// </summary>
        [ContentSerializer(Optional=true)]
        public string Link
        {
            get { return m_strLink; }
            set { m_strLink = value; }
        }

        /// <summary>
        /// Serializer-facing view written as "RunScript"; each get rebuilds the string array from
        /// the typed scripts and each set replaces them.
        /// </summary>
        [ContentSerializer(Optional = true, ElementName = "RunScript")]
        internal string[] RunScriptInternal
        {
            get { return global::RunScript.RunScriptData.ConvertToStringArray(m_runScriptArray); }
            set { m_runScriptArray = global::RunScript.RunScriptData.ConvertToRunScriptArray(value); }
        }

        /// <summary>
        /// Script to be processed, changing object states in the world.
        /// </summary>
        [ContentSerializerIgnore]
        public global::RunScript.RunScriptData[] RunScript
        {
            get { return m_runScriptArray; }
            set { m_runScriptArray = value; }
        }

        /// <summary>
        /// Same string round trip as RunScriptInternal, stored under the element name "TestScript".
        /// </summary>
        [ContentSerializer(Optional = true, ElementName = "TestScript")]
        internal string[] TestScriptInternal
        {
            get { return global::TestScript.TestScriptData.ConvertToStringArray(m_testScriptArray); }
            set { m_testScriptArray = global::TestScript.TestScriptData.ConvertToTestScriptArray(value); }
        }

        /// <summary>
        /// Script to test whether this interaction should be activated or not.
        /// </summary>
        [ContentSerializerIgnore]
        public global::TestScript.TestScriptData[] TestScript
        {
            get { return m_testScriptArray; }
            set { m_testScriptArray = value; }
        }

        /// <summary>
        /// Whether to auto-select the first interaction (index 0).
        /// </summary>
        [ContentSerializer(Optional=true)]
        public bool AutoSelect
        {
            get { return m_bAutoSelect; }
            set { m_bAutoSelect = value; }
        }

        /// <summary>
        /// Whether to allow the player to cancel out of this interaction
        /// </summary>
        [ContentSerializer(Optional=true)]
        public bool Cancellable
        {
            get { return m_bCancellable; }
            set { m_bCancellable = value; }
        }
    }
}
