using System;
using Microsoft.Xna.Framework.Content;

namespace TestScript
{
  /////////////////////////////////////////////////////////////////////
  // TestScriptData
  // The content type for test script data
  /////////////////////////////////////////////////////////////////////
  public class TestScriptData
  {
    // Script types
    public enum ScriptType : int
    {
      /// <summary>
      /// Values are stored in content files as plain ints, so entries must keep their order;
      /// inserting or reordering names changes what existing files mean. NUM_SCRIPTS is a count,
      /// not a script.
      /// </summary>
      False = 0,
      HasDialog,
      HasMemory,
      IsCursorOver,
      IsDestInState,
      IsDestInterruptable,
      IsDestName,
      IsDestNamePerson,
      IsDestVisible,
      IsInventoryEmpty,
      IsNPC,
      IsSourceInState,
      IsSourceInterruptable,
      IsSourceVisible,
      IsTrialMode,
      IsUIVisible,
      IsWidescreen,
      MemoryCount,
      SourceSkillAtCapacity,
      SourceSkill,
      TargetSkill,
      NUM_SCRIPTS
    };

    // Test script member variables
    private bool m_bNegated = false;
    private int m_iType = 0;
    private string m_strFromEntity = string.Empty;
    private string m_strToEntity = string.Empty;
    /// <summary>
    /// Null until Initialize or the reader sets it; ToString iterates it and needs it set first.
    /// </summary>
    private string[] m_strArguments = null;

    [ContentSerializerIgnore]
    public bool Negated
    {
      get { return m_bNegated; }
      set { m_bNegated = value; }
    }

    [ContentSerializerIgnore]
    public int Type
    {
      get { return m_iType; }
      set { m_iType = value; }
    }

    [ContentSerializerIgnore]
    public string FromEntity
    {
      get { return m_strFromEntity; }
      set { m_strFromEntity = value; }
    }

    [ContentSerializerIgnore]
    public string ToEntity
    {
      get { return m_strToEntity; }
      set { m_strToEntity = value; }
    }

    [ContentSerializerIgnore]
    public string[] Arguments
    {
      get { return m_strArguments; }
      set { m_strArguments = value; }
    }

    /// <summary>
    /// Initializes a test script data object from a text string
    /// </summary>
    /// <param name="strValue">The text string containing the test script data</param>
    public void Initialize(string strValue)
    {
      // Check for negation
      if (strValue[0] == '!')
      {
        m_bNegated = true;
        strValue = strValue.Substring(1);
      }
      else
      {
        m_bNegated = false;
      }

      // Parse the text string of the script
      string strCommand = string.Empty;
      // The arguments are written straight into the field. For "Player.IsDestName(Box, 2)" the
      // command is "Player.IsDestName" and the arguments are "Box" and "2".
      ParseTextParameters(strValue, out strCommand, out m_strArguments);

      // Parse any entity overrides
      ParseEntityOverrides(ref strCommand);

      // Get the type value for the script
      m_iType = (int)Enum.Parse(typeof(ScriptType), strCommand);
    }

    /// <summary>
    /// Converts data information to a text string
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // Load the arguments into a text format
      string strArg = string.Empty;
      foreach (string arg in m_strArguments)
      {
        strArg += arg + ", ";
      }
      // TrimEnd removes every trailing comma and space, so an argument that itself ends in either
      // loses those characters too.
      strArg = strArg.TrimEnd(", ".ToCharArray());

      // Create the entire command
      string strCommand = string.Empty;
      if (m_bNegated == true)
      {
        strCommand += "!";
      }
      if (m_strFromEntity.Length > 0)
      {
        strCommand += m_strFromEntity + ".";
      }
      if (m_strToEntity.Length > 0)
      {
        strCommand += m_strToEntity + ".";
      }
      // Casting the int back to the enum prints its name; an out-of-range value prints as a number
      // instead.
      strCommand += (ScriptType)m_iType + "(" + strArg + ")";

      return strCommand;
    }

