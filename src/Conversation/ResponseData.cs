using Localization;
using Microsoft.Xna.Framework;
using RunScript;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;

namespace Conversation
{
	#region ResponseData

	/// <summary>
	/// Holds one spoken line: the speaker, the plain text with all '#' tags removed, and the script
	/// and format tags as character offsets into that plain text.
	/// </summary>
	public class ResponseData
	{
		/// <summary>
		/// This Script and its character offset are added after any of the FULLSTOP_CHARS that is not at
		/// the end of a response.
		/// </summary>
		internal const string FULLSTOP_SCRIPT = "Wait(0.3)";

		/// <summary>
		/// Characters after which the FULLSTOP_SCRIPT is added.
		/// </summary>
		internal const string FULLSTOP_CHARS = ".!?";


		/// <summary>
		/// This Script and its character offset are added after any of the HALFSTOP_CHARS that is not at
		/// the end of a response.
		/// </summary>
		internal const string HALFSTOP_SCRIPT = "Wait(0.1)";

		/// <summary>
		/// Characters after which the HALFSTOP_SCRIPT is added.
		/// </summary>
		internal const string HALFSTOP_CHARS = ",";

		// private members
		private string m_strPerson = string.Empty;
		/// <summary>
		/// Text and both metadata arrays must stay in step: every Character offset indexes into
		/// this string, so editing the text without rebuilding the arrays breaks InterleaveMetaData
		/// and RemoveTextBasedMetaData.
		/// </summary>
		private string m_strText = string.Empty;
        private ScriptResponseMetaData[] m_scriptMetaDataArray;
        private FormatResponseMetaData[] m_formatMetaDataArray;
        /// <summary>
        /// Contains the character offsets for the ScriptMetaData
        /// Only used at runtime
        /// </summary>
        internal string m_scriptMetaDataCharOffsets;
        /// <summary>
        /// Contains the character offsets for the FormatMetaData
        /// Only used at runtime
        /// </summary>
        internal string m_formatMetaDataCharOffsets;
        // set the in-line meta data's character offsets from the base64 string
        public void InitializeLocalizedCharOffsets( System.Resources.ResourceManager stringManager, System.Globalization.CultureInfo culture )
        {
            // Both resource keys must be present; if either is null nothing is touched and the
            // offsets read from content stay in use.
            if ( null == m_scriptMetaDataCharOffsets || null == m_formatMetaDataCharOffsets )
                return;

            string OffsetBase64 = stringManager.GetString( m_scriptMetaDataCharOffsets, culture );
            if ( null == OffsetBase64 )
                throw new Exception( "Failed to load script meta data offset string:\n    " + m_scriptMetaDataCharOffsets );

            // Each decoded byte is one offset, so localized offsets are limited to 0..255
            // characters; a longer translated line cannot place a tag past character 255.
            byte[] OffsetArray = Convert.FromBase64String( OffsetBase64 );
            // One byte per tag is required; a count mismatch means the localized string and the
            // tag array no longer match and loading stops.
            if ( OffsetArray.Length != m_scriptMetaDataArray.Length )
                throw new Exception( "Incorrect number of offsets " + OffsetArray.Length + " instead of " + m_scriptMetaDataArray.Length + " in offset string:\n    " + m_scriptMetaDataCharOffsets );

            int iIndex = 0;
            foreach ( ScriptResponseMetaData MetaData in m_scriptMetaDataArray )
            {
                MetaData.Character = OffsetArray[ iIndex ];
                iIndex++;
            }
            
            OffsetBase64 = stringManager.GetString( m_formatMetaDataCharOffsets, culture );
            if ( null == OffsetBase64 )
                throw new Exception( "Failed to load script meta data offset string:\n    " + m_formatMetaDataCharOffsets );

            OffsetArray = Convert.FromBase64String( OffsetBase64 );
            if ( OffsetArray.Length != m_formatMetaDataArray.Length )
                throw new Exception( "Incorrect number of offsets " + OffsetArray.Length + " instead of " + m_formatMetaDataArray.Length + " in offset string:\n    " + m_formatMetaDataCharOffsets );

            iIndex = 0;
            foreach ( FormatResponseMetaData MetaData in m_formatMetaDataArray )
            {
				MetaData.Character = OffsetArray[ iIndex ];
                iIndex++;
            }
            // Cleared so a second call returns early instead of reapplying offsets for another
            // culture over these ones.
            m_scriptMetaDataCharOffsets = null;
            m_formatMetaDataCharOffsets = null;
           
        }


		/// <summary>
		/// Who should be saying this dialogue
		/// </summary>
		public string Person
		{
			get { return m_strPerson; }
			set { m_strPerson = value; }
        }

        /// <summary>
		/// The text to be displayed as the response by the responder
		/// NOTE: This contains no meta data in the string.
		/// </summary>
		[ Localization.LocalizableString( CharSet = typeof( ResponseStringLocalizableCharSet ) ) ]
		public string Text
		{
			get { return m_strText; }
			set { m_strText = value; }
		}

        internal string ScriptMetaDataCharOffsets
        {
            get { return m_scriptMetaDataCharOffsets; }
            set { m_scriptMetaDataCharOffsets = value; }
        }

        [Localization.LocalizableString( Converter = typeof( ScriptMetaDataLocalizableConverter ) )]
        public ScriptResponseMetaData[] ScriptMetaData
        {
            get { return m_scriptMetaDataArray; }
            set { m_scriptMetaDataArray = value; }
        }

        internal string FormatMetaDataCharOffsets
        {
            get { return m_formatMetaDataCharOffsets; }
            set { m_formatMetaDataCharOffsets = value; }
        }
        [Localization.LocalizableString( Converter = typeof( FormatMetaDataLocalizableConverter ) )]
        public FormatResponseMetaData[] FormatMetaData
        {
            get { return m_formatMetaDataArray; }
            set { m_formatMetaDataArray = value; }
        }

		// methods

		/// <summary>
		/// This is used to get the complete string that's in the XML input file
		/// </summary>
		public override string ToString()
		{
			// Round trip of Initialize: "Person:" followed by the text with '#' tags put back and
			// literal '#' doubled. A null Person comes out as an empty name before the colon.
			return m_strPerson + ":" + InterleaveMetaData();
		}
	
		// internal methods

		/// <summary>
		/// Converts the given String from the XML into into the seperate ResponseData so it can be written out
		/// into a compiled .xnb format by setting them into the public properties. Used for reading from the
		/// XML only.
		/// </summary>
		/// <param name="strValue">The String representation to convert</param>
		internal void Initialize( string strValue )
		{
			// Read response "Person:I told you to eat your food!"
			// Split off the person
			ExtractDialogPerson( strValue );

			// New MetaData:
			List<FormatResponseMetaData> listFormatMetaData = new List<FormatResponseMetaData>();
			List<ScriptResponseMetaData> listScriptMetaData = new List<ScriptResponseMetaData>();

			// extract the meta data enclosed in '#' characters
			ExtractMetaData( ref m_strText, listFormatMetaData, listScriptMetaData );

			// The arrays end up sorted by Character because ExtractMetaData sorts both lists
			// before returning.
			m_formatMetaDataArray = listFormatMetaData.ToArray();
			m_scriptMetaDataArray = listScriptMetaData.ToArray();
		}



		/// <summary>
		/// Convert from ResponseData to array of string to make it easier for the XmlSerializer to output
		/// </summary>
		/// <param name="responseArray">ResponseData array to convert</param>
		/// <returns>The converted array of strings</returns>
		internal static string[] ConvertToStringArray( ResponseData[] responseArray )
		{
			string[] strArray = new string[ responseArray.Length ];
			int iIndex = 0;
			foreach ( ResponseData response in responseArray )
			{
				strArray[ iIndex ] = response.ToString();
				iIndex++;
			}

			return strArray;
		}

		/// <summary>
		/// Convert from an array of String back to an array of ResponseData
		/// </summary>
		/// <param name="strArray">String array to convert</param>
		/// <returns>ResponseData array of converted string array</returns>
		internal static ResponseData[] ConvertToResponseArray( string[] strArray )
		{
			ResponseData[] responseArray = new ResponseData[ strArray.Length ];
			int iIndex = 0;
			foreach ( string str in strArray )
			{
				responseArray[ iIndex ] = new ResponseData();
				responseArray[ iIndex ].Initialize( str );
				iIndex++;
			}

			return responseArray;
		}