    /// <summary>
    /// Parses a text string and returns the parameters in string format
    /// </summary>
    /// <param name="strText">Text string to parse</param>
    /// <param name="strCommand">string to load with the command received</param>
    /// <param name="strArguments">string array to load with the arguments</param>
    private void ParseTextParameters(string strText, out string strCommand, out string[] strArguments)
    {
      // Split the string spaces
      string[] strSubStrings = strText.Split("(),".ToCharArray());
      int iNumEntries = 0;

      // Count the number of entries
      for (int loop = 0; loop < strSubStrings.Length; loop++)
      {
        strSubStrings[loop] = strSubStrings[loop].Trim();
        if (strSubStrings[loop].Length > 0)
        {
          iNumEntries++;
        }
      }

      // First string is the command
      strCommand = strSubStrings[0];

      // Second entry is the arguments
      strArguments = new string[iNumEntries - 1];
      // Empty pieces are skipped, so "Test()" yields no arguments and "a,,b" yields two.
      int iCount = 0;
      for (int loop = 1; loop < strSubStrings.Length; loop++)
      {
        if (strSubStrings[loop].Length > 0)
        {
          strArguments[iCount++] = strSubStrings[loop];
        }
      }
    }

    /// <summary>
    /// Parses a string for entity overrides (i.e. "Player.Box.IsDestNamePerson" )
    /// Adjusts the command string accordingly
    /// </summary>
    /// <param name="strScript">String with script and possible entity overrides</param>
    private void ParseEntityOverrides(ref string strScript)
    {
      // Check for from and/or to code
      string[] strEntityStrings = strScript.Split(".".ToCharArray());
      // To Entity only
      if (strEntityStrings.Length == 2)
      {
        m_strToEntity = strEntityStrings[0];
        strScript = strEntityStrings[1];
      }
      // From and To Entity
      else if (strEntityStrings.Length == 3)
      {
        m_strFromEntity = strEntityStrings[0];
        m_strToEntity = strEntityStrings[1];
        strScript = strEntityStrings[2];
      }
    }

    /// <summary>
    /// Helper function to convert a TestScriptData array into an array of text strings
    /// </summary>
    /// <param name="testScriptArray"></param>
    /// <returns></returns>
    internal static string[] ConvertToStringArray(TestScriptData[] testScriptArray)
    {
      if (testScriptArray == null)
      {
        return null;
      }
      string[] strArray = new string[testScriptArray.Length];
      int iCount = 0;
      foreach (TestScriptData data in testScriptArray)
      {
        strArray[iCount] = data.ToString();
        iCount++;
      }
      return strArray;
    }

    /// <summary>
    /// Helper function to convert an array of strings into a TestScriptData array
    /// </summary>
    internal static TestScriptData[] ConvertToTestScriptArray(string[] strArray)
    {
      // An empty input gives null, not an empty array; a null input throws here.
      if (strArray.Length == 0)
      {
        return null;
      }

      TestScriptData[] testScriptArray = new TestScriptData[strArray.Length];
      int iCount = 0;
      foreach (string strScript in strArray)
      {
        testScriptArray[iCount] = new TestScriptData();
        testScriptArray[iCount].Initialize(strScript);
        iCount++;
      }
      return testScriptArray;
    }
  } // End class TestScriptData

  /////////////////////////////////////////////////////////////////////
  // TestScriptDataContentReader
  // A content type reader which can that can read a TestScriptData content type from compiled XNB files
  /////////////////////////////////////////////////////////////////////
  public class TestScriptDataContentReader : ContentTypeReader<TestScriptData>
  {
    /// <summary>
    /// Reads in a TestScriptData object from the compiled XNB file
    /// </summary>
    /// <param name="input">Handle to the content reader object</param>
    /// <param name="existingInstance">Existing object to read the data into</param>
    /// <returns></returns>
    protected override TestScriptData Read(ContentReader input, TestScriptData existingInstance)
    {
      // Create the object
      if (existingInstance == null)
      {
        existingInstance = new TestScriptData();
      }

      // Read in the object fields
      existingInstance.Negated = input.ReadBoolean();
      existingInstance.Type = input.ReadInt32();
      existingInstance.FromEntity = input.ReadString();
      existingInstance.ToEntity = input.ReadString();
      existingInstance.Arguments = input.ReadObject<string[]>();

      return existingInstance;
    }
  } // End class TestScriptDataContentReader



} // End namespace TestScript