		/// <summary>
		/// Takes the given string and removes whitespace lines around the outside
		/// </summary>
		/// <param name="strText">string to remove whitespace lines from</param>
		/// <returns>string with whitespace lines removed</returns>
		internal string StripWhitespaceLines( string strText )
		{
			// Strip the whitespace from each line
			string[] astrLines;
			// Each line is trimmed separately and rejoined with "\n", so "\r\n" endings become
			// "\n" and blank lines at the start and end are dropped. Blank lines in the middle
			// stay.
			astrLines = strText.Split( "\n".ToCharArray() );
			strText = string.Empty;
			foreach ( string line in astrLines )
			{
				strText += line.Trim( " \t\n\r".ToCharArray() ) + "\n";
			}
			strText = strText.Trim( " \t\n\r".ToCharArray() );

			return strText;
		}

		/// <summary>
		/// Grabs the dialog person's name from the input string
		/// </summary>
		/// <param name="strInput">Input dialogue string</param>
		internal void ExtractDialogPerson( string strInput )
		{
			int iColonIndex = strInput.IndexOf( ':' );
			// A colon at index 0, or no colon, gives a null Person and the whole string as Text,
			// so ":Hi" keeps the leading colon in the text.
			if ( iColonIndex > 0 )
			{
				m_strPerson = strInput.Substring( 0, iColonIndex ).Trim();
				m_strText = strInput.Substring( iColonIndex + 1 ).Trim();
			}
			else
			{
				m_strPerson = null;
				m_strText = strInput.Trim();
			}

			m_strText = StripWhitespaceLines( m_strText );
		}

		/// <summary>
		/// Removes the implied fullstop and halfstop scripts that were generated from the text, along with
		/// the em-dash format data.
		/// </summary>
		internal void RemoveTextBasedMetaData()
		{
			List<ScriptResponseMetaData> listScriptMetaData = new List<ScriptResponseMetaData>();
			List<FormatResponseMetaData> listFormatMetaData = new List<FormatResponseMetaData>();
			ScriptResponseMetaData LastScriptMetaData = null;

			foreach ( ScriptResponseMetaData metaData in m_scriptMetaDataArray )
			{
				// Only the first tag at each character offset can be treated as an implied pause.
				// A second tag at the same offset is always kept, so a pause written by hand next
				// to a generated one survives.
				if ( ( null == LastScriptMetaData ) || ( LastScriptMetaData.Character != metaData.Character ) )
				{
					// Offset 0 has no preceding character to test, so a tag there is always kept.
					if ( metaData.Character > 0 )
					{
						switch ( metaData.Script.ToString() )
						{
						case FULLSTOP_SCRIPT:
							// A wait is treated as generated only when it directly follows a stop
							// character. The same script elsewhere was written by hand and is
							// kept.
							if ( FULLSTOP_CHARS.IndexOf( m_strText[ metaData.Character - 1 ] ) >= 0 )
							{
								LastScriptMetaData = metaData;
							}
							else
							{
								listScriptMetaData.Add( metaData );
							}
							break;
						case HALFSTOP_SCRIPT:
							if ( HALFSTOP_CHARS.IndexOf( m_strText[ metaData.Character - 1 ] ) >= 0 )
							{
								LastScriptMetaData = metaData;
							}
							else
							{
								listScriptMetaData.Add( metaData );
							}
							break;
						default:
							listScriptMetaData.Add( metaData );
							break;
						}
					}
					else
					{
						listScriptMetaData.Add( metaData );
					}
				}
				else
				{
					listScriptMetaData.Add( metaData );
				}
			}
			foreach ( FormatResponseMetaData metaData in m_formatMetaDataArray )
			{
				if ( metaData.Type != (int)FormatResponseMetaData.FormatType.TextEmDash )
				{
					listFormatMetaData.Add( metaData );
				}
			}
			m_scriptMetaDataArray = listScriptMetaData.ToArray();
			m_formatMetaDataArray = listFormatMetaData.ToArray();
		}

		/// <summary>
		/// Takes all the internal ScriptMetaData and FormatMetaData and places them
		/// back into the string in their correct locations.
		/// </summary>
		internal string InterleaveMetaData()
		{
			int iScriptIndex = 0, iFormatIndex = 0;
			int iScriptMetaDataCount = ( null != m_scriptMetaDataArray ) ? m_scriptMetaDataArray.Length : 0;
			int iFormatMetaDataCount = ( null != m_formatMetaDataArray ) ? m_formatMetaDataArray.Length : 0;
			int iStringIndex = 0;

			StringBuilder strBuilder = new StringBuilder();
			// A two-way merge of the sorted arrays. On a tie the format tag goes first, because
			// the script tag is only taken when its offset is strictly smaller.
			while ( ( iScriptIndex < iScriptMetaDataCount ) || ( iFormatIndex < iFormatMetaDataCount ) )
			{
				if ( iScriptIndex < iScriptMetaDataCount )
				{
					ScriptResponseMetaData scriptMetaData = m_scriptMetaDataArray[ iScriptIndex ];

					if ( iFormatIndex < iFormatMetaDataCount )
					{
						FormatResponseMetaData formatMetaData = m_formatMetaDataArray[ iFormatIndex ];

						if ( scriptMetaData.Character < formatMetaData.Character )
						{
							// Offsets must not decrease, or Substring gets a negative length and
							// throws.
							strBuilder.Append( m_strText.Substring( iStringIndex, scriptMetaData.Character - iStringIndex ).Replace( "#", "##" ) );
							strBuilder.Append( '#' );
							strBuilder.Append( scriptMetaData.Script.ToString() );
							strBuilder.Append( '#' );
							iStringIndex = scriptMetaData.Character;
							iScriptIndex++;
						}
						else
						{
							strBuilder.Append( m_strText.Substring( iStringIndex, formatMetaData.Character - iStringIndex ).Replace( "#", "##" ) );
							strBuilder.Append( '#' );
							strBuilder.Append( formatMetaData.ToString() );
							strBuilder.Append( '#' );
							iStringIndex = formatMetaData.Character;
							iFormatIndex++;
						}
					}
					else
					{
						strBuilder.Append( m_strText.Substring( iStringIndex, scriptMetaData.Character - iStringIndex ).Replace( "#", "##" ) );
						strBuilder.Append( '#' );
						strBuilder.Append( scriptMetaData.Script.ToString() );
						strBuilder.Append( '#' );
						iStringIndex = scriptMetaData.Character;
						iScriptIndex++;
					}
				}
				else
				{
					FormatResponseMetaData formatMetaData = m_formatMetaDataArray[ iFormatIndex ];
					strBuilder.Append( m_strText.Substring( iStringIndex, formatMetaData.Character - iStringIndex ).Replace( "#", "##" ) );
					strBuilder.Append( '#' );
					strBuilder.Append( formatMetaData.ToString() );
					strBuilder.Append( '#' );
					iStringIndex = formatMetaData.Character;
					iFormatIndex++;
				}
				
			}

			// The remaining text after the last tag. With no metadata this is the whole text with
			// '#' doubled.
			strBuilder.Append( m_strText.Substring( iStringIndex, m_strText.Length - iStringIndex ).Replace( "#", "##" ) );

			return strBuilder.ToString();
		}

		/// <summary>
		/// This static method extracts the metadata out of the string and creates the ResponseData's
		/// MetaData array from it, with the strText passed back containing only the pure response String.
		/// </summary>
		/// <param name="strText">String to parse</param>
		/// <param name="listFormatMetaData">FormatMetaData List to place stuff into</param>
		/// <param name="listScriptMetaData">ScriptMetaData List to place stuff into</param>
		public static void ExtractMetaData( ref string strText, List<FormatResponseMetaData> listFormatMetaData, List<ScriptResponseMetaData> listScriptMetaData )
		{
			// Splitting on '#' gives alternating parts: even parts are plain text and odd parts
			// are tag bodies. For "a#X#b" that is "a", tag "X" at offset 1, then "b".
			StringBuilder strBuilder = new StringBuilder();
			strBuilder.Capacity = strText.Length;
			char[] acBreakers = "#".ToCharArray();
			int iIndex = 0;
			int iStartIndex = 0;
			int iMetaTagIndex = strText.IndexOfAny( acBreakers, iStartIndex );
			// While it contains meta data
			while ( -1 != iMetaTagIndex )
			{
				// Only add even tags to the converted text, so leaps from 0 to 2 and from 4 to 6 are ok.
				// Odd tags in the wave (1, 3, and so on) are the metadata so are saved instead.
				if ( 0 == iIndex % 2 )
				{
					strBuilder.Append( strText, iStartIndex, iMetaTagIndex - iStartIndex );
				}
				else
				{
					// This is to allow for escaped '#'s - ie: ##
					// In fact they were already doubled up when we opened the file so here we need to
					// take the doubles down to singles again and not read them as metadata tags
					if ( ( iMetaTagIndex - iStartIndex ) == 0 )
					{
						strBuilder.Append( '#' );
					}
					else
					{
						// The offset is the length of the plain text built so far, so the tag
						// attaches before the next visible character.
						AddMetadataToList( strText.Substring( iStartIndex, iMetaTagIndex - iStartIndex ), strBuilder.Length, listScriptMetaData, listFormatMetaData );

					}
				}

				iIndex++;
				iStartIndex = iMetaTagIndex + 1;
				iMetaTagIndex = strText.IndexOfAny( acBreakers, iStartIndex );
			}
			// With an odd number of '#' the final tag is left unclosed and its body is copied in
			// as plain text.
			strBuilder.Append( strText, iStartIndex, strText.Length - iStartIndex );

			strText = strBuilder.ToString();

			// embed implicit em-dashes as new metadata
			AddEmdashMetadataToList( strText, listFormatMetaData );

			// add fullstop script inserts
			if ( null != listScriptMetaData )
			{
				char[] acFullstopBreakers = FULLSTOP_CHARS.ToCharArray();
				iMetaTagIndex = strText.IndexOfAny( acFullstopBreakers, 0 );
				// A stop as the very last character gets no pause, and the scan ends there.
				while ( ( -1 != iMetaTagIndex ) && ( iMetaTagIndex != ( strText.Length - 1 ) ) )
				{
					// A stop followed only by a closing quote counts as the end of the line. For
					// "Go.\"" no pause is added.
					if ( ( iMetaTagIndex == ( strText.Length - 2 ) ) && ( ( '\"' == strText[ strText.Length - 1 ] ) || ( '\u201d' == strText[ strText.Length - 1 ] ) ) )
						break;

					int iScan = iMetaTagIndex;
					// Walks back to the start of the word. At index 0 the loop ends without the
					// increment, so a word at the very start of the string is read from index 0.
					for ( ; iScan > 0; iScan-- )
					{
						if ( ' ' == strText[ iScan ] || '\n' == strText[ iScan ] || '\r' == strText[ iScan ] )
						{
							iScan++;
							break;
						}
					}
					if ( iScan != iMetaTagIndex )
					{
						string strWord = strText.Substring( iScan, iMetaTagIndex - iScan );
						if ( strWord == "Mr" || strWord == "Mrs" ||
							strWord == "Dr" )
						{
							iMetaTagIndex = strText.IndexOfAny( acFullstopBreakers, iMetaTagIndex + 1 );
							continue;
						}

						// allow for decimal points inside dollar amounts
						if ( '$' == strText[ iScan ] )
						{
							bool bAllDigits = true;
							for ( int i = iScan + 1; i < iMetaTagIndex; i++ )
							{
								if ( strText[ i ] < '0' || strText[ i ] > '9' )
								{
									bAllDigits = false;
									break;
								}
							}
							if ( bAllDigits )
							{
								iMetaTagIndex = strText.IndexOfAny( acFullstopBreakers, iMetaTagIndex + 1 );
								continue;
							}
						}
					}
					// A stop directly followed by a quote puts the pause after the quote: in
					// "Hi.\" Bye" the offset is 4, not 3.
					if ( ( iMetaTagIndex < ( strText.Length - 1 ) ) && ( ( '\"' == strText[ iMetaTagIndex + 1 ] ) || ( '\u201d' == strText[ iMetaTagIndex + 1 ] ) ) )
					{
						iMetaTagIndex++;
					}
					RunScriptData FullStopScript = new RunScriptData();
					FullStopScript.Initialize( FULLSTOP_SCRIPT );
					listScriptMetaData.Add( new ScriptResponseMetaData( iMetaTagIndex + 1, FullStopScript ) );
					iMetaTagIndex = strText.IndexOfAny( acFullstopBreakers, iMetaTagIndex + 1 );
				}

				// add halfstop script inserts
				acFullstopBreakers = HALFSTOP_CHARS.ToCharArray();
				iMetaTagIndex = strText.IndexOfAny( acFullstopBreakers, 0 );
				// Unlike full stops, commas get no special case for quotes, titles or amounts;
				// only a trailing comma is skipped.
				while ( ( -1 != iMetaTagIndex ) && ( iMetaTagIndex != ( strText.Length - 1 ) ) )
				{
					RunScriptData HalfStopScript = new RunScriptData();
					HalfStopScript.Initialize( HALFSTOP_SCRIPT );
					listScriptMetaData.Add( new ScriptResponseMetaData( iMetaTagIndex + 1, HalfStopScript ) );
					iMetaTagIndex = strText.IndexOfAny( acFullstopBreakers, iMetaTagIndex + 1 );
				}

				// Generated pauses are added after the parsed tags, so they must be sorted by
				// offset. A stable sort keeps hand-written tags ahead of generated ones at the
				// same offset, which RemoveTextBasedMetaData relies on.
				InsertionSort<ScriptResponseMetaData>( listScriptMetaData, ScriptResponseMetaData.Compare );
			}
			InsertionSort<FormatResponseMetaData>( listFormatMetaData, FormatResponseMetaData.Compare );
		}

		/// <summary>
		/// This static method takes the input string and parses out the metadata - which it then
		/// breaks out into type and arguments conforming to either the TextDisplayer or the RunScript
		/// metadata. These are then packed into a generic Metadata class which it then Adds to the
		/// correct list as specified by the passed in Lists.
		/// </summary>
		/// <param name="strMetadata">Input string to parse</param>
		/// <param name="iCharacter">Character offset of the Metadata string</param>
		/// <param name="listScriptMetaData">List class to add the newly created RunScriptData to</param>
		/// <param name="listFormatMetaData">List class to add the newly created FormatResponseMetaData to</param>
		internal static void AddMetadataToList( string strMetadata, int iCharacter, List<ScriptResponseMetaData> listScriptMetaData, List<FormatResponseMetaData> listFormatMetaData )
		{
			// pass the metadata to the correct parser
			// is it a FormatResponseData?
			string strType;
			string[] astrParams;
			RunScriptData.ParseTextParameters( strMetadata, out strType, out astrParams );
			FormatResponseMetaData.FormatType eType;
			Color vColor;
			RunScriptData dataRunScript;
			try
			{
				// Anything that is not a FormatType name, and any parse failure inside the switch,
				// lands in the catch and is treated as a script.
				eType = (FormatResponseMetaData.FormatType)Enum.Parse( typeof( FormatResponseMetaData.FormatType ), strType, false );

				switch ( eType )
				{
				case FormatResponseMetaData.FormatType.TextColor:
					vColor = Color.White;
					// Without exactly three values the colour stays white. A component above 255
					// throws and turns the whole tag into a script.
					if ( 3 == astrParams.Length )
					{
						vColor.R = byte.Parse( astrParams[ 0 ] );
						vColor.G = byte.Parse( astrParams[ 1 ] );
						vColor.B = byte.Parse( astrParams[ 2 ] );
					}
					listFormatMetaData.Add( new FormatResponseMetaData( (int)eType, iCharacter, vColor ) );
					break;
				case FormatResponseMetaData.FormatType.TextImage:
					// An image tag with no parameter throws on the index, so it too ends up as a
					// script.
					listFormatMetaData.Add( new FormatResponseMetaData( (int)eType, iCharacter, astrParams[ 0 ] ) );
					break;
				case FormatResponseMetaData.FormatType.TextDefault:
				case FormatResponseMetaData.FormatType.TextItalic:
				case FormatResponseMetaData.FormatType.TextEmDash:
					listFormatMetaData.Add( new FormatResponseMetaData( (int)eType, iCharacter ) );
					break;
				}
			}
			catch
			{
				// is it a script?
				if ( null != listScriptMetaData )
				{
					dataRunScript = new RunScriptData();
					dataRunScript.Initialize( strType, astrParams );
					listScriptMetaData.Add( new ScriptResponseMetaData( iCharacter, dataRunScript ) );
				}
			}
		}

		/// <summary>
		/// This static method inserts the em-dash metadata for any em-dash character found in the string.
		/// </summary>
		/// <param name="strText">Input string to parse</param>
		/// <param name="listFormatMetaData">List class to add the newly created FormatResponseMetaData to</param>
		internal static void AddEmdashMetadataToList( string strText, List<FormatResponseMetaData> listFormatMetaData )
		{
			int iIndex = strText.IndexOf( '\u2014' );
			while ( -1 != iIndex )
			{
				// The tag sits after the dash, at index + 1.
				listFormatMetaData.Add( new FormatResponseMetaData( (int)FormatResponseMetaData.FormatType.TextEmDash, iIndex + 1 ) );
				iIndex = strText.IndexOf( '\u2014', iIndex + 1 );
			}
		}

		/// <summary>
		/// Just an insertion sort - because it's stable
		/// </summary>
		internal static void InsertionSort<T>( IList<T> list, Comparison<T> compare )
		{
			int listCount = list.Count;
			for ( int listIndex = 1; listIndex < listCount; listIndex++ )
			{
				T temp = list[ listIndex ];
				int sortIndex = listIndex - 1;
				while ( ( sortIndex >= 0 ) && ( compare( list[ sortIndex ], temp ) > 0 ) )
				{
					// move the passed elements one place further right.
					list[ sortIndex + 1 ] = list[ sortIndex ];
					sortIndex--;
				}
				// insert it in the correct place of the sorted part.
				list[ sortIndex + 1 ] = temp;
			}
		}
	}
	#endregion

    #region ResponseStringLocalizableCharSet

    /// <summary>
    /// This is used in the ContentPipeline to generate the import and export string 'char sets' (for translation)
    /// </summary>
    class ResponseStringLocalizableCharSet
    {
        /// <summary>
        /// Returns the Import and Export charsets - italic characters make up the export charset
        /// </summary>
        static public LocalizableCharSetReturn GetCharSets( ResponseData responseData, System.Reflection.PropertyInfo propInfo, string strText )
        {
            string strImportCharSet = string.Empty;
            string strExportCharSet = string.Empty;

            FormatResponseMetaData[] FormatMetaData = responseData.FormatMetaData;

            int iSectionIndex = 0;

            int iCurrentCharacterIndex = 0;
            bool bItalic = false;
            foreach ( char c in strText )
            {
                // FormatMetaData has to be sorted by offset. A tag whose offset is past the end of
                // the text is never reached.
                while ( ( iSectionIndex < FormatMetaData.Length ) && ( FormatMetaData[ iSectionIndex ].Character == iCurrentCharacterIndex ) )
                {
                    switch ( (FormatResponseMetaData.FormatType)FormatMetaData[ iSectionIndex ].Type )
                    {
                    case FormatResponseMetaData.FormatType.TextDefault:
                        bItalic = false;
                        break;
                    case FormatResponseMetaData.FormatType.TextItalic:
                        bItalic = true;
                        break;
                    case FormatResponseMetaData.FormatType.TextColor:
                        break;
                    case FormatResponseMetaData.FormatType.TextImage:
                        break;
                    case FormatResponseMetaData.FormatType.TextEmDash:
                        break;
                    }
                    iSectionIndex++;
                }

                if ( bItalic )
                {
                    strExportCharSet += c;
                }
                else
                {
                    strImportCharSet += c;
                }

                iCurrentCharacterIndex++;
            }

            return new LocalizableCharSetReturn( strImportCharSet, strExportCharSet );
        }
    }
    #endregion

    #region ResponseDataContentReader

    /// <summary>
	/// This class will be instantiated by the XNA Framework Content Pipeline
	/// to read the specified data type from binary .xnb format.
	/// 
	/// Unlike the other Content Pipeline support classes, this should
	/// be a part of your main game project, and not the Content Pipeline
	/// Extension Library project.
	/// </summary>
	public class ResponseDataContentReader : Microsoft.Xna.Framework.Content.ContentTypeReader<ResponseData>
	{
		protected override ResponseData Read( Microsoft.Xna.Framework.Content.ContentReader input, ResponseData existingInstance )
		{
			if ( existingInstance == null )
			{
				existingInstance = new ResponseData();
			}

            existingInstance.Person = input.ReadString();
			existingInstance.Text = input.ReadString();
            // Reads are in write order: person, text, script offsets key, script tags, format
            // offsets key, format tags. Changing it means changing the writer too.
            existingInstance.ScriptMetaDataCharOffsets = input.ReadString();
			existingInstance.ScriptMetaData = input.ReadObject<ScriptResponseMetaData[]>();
            existingInstance.FormatMetaDataCharOffsets = input.ReadString();
			existingInstance.FormatMetaData = input.ReadObject<FormatResponseMetaData[]>();

			return existingInstance;
		}
	}
    #endregion
}
